/*
 * Holds only a serialized array of spawn waves and has no behaviour.
 */
using UnityEngine;

/*
 * 不是出身就前置创建出来的士兵， 而是在游戏中慢慢加载进来的士兵
 * */
public class UnitPreSpawnManager : MonoBehaviour
{
	
	[SerializeField]
	public UnitSpawnWave[] waves;

}
