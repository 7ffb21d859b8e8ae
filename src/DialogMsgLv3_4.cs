/*
 * Does the same as the wave-3 script, but on wave 7's spawn start. It slows time further, to 0.1,
 * and frames a different camera spot.
 */
using UnityEngine;
using System.Collections;

public class DialogMsgLv3_4 : MonoBehaviour {

    public UnitTower[] gjs;

	float oldTimeScale = 1.0f;

	IEnumerator Start(){
		yield return 0;
		
		if(SpawnManager.instance != null){
			SpawnManager.onWaveStartSpawnE += OnSpawnWaveStart;
		}
	}

	void OnDestroy(){
		SpawnManager.onWaveStartSpawnE -= OnSpawnWaveStart;
	}
	
	void OnSpawnWaveStart(int index){
        if (index == 7)
        {
            foreach (UnitTower gj in gjs)
            {
                gj.gameObject.SetActive(true);
                gj.InitTower(-1, false);
            }
            // At 0.1, game time runs at a tenth of real time until FinishStory restores normal
            // speed.
            Time.timeScale = 0.1f;
            Camera.main.GetComponent<MouseOrbit>().SetCameraTargetPos(new Vector3(-8, 0, 0));
            Camera.main.GetComponent<MouseOrbit>().SetCameraDis(30);
            DialogUniversal.Instance.canSkip = false;
            DialogUniversal.Instance.StartDialogByID(1);
        }
	}

	void FinishStory(){
		GameMainUI2.Instance.ForceSpeedToNormal();
    }
}
