/*
 * When wave 13 starts spawning, turns on dFog, moves the camera to a fixed spot and locks manual
 * zoom. It then runs Show, which hides lvzhi after 5 seconds and opens dialog 0 three seconds
 * later. FinishStory sets the camera's near limit to 15 and unlocks zoom.
 */
using UnityEngine;
using System.Collections;

public class DialogMsgLv4_1 : MonoBehaviour {

	public GameObject dFog;
	public GameObject lvzhi;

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
		if(index == 13){
			dFog.SetActive(true);
            Camera.main.GetComponent<MouseOrbit>().SetCameraDis(29);
            Camera.main.GetComponent<MouseOrbit>().SetCameraTargetPos(new Vector3(1, 0, 1));
            // Zoom stays locked from here until FinishStory runs.
            Camera.main.GetComponent<MouseOrbit>().canManualZoom = false;

            StartCoroutine("Show");
        }
	}

    IEnumerator Show()
    {
        // Counts scaled time, so any speed change stretches or shortens the 5 + 3 second sequence.
        yield return new WaitForSeconds(5.0f);
        lvzhi.SetActive(false);

        yield return new WaitForSeconds(3.0f);
        DialogUniversal.Instance.StartDialogByID(0);
    }

    void FinishStory()
    {
        Camera.main.GetComponent<MouseOrbit>().SetCameraNearLimit(15);
        Camera.main.GetComponent<MouseOrbit>().canManualZoom = true;
    }
}
