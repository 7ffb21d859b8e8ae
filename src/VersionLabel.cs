/*
 * Keeps a fixed version label drawn at the bottom of the screen across scene loads.
 */
using UnityEngine;

public class VersionLabel : MonoBehaviour {

	// Use this for initialization
	void Start () {
        DontDestroyOnLoad(gameObject);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnGUI()
    {
        GUI.depth = 0;
        // The label starts 105 pixels left of centre, so on an 800-pixel-wide screen it begins at
        // x 295.
        GUI.Label(new Rect(Screen.width / 2 - 105, Screen.height - 24, 450, 25), "TDTK version2.2 Demo by R.Miller");
    }
}
