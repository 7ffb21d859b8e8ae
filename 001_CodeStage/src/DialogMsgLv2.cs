using UnityEngine;
using System.Collections;

public class DialogMsgLv2 : MonoBehaviour {

	public string bonusStr;
    float oldTimeScale = 1.0f;
	void FinishTowerGuide(){
	}
	
	IEnumerator Start(){
		yield return 0;
		if(SpawnManager.inst != null){
			SpawnManager.onWaveClearedE += OnSpawnWaveFinished;
		}
	}

    void OnDisable()
    {
        if (SpawnManager.inst != null)
        {
            SpawnManager.onWaveClearedE -= OnSpawnWaveFinished;
        }
    }

	void OnSpawnWaveFinished(int index){
		if(index == 0){
            oldTimeScale = Time.timeScale;
            Time.timeScale = 0.2f;
            Camera.main.GetComponent<MouseOrbit>().SetCameraDis(30);
            Camera.main.GetComponent<MouseOrbit>().SetCameraTargetPos(new Vector3(2.5f, 0, 12));

            DialogUniversal.inst.sendMessageStart = false;
			DialogUniversal.inst.canSkip = true;
			DialogUniversal.inst.StartDialogByID(1);
			
		}
		
		if(index == 2){
            oldTimeScale = Time.timeScale;
            Time.timeScale = 0.2f;

			Camera.main.GetComponent<MouseOrbit>().SetCameraDis(30);
			Camera.main.GetComponent<MouseOrbit>().SetCameraTargetPos(new Vector3(9, 0, 12));
			
			DialogUniversal.inst.sendMessageStart = false;
			DialogUniversal.inst.canSkip = false;
			DialogUniversal.inst.StartDialogByID(2);
		}
	}

    void ResetTimeScale()
    {
        Time.timeScale = oldTimeScale;
    }
}
