/*
 * Holds per-level settings that are edited in the Unity inspector. The static Instance exposes the
 * active component: Awake sets it and OnDisable clears it. At Start, RefreshTowerConfig reads
 * boolean flags from PlayerData.ࢽ.ࡩ. It uses them to change slots 3 to 6 of each of the four tower
 * lock arrays.
 */
using UnityEngine;

public class LevelConfiger : MonoBehaviour {
	public float OverrideHPFactor;
	public GameObject hudTextPrefab;
	public static LevelConfiger Instance;

	void Awake()
	{
		// Awake runs before any Start in the loaded scene, so other scripts can read Instance from
		// their own Start.
		Instance = this;
	}

	void OnDisable()
	{
		Instance = null;
	}

	// Use this for initialization
	void Start () {
		RefreshTowerConfig();
	}

	public string[] creepRandomSpeech;
	public string[] heroRandomSpeech;
	public int[] ArrowLock;
	public int[] PaoLock;
	public int[] MagicLock;
	public int[] BarrackLock;
	public float GemsRationFactor = 1.0f;
	
	public int configValue1;
	public int configValue2;
	public int configValue3;
	
	public bool useAutoSpawn = true;
	public float AutoSpawnTime = 20.0f;

	public void RefreshTowerConfig()
	{
		var dic = PlayerData.ࢽ.ࡩ;
		// Each array needs at least seven entries. A true flag sets its slot to 0 unless the slot
		// already holds 2. For example, ArrowLock[3] = 1 with CNT true becomes 0, while
		// ArrowLock[3] = 2 stays 2.
		if(dic["CNT"] && ArrowLock[3] != 2)
		{
			ArrowLock[3] = 0;
		}
		
		if(dic["BNT"] && ArrowLock[4] != 2)
		{
			ArrowLock[4] = 0;
		}
		
		if(dic["SGT"] && ArrowLock[5] != 2)
		{
			ArrowLock[5] = 0;
		}
		
		if(dic["SST"] && ArrowLock[6] != 2)
		{
			ArrowLock[6] = 0;
		}
		
		if(dic["LP"] && PaoLock[3] != 2)
		{
			PaoLock[3] = 0;
		}
		
		if(dic["MLPT"] && PaoLock[4] != 2)
		{
			PaoLock[4] = 0;
		}
		
		if(dic["HYDB"] && PaoLock[5] != 2)
		{
			PaoLock[5] = 0;
		}
		
		if(dic["LYBL"] && PaoLock[6] != 2)
		{
			PaoLock[6] = 0;
		}
		
		
		if(dic["BFT"] && MagicLock[3] != 2)
		{
			MagicLock[3] = 0;
		}
		
		if(dic["XBFT"] && MagicLock[4] != 2)
		{
			MagicLock[4] = 0;
		}
		
		if(dic["WZT"] && MagicLock[5] != 2)
		{
			MagicLock[5] = 0;
		}
		
		if(dic["WWFT"] && MagicLock[6] != 2)
		{
			MagicLock[6] = 0;
		}
		
		
		if(dic["ZKBY"] && BarrackLock[3] != 2)
		{
			BarrackLock[3] = 0;
		}
		
		if(dic["ZSLL"] && BarrackLock[4] != 2)
		{
			BarrackLock[4] = 0;
		}
		
		if(dic["QBBY"] && BarrackLock[5] != 2)
		{
			BarrackLock[5] = 0;
		}
		
		if(dic["JZQY"] && BarrackLock[6] != 2)
		{
			BarrackLock[6] = 0;
		}
	}
	
}
