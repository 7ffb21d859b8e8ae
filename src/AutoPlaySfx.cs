/*
 * Plays clip at the object's position on every enable, skipping the first enable unless firstPlay
 * is set.
 */
using UnityEngine;

public class AutoPlaySfx : MonoBehaviour
{
	public AudioClip clip;
	public bool firstPlay;
	private bool playFlag=true;
	
	void OnEnable()
	{
		if(!firstPlay)
		{
			if(playFlag==false)//block sound when initialise
			{
				AudioManager.PlaySound(clip,transform.position);
			}else
				playFlag=false;
		}else
		{
			AudioManager.PlaySound(clip,transform.position);
		}
	}
}
