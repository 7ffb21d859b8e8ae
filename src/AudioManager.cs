/*
 * Plays sound effects at a position through a pool of AudioObjects: a sound takes a free source,
 * moves it there and frees it when the clip has played. SetSFXVolume sets every source's volume.
 * The manager makes itself on the first sound when the scene holds none.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AudioManager : MonoBehaviour {
	public static AudioManager instance;
	
	private List<AudioObject> audioObject = new List<AudioObject>();
	private static float sfxVolume = 1;
	
	void Awake()
	{
		instance = this;
	}
	
	public static void PlaySound(AudioClip clip)
	{
		Init();
		PlaySound(clip, instance.transform.position);
	}
	
	public static void PlaySound(AudioClip clip, Vector3 pos)
	{
		if(clip == null) return;
		Init();
		AudioObject item = instance.audioObject.Find(a => !a.inUse);
		if(item == null)
		{
			GameObject obj = new GameObject("AudioSource");
			obj.transform.parent = instance.transform;
			item = new AudioObject(obj.AddComponent<AudioSource>(), obj.transform);
			instance.audioObject.Add(item);
		}
		item.inUse = true;
		item.thisT.position = pos;
		item.source.clip = clip;
		item.source.volume = sfxVolume;
		item.source.Play();
		instance.StartCoroutine(instance.ClearSource(item, clip.length));
	}
	
	IEnumerator ClearSource(AudioObject item, float duration)
	{
		yield return new WaitForSeconds(duration);
		item.source.Stop();
		item.inUse = false;
	}
	
	public static void SetSFXVolume(float volume)
	{
		sfxVolume = volume;
		if(instance == null) return;
		foreach(AudioObject item in instance.audioObject) item.source.volume = volume;
	}
	
	static void Init()
	{
		if(instance == null) new GameObject("AudioManager").AddComponent<AudioManager>();
	}
}
