/*
 * Holds a tower's type and per-level stat arrays; each array starts with one entry, and the
 * two-argument constructor gives bulletMax and shootSpeed maxAmount entries instead.
 */
using UnityEngine;

public class TowerValue
{
	public int towerType = -1;

	public float[] shootSpeed = new float[1];
	public float[] lifeLeech = new float[1];
	public float[] targetRange = new float[1];
	public float[] bulletMax = new float[1];

	public TowerValue(int newTowerType)
	{
		towerType = newTowerType;
	}
	public TowerValue(int newTowerType, int maxAmount)
	{
		towerType = newTowerType;
		bulletMax = new float[maxAmount];
		shootSpeed = new float[maxAmount];
	}
}
