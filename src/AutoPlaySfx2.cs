/*
 * Plays clip once through SoundManager when the component starts.
 */
using UnityEngine;

public class AutoPlaySfx2 : MonoBehaviour
{
	public AudioClip clip;
	public bool firstPlay;
	private bool playFlag=true;
	
	void Start()
	{
        SoundManager.PlaySFX(clip);
	}
}
