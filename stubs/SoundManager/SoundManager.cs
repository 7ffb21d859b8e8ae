// Stand-in for the outside sound-manager package the game calls statically. Nothing is heard here:
// it keeps the music connection playing, the effects played and the mute states so a run can read them.
using System.Collections.Generic;
using UnityEngine;

public static class SoundManager
{
	/// <summary>Effects played, in order, with the cap id they were played under (null when uncapped).</summary>
	public static readonly List<KeyValuePair<AudioClip, string>> played = new List<KeyValuePair<AudioClip, string>>();
	public static string connection;
	public static bool musicMuted;
	public static bool sfxMuted;

	// Sounds are art: a clip of that name stands for it.
	public static AudioClip Load(string clipName)
	{
		return new AudioClip { name = clipName };
	}

	public static void PlaySFX(AudioClip clip)
	{
		if(!sfxMuted && clip != null)
			played.Add(new KeyValuePair<AudioClip, string>(clip, null));
	}

	public static void PlayCappedSFX(AudioClip clip, string cappedID)
	{
		if(!sfxMuted && clip != null)
			played.Add(new KeyValuePair<AudioClip, string>(clip, cappedID));
	}

	public static void PlayConnection(string levelName)
	{
		connection = levelName;
	}

	public static void StopMusic()
	{
		connection = null;
	}

	public static void MuteMusic(bool toggle)
	{
		musicMuted = toggle;
	}

	public static void MuteSFX(bool toggle)
	{
		sfxMuted = toggle;
	}
}
