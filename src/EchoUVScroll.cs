/*
 * Each frame the offset grows by deltaTime/200, about 0.3 per minute, and is written into the z of
 * _echoUV.
 */
using UnityEngine;

public class EchoUVScroll : MonoBehaviour {
	public Material mat;
	private float off = 0.0f;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		off+=Time.deltaTime/200.0f;
		mat.SetVector("_echoUV",new Vector4(0,0,off,0));
	}
}
