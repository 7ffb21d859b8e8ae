/*
 * Scripts a story beat for this level. When wave index 5 starts spawning, it zooms the camera in,
 * forces normal speed and launches StartShake. StartShake runs a timed sequence: camera shake,
 * fire effect, sound, then it reveals two heroes, slows time and opens dialog 2. FinishStory
 * auto-builds the listed towers, sends the two heroes back to initPos and restores normal speed.
 */
using UnityEngine;
using System.Collections;

public class DialogMsgLv1 : MonoBehaviour {

	public UnitHero liubang;
	public UnitHero fankuai;
	public UnitHero chenping;
	public AutoBuildTower[] towers;

	public GameObject firefx;
	
	public Vector3[] initPos;
	
	IEnumerator Start(){
		// Waiting one frame lets other objects' Start run before the check. If
		// SpawnManager.instance is still null, no wave event is ever handled.
		yield return 0;
		if(SpawnManager.instance != null){
			SpawnManager.onWaveStartSpawnE += OnSpawnWaveFinished;
		}
	}

	void OnDestroy(){
		SpawnManager.onWaveStartSpawnE -= OnSpawnWaveFinished;
	}
	
	void OnSpawnWaveFinished(int index){
        // camera zoom
        if (index == 5)
        {
            Camera.main.GetComponent<MouseOrbit>().SetCameraDis(24);
            Camera.main.GetComponent<MouseOrbit>().SetCameraTargetPos(new Vector3(10, 0, -4));
            GameMainUI2.Instance.ForceSpeedToNormal();
            StartCoroutine("StartShake");
        }
	}

    IEnumerator StartShake()
    {
        yield return new WaitForSeconds(1.0f);

        // start shake
        iTweenEvent.GetEvent(Camera.main.gameObject, "shake").Play();
        firefx.gameObject.SetActive(true);
        SoundManager.PlayConnection("BigBoss");
        // WaitForSeconds counts scaled time, so this wait runs before the slowdown to 0.2 below.
        yield return new WaitForSeconds(2.5f);


        // show troop
        fankuai.gameObject.SetActive(true);
        chenping.gameObject.SetActive(true);
        Time.timeScale = 0.2f;
        // Dialog 2 is opened without a start message and cannot be skipped.
        DialogUniversal.Instance.sendMessageStart = false;
        DialogUniversal.Instance.canSkip = false;
        DialogUniversal.Instance.StartDialogByID( 2 );
    }

    void FinishStory()
    {
	    for(int i=0; i<towers.Length; ++i){
	        towers[i].AutoBuild();
	    }
	    
	    // initPos needs at least two entries: index 1 goes to fankuai and index 0 to chenping.
	    fankuai.PS.MoveHeroTo(initPos[1]);
	    chenping.PS.MoveHeroTo(initPos[0]);

	    GameMainUI2.Instance.ForceSpeedToNormal();
    }
}
