/*
 * Sets the playback speed of the object's default animation clip once at startup.
 */
using UnityEngine;

public class AnimSpeed : MonoBehaviour {
	public float spd = 5f;
	void Start () {
		animation[animation.clip.name].speed = spd;
	}
	
	void Update () {
	
	}
}
