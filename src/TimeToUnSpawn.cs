/*
 * Returns its object to ObjectPoolManager unspawnTime seconds after each enable. The timer
 * restarts on every OnEnable, so a reused object counts from its respawn.
 */
using UnityEngine;
using System.Collections;

public class TimeToUnSpawn : MonoBehaviour {
	
	public float unspawnTime= 1f;

	IEnumerator UnSpawn () {
		yield return new WaitForSeconds(unspawnTime);
		ObjectPoolManager.Unspawn (gameObject);
	}
	
	void OnEnable()
	{
		StopAllCoroutines ();
		StartCoroutine (UnSpawn ());
	}
}
