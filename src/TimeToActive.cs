/*
 * Hides its object on Awake and schedules Show to reactivate it after waitTime seconds.
 */
using UnityEngine;

public class TimeToActive : MonoBehaviour {
	public float waitTime = 1f;
	// Use this for initialization
	void Awake () {
		Invoke ("Show", waitTime);
		gameObject.SetActive (false);
	}
	
	void Show() {
		gameObject.SetActive(true);
	}
}
