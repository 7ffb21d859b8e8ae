/*
 * Component holding two inspector-filled texture lists, one of resource icons and one of perk
 * icons.
 */
using UnityEngine;
using System.Collections.Generic;

public class IconList : MonoBehaviour
{
	public List<Texture> rscIconList = new List<Texture>();
	public List<Texture> perkIconList = new List<Texture>();
}
