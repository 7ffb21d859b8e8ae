/*
 * Example handlers that only log navigation start, navigation end and cue point events. Awake
 * disables the component, so its per-frame callbacks never run.
 */
using UnityEngine;

public class NavigationManager : MonoBehaviour
{
	// Use this for initialization
	void Awake ()
	{
		enabled = false;
	}

	public void OnNavigationStart(ORNavigation nav) {
		Debug.Log("Navigation will start: " + nav.name);
	}

	public void OnNavigationEnd(ORNavigation nav) {
		Debug.Log("Navigation did end: " + nav.name);
	}

	public void OnCuePoint(ORCuePointParams data) {
		Debug.Log("CuePoint " + data.cuepointIdx + " for navigation '" + data.navigation.name + "'"  +
		          " fired at " + data.t);
	}
}
