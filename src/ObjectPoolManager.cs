/*
 * Pools copies of prefabs: New makes inactive copies ahead of need, Spawn takes an inactive copy
 * (or makes one) and places it, Unspawn puts a copy back, inactive. An object that did not come
 * from a pool is destroyed instead.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObjectPoolManager {
	private static Dictionary<GameObject, List<GameObject>> pools = new Dictionary<GameObject, List<GameObject>>();
	private static Dictionary<GameObject, GameObject> prefabOf = new Dictionary<GameObject, GameObject>();
	
	public static void New(GameObject prefab, int count)
	{
		for(int i = 0; i < count; i++)
		{
			GameObject obj = Make(prefab, prefab.transform.position, prefab.transform.rotation);
			obj.SetActive(false);
		}
	}
	
	public static GameObject Spawn(GameObject prefab)
	{
		return Spawn(prefab, prefab.transform.position, prefab.transform.rotation);
	}
	
	public static GameObject Spawn(GameObject prefab, Vector3 pos, Quaternion rot)
	{
		List<GameObject> pool;
		if(pools.TryGetValue(prefab, out pool))
		{
			pool.RemoveAll(o => o == null);
			GameObject free = pool.Find(o => !o.activeSelf);
			if(free != null)
			{
				free.transform.position = pos;
				free.transform.rotation = rot;
				free.SetActive(true);
				return free;
			}
		}
		GameObject obj = Make(prefab, pos, rot);
		obj.SetActive(true);
		return obj;
	}
	
	public static void Unspawn(GameObject obj)
	{
		if(prefabOf.ContainsKey(obj)) obj.SetActive(false);
		else Object.Destroy(obj);
	}
	
	private static GameObject Make(GameObject prefab, Vector3 pos, Quaternion rot)
	{
		GameObject obj = (GameObject)Object.Instantiate(prefab, pos, rot);
		if(!pools.ContainsKey(prefab)) pools[prefab] = new List<GameObject>();
		pools[prefab].Add(obj);
		prefabOf[obj] = prefab;
		return obj;
	}
}
