/*
 * Serializable settings for one group of units: prefabs per upgrade level, count, interval, spawn
 * and rally transforms, and a random range.
 */
using UnityEngine;

[System.Serializable]
public class UnitSpawnWave {
	public string waveName = string.Empty;
	
	// Level has Change when Upgrade
	public GameObject []unitLevelPrefab;
	
	/*
	 * 直接生成出来
	 * */
	public bool SpawnNow;
	
	public bool SpawnOneByOne;
	public float spawnUnitInterval = 1;
	public int spawnNumber;
	
	public Transform spawnPos;
	public Transform rallyPos;
	public float randomRange = 1f;
	
}
