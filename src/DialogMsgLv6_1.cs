/*
 * When wave 4 starts spawning, plays the bamboo's "falldown" iTween event and frames the camera on
 * a fixed spot. FinishStory forces normal speed.
 */
using UnityEngine;
using System.Collections;

public class DialogMsgLv6_1 : MonoBehaviour {

    public GameObject bamboo;

	float oldTimeScale = 1.0f;

	IEnumerator Start(){
		yield return 0;
		
		if(SpawnManager.instance != null){
			SpawnManager.onWaveStartSpawnE += OnSpawnWaveFinished;
		}
	}

	void OnDestroy(){
		SpawnManager.onWaveStartSpawnE -= OnSpawnWaveFinished;
	}
	
	void OnSpawnWaveFinished(int index){
		if(index == 4){
            // The event is looked up by name on the bamboo object at each trigger.
            iTweenEvent.GetEvent(bamboo, "falldown").Play();
            Camera.main.GetComponent<MouseOrbit>().SetCameraTargetPos(new Vector3(12, 0, 3));
            Camera.main.GetComponent<MouseOrbit>().SetCameraDis(30);
		}
	}

	void FinishStory(){
		GameMainUI2.Instance.ForceSpeedToNormal();
    }
}
