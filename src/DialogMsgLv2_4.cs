/*
 * Once wave 0 is cleared, forces normal speed, frames the camera and plays the xzSeq sequencer.
 * DestroyAllTower wrecks every UnitTower tagged "Ally" and then opens dialog 1. FinishStory plays
 * xzSeq again.
 */
using UnityEngine;
using System.Collections;

public class DialogMsgLv2_4 : MonoBehaviour {

	public string bonusStr;
	public USSequencer xzSeq;

	float oldTimeScale = 1.0f;

	IEnumerator Start(){
		yield return 0;

		if(SpawnManager.instance != null){
			SpawnManager.onWaveClearedE += OnSpawnWaveFinished;
		}
	}

	void OnDestroy(){
		SpawnManager.onWaveClearedE -= OnSpawnWaveFinished;
	}

	void OnSpawnWaveFinished(int index){
		if(index == 0){
            GameMainUI2.Instance.ForceSpeedToNormal();

            Camera.main.GetComponent<MouseOrbit>().SetCameraTargetPos(new Vector3(3.7f, 0, 9.2f));
            Camera.main.GetComponent<MouseOrbit>().SetCameraDis(30);

            xzSeq.Play();
		}
	}

    void DestroyAllTower()
    {
        // The tag search also returns allies that are not towers.
        GameObject[] towers = GameObject.FindGameObjectsWithTag("Ally");
        foreach (GameObject tower in towers)
        {
            // The UnitTower check skips those non-tower allies. The 10000 damage is applied to
            // each tower found.
            if (tower.GetComponent<UnitTower>() != null)
                tower.GetComponent<UnitTower>().ApplyDamage(10000, 0, null);
        }

        DialogUniversal.Instance.StartDialogByID(1);
    }

    void FinishStory()
    {
        xzSeq.Play();
    }
}
