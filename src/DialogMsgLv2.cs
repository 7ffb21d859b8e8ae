/*
 * Runs dialog breaks after cleared waves 0 and 2. Each break saves the current time scale, slows
 * it to 0.2, frames the camera on a fixed spot and opens a dialog: dialog 1 can be skipped, dialog
 * 2 cannot. ResetTimeScale puts back the saved scale.
 */
using UnityEngine;
using System.Collections;

public class DialogMsgLv2 : MonoBehaviour {

	public string bonusStr;
    float oldTimeScale = 1.0f;
	void FinishTowerGuide(){
	}
	
	IEnumerator Start(){
		yield return 0;
		if(SpawnManager.instance != null){
			SpawnManager.onWaveClearedE += OnSpawnWaveFinished;
		}
	}

    /// <summary>
    /// Unsubscribing on disable means a disabled component receives no wave-cleared events.
    /// </summary>
    void OnDisable()
    {
        if (SpawnManager.instance != null)
        {
            SpawnManager.onWaveClearedE -= OnSpawnWaveFinished;
        }
    }

	void OnSpawnWaveFinished(int index){
		if(index == 0){
            // Overwritten at each break. For example, at speed 2 before wave 0 the saved value
            // becomes 2, and ResetTimeScale returns to 2.
            oldTimeScale = Time.timeScale;
            Time.timeScale = 0.2f;
            Camera.main.GetComponent<MouseOrbit>().SetCameraDis(30);
            Camera.main.GetComponent<MouseOrbit>().SetCameraTargetPos(new Vector3(2.5f, 0, 12));

            DialogUniversal.Instance.sendMessageStart = false;
			DialogUniversal.Instance.canSkip = true;
			DialogUniversal.Instance.StartDialogByID(1);
			
		}
		
		if(index == 2){
            oldTimeScale = Time.timeScale;
            Time.timeScale = 0.2f;

			Camera.main.GetComponent<MouseOrbit>().SetCameraDis(30);
			Camera.main.GetComponent<MouseOrbit>().SetCameraTargetPos(new Vector3(9, 0, 12));
			
			DialogUniversal.Instance.sendMessageStart = false;
			DialogUniversal.Instance.canSkip = false;
			DialogUniversal.Instance.StartDialogByID(2);
		}
	}

    void ResetTimeScale()
    {
        Time.timeScale = oldTimeScale;
    }
}
