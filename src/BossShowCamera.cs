/*
 * When enabled, waits delay seconds and until no dialog shows, then plays showAnim on the creep.
 * After animOffset it plays sfx, hides discovery info and starts the boss movie camera with the
 * tuning fields, showing boss UI two seconds later; disabling stops it.
 */
using UnityEngine;
using System.Collections;

public class BossShowCamera : MonoBehaviour 
{
    public GameObject titlePrefab;
    
    public AudioClip sfx;

	UnitCreep _unit;
	public float delay = 1.0f;
	
	public string showAnim = "attack";
	public float animOffset = 0.3f;
	public float duration = 2.5f;
	public float effectDelay = 0.3f;
	public float effectLen = 0.1f;
	public float effectPeek = 5f;
	void Awake()
	{
		_unit = GetComponent<UnitCreep>();
	}
    void OnEnable () 
	{
		StartCoroutine("StartCamera");
	}
	void OnDisable()
	{
		StopAllCoroutines();
	}
	IEnumerator StartCamera()
	{
		yield return new WaitForSeconds(delay);
		while(DialogUniversal.ShowingDialog())
		{
			yield return null;
		}
        // Layer 100 lets this animation override other playing clips.
        _unit.animation[showAnim].layer=100;
		_unit.animation.CrossFade(showAnim);
        yield return new WaitForSeconds(animOffset);
        if(sfx)
        {
            AudioManager.PlaySound(sfx);
        }
        DiscoveryUI.instance.ForceHideInfo();
		DynamicMovieCameraManager.instance.StartBossMovieCamera(_unit,true,titlePrefab,duration,effectDelay,effectLen,effectPeek);
        yield return new WaitForSeconds(2f);
		GameMainUI2.Instance.ShowBoss();
	}
}
