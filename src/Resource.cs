/*
 * Serializable resource entry; CheckMatch treats two entries as the same when names and icons
 * match, ignoring ID and value.
 */
using UnityEngine;

[System.Serializable]
public class Resource
{
	public int ID;
	public Texture icon;
	public int value;
	public string name = "Resource";
	
	public bool CheckMatch(Resource other)
	{
		if(other!=null && name==other.name && icon==other.icon)
		{
			return true;
		}
		return false;
	}
}
