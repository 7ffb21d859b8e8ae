using UnityEngine;

public class AutoResolution : MonoBehaviour
{
	public Vector3[] newPos;
	public Vector2 initSize;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
