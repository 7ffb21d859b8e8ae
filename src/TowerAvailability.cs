/*
 * Serializable flag saying whether tower ID is enabled in a level; Clone copies both fields into a
 * new instance.
 */
using UnityEngine;

[System.Serializable]
public class TowerAvailability 
{
	public int ID;
	public bool enabledInLvl = true;

	public TowerAvailability(int tID)
	{
		ID = tID;
	}

	public TowerAvailability Clone()
	{
		TowerAvailability clone = new TowerAvailability(ID);
		clone.enabledInLvl = enabledInLvl;
        return clone;
	}
}
