/*
 * When wave 7 starts spawning, frames the camera and runs Show. Show turns on the particle object,
 * shows xzObj a second later, then after another second opens an unskippable dialog 0. It then
 * slows time to 0.1, plays the particles and hides xzObj. FinishStory restores normal speed.
 */
using UnityEngine;
using System.Collections;

public class DialogMsgLv2_xzShow : MonoBehaviour {

	public GameObject xzObj;
	public ParticleSystem xzPar;

    float oldTimeScale = 1.0f;
    IEnumerator Start()
    {
        yield return 0;

        if (SpawnManager.instance != null)
        {
            SpawnManager.onWaveStartSpawnE += OnSpawnWaveStart;
        }
    }

    void OnDestroy(){
        SpawnManager.onWaveStartSpawnE -= OnSpawnWaveStart;
    }

    void OnSpawnWaveStart(int index)
    {
        if (index == 7)
        {
            StartCoroutine("Show");
            Camera.main.GetComponent<MouseOrbit>().SetCameraTargetPos(new Vector3(0, 0, 9));
            Camera.main.GetComponent<MouseOrbit>().SetCameraDis(30);
        }
    }

    IEnumerator Show()
    {
        xzPar.gameObject.SetActive(true);
        yield return new WaitForSeconds(1.0f);
        xzObj.SetActive(true);
        yield return new WaitForSeconds(1.0f);
        DialogUniversal.Instance.canSkip = false;
        DialogUniversal.Instance.StartDialogByID(0);

        Time.timeScale = 0.1f;
        xzPar.Play();
        // This wait counts scaled time: at 0.1 the 1.5 seconds last about 15 real seconds.
        yield return new WaitForSeconds(1.5f);
        xzObj.SetActive(false);
    }

    void FinishStory()
    {
        GameMainUI2.Instance.ForceSpeedToNormal();
    }
}
