/*
 * Serializable data for one hero, read by HeroUI by hero index: display stats, sprite names, and
 * each skill's icon, name and per-level descriptions.
 */
using UnityEngine;
using System;

[Serializable]
public class HeroItem
{
	public string name;
	public int blood;
	public string attacksprite;
	public int attack;
	public string armorsprite;
	public string armor;
	public float speed;
	public string bsprite;
	public string[] skillsspritename = new string[5];
	public string[] skillschinesename = new string[5];
	public string[] skilldetail = new string[5];
    public int[] skillCostPoint = new int[]{0,15,30,55};
}
