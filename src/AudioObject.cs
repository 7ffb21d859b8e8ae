/*
 * Pairs a pooled AudioSource with its Transform and an inUse flag.
 */
using UnityEngine;


[System.Serializable]
public class AudioObject
{
	public AudioSource source=null;
	public bool  inUse=false;
	public Transform thisT=null;

	public AudioObject(AudioSource source,Transform thisT)
	{
		this.source=source;
		this.thisT=thisT;
	}
}
