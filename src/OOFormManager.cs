/*
 * A ScriptableObject asset that only holds a list of form text assets.
 */
using System.Collections.Generic;
using UnityEngine;

public class OOFormManager : ScriptableObject
{
	public List<TextAsset> forms = new List<TextAsset>();
}
