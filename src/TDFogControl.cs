/*
 * Coroutine cycle on this object's particle system: wait showInterval, emit in col1, switch to
 * col2, then stop.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TDFogControl : MonoBehaviour {
	
	public Color col1;
	public Color col2;
	public float showInterval = 25f;
	public float cloudDur = 2f;
	public bool onlyOnce;
	bool shown;
	
	IEnumerator Start () {
		// Loops forever unless onlyOnce is set, in which case shown ends it after one cycle.
		while(!onlyOnce || !shown){
			yield return new WaitForSeconds(showInterval);
			shown = true;
			particleSystem.startColor = col1;
			particleSystem.Play ();
			yield return new WaitForSeconds(particleSystem.duration + cloudDur);
			// Only particles emitted from here on take col2.
			particleSystem.startColor = col2;
			yield return new WaitForSeconds(particleSystem.duration + cloudDur);
			particleSystem.Stop ();
		}
	}
    
}
