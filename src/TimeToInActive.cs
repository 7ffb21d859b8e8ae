/*
 * Deactivates its object unspawnTime seconds after Start; Start runs only once, so re-enabling the
 * object doesn't repeat this.
 */
using UnityEngine;
using System.Collections;

public class TimeToInActive : MonoBehaviour {
	public float unspawnTime = 1f;
	// Use this for initialization
	IEnumerator Start () {
		yield return new WaitForSeconds (unspawnTime);
		gameObject.SetActive (false);
	}
}
