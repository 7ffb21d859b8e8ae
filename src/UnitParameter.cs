/*
 * Holds the per-unit tuning values for one GameObject, with defaults for most of them, and Clone
 * builds an independent copy of the whole set.
 */
using UnityEngine;
/// <summary>
/// Serializable lets Unity save these public fields inside whatever component holds this class and
/// edit them in the Inspector.
/// </summary>
[System.Serializable]
public class UnitParameter
{
    public GameObject unit;
	public int minWave;
    public float intModifier;
    public float intDeviation;

    public bool enabled = true;
	public float minDelay = 1.0f;
	public float maxDelay = 1.0f;
	public float minInterval = 1.0f;
	public float maxInterval = 1.0f;
	
	public float minSpd = 1.5f;
	public float startSpd = 1.0f;
	public float spdIncrement = 0.05f;
	public float spdDeviation = 2.0f;
	
	public float minHP = 10;
	public float startHP = 10;
	public float HPIncrement = 1;
	public float HPDeviation = 3;
	
	public float minShd = -1;
	public float startShd = 8;
	public float shdIncrement = 1;
	public float shdDeviation = 3;
	
	public float startInterval = 100;
	public float intIncrement = 50;

	public UnitParameter Clone ()
	{
		// Every field is copied. The numbers and the bool are copied by value, so editing the
		// clone leaves this instance unchanged, but unit is a reference, so both point at the same
		// GameObject.
		return new UnitParameter () {
			unit = unit,
			enabled = enabled,
			minWave = minWave,
			minDelay = minDelay,
			maxDelay = maxDelay,
			minInterval = minInterval,
			maxInterval = maxInterval,
		
			minSpd = minSpd,
			startSpd = startSpd,
			spdIncrement = spdIncrement,
			spdDeviation = spdDeviation,
		
			minHP = minHP,
			startHP = startHP,
			HPIncrement = HPIncrement,
			HPDeviation = HPDeviation,
		
			minShd = minShd,
			startShd = startShd,
			shdIncrement = shdIncrement,
			shdDeviation = shdDeviation,	

			startInterval = startInterval,
			intIncrement = intIncrement,
			
			intModifier = intModifier,
			intDeviation = intDeviation
		};
	}
}
