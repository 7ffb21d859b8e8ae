/*
 * Replaces SpawnManager.instance.waves with waveCount randomly built waves, each holding a random
 * number of subwaves. Each subwave gets a random creep, interval, unit count, path and delay;
 * nothing happens without a SpawnManager instance.
 */
using UnityEngine;

public class AutoLevelSpawner : MonoBehaviour
{
    public GameObject[] Creeps;

    public GameObject[] bossCreeps;
	
	
	public PathTD[] paths;
	
	public int waveCount = 1;
	
	public int[] subWaveUnitCount;
	
	public int[] maxSubWaveCount;//have to be the same length as bossAtWave

	public int[] bossAtWave;
	
	public float[] subUnitInterval;
	
	public float[] subWaveDelay;
	
	public bool incrSBDelay;

    public float subDelayIncr = 0.1f;

    public bool spawnByOrder = true;
	
	public void AutoLevelWaves()
	{
		if(SpawnManager.instance != null)
		{
			SpawnManager.instance.waves = new Wave[waveCount];
			for(int i = 0; i < SpawnManager.instance.waves.Length; i++)
			{
				SpawnManager.instance.waves[i] = new Wave();
				SpawnManager.instance.waves[i].waveIndex = i;
				
				//Random Generate SubWave
				SpawnManager.instance.waves[i].subWaves = new SubWave[Random.Range(maxSubWaveCount[0],maxSubWaveCount[1])];
				
				for(int j = 0; j < SpawnManager.instance.waves[i].subWaves.Length; j++)
				{
					SpawnManager.instance.waves[i].subWaves[j] = new SubWave();
					//1. Random Generate Unit
					SpawnManager.instance.waves[i].subWaves[j].unit = Creeps[Random.Range(0,Creeps.Length)];
					// Called right after unit is assigned, so it sees the chosen creep.
					SpawnManager.instance.waves[i].subWaves[j].SetUnitComponent();
					
					//Random Generate UnitSpawnInterval
					SpawnManager.instance.waves[i].subWaves[j].interval = Random.Range(subUnitInterval[0],subUnitInterval[1]);
					
					//Random Generate UnitAmount
					SpawnManager.instance.waves[i].subWaves[j].count = Random.Range(subWaveUnitCount[0],subWaveUnitCount[1]);
					
					//Random find Path
					SpawnManager.instance.waves[i].subWaves[j].path = paths[Random.Range(0,paths.Length)];
					
					// The first subwave keeps its default delay. In incremental mode,
					// subWaveDelay[0] 2 and subDelayIncr 0.1 give 2.2 for j=1 and 2.3 for j=2.
					if(incrSBDelay == false)
					{
						//2. Random Generate intervalWaveSpawn
						if(j != 0)
							SpawnManager.instance.waves[i].subWaves[j].delay = Random.Range(subWaveDelay[0], subWaveDelay[1]);
					}
					else
					{
						//2. Incremental IntervalWaveSpawn
						if(j != 0)
							SpawnManager.instance.waves[i].subWaves[j].delay = subWaveDelay[0] + ((j+1)*subDelayIncr);
					}
				}
			}
		}
    }
}
