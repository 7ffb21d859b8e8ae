/*
 * Gives a unit a floating HUD text label. Awake creates the label under HUDRoot and makes it
 * follow this unit above its collider. While the unit is enabled, a coroutine shows a random line
 * every 18 to 29 seconds, taken from the enemy or hero list by speechType. The public setters show
 * given text in red, yellow or the gem color.
 */
using System.Collections;
using UnityEngine;

public class UnitHUDText : MonoBehaviour {

    public int speechType = 0; //0 - enemy, 1 - hero
    GameObject hudTextInst;
    HUDText hudText;
    UIFollowTarget followTarget;

    void Awake()
	{
        hudTextInst = NGUITools.AddChild(HUDRoot.go, LevelConfiger.Instance.hudTextPrefab);
        hudText = hudTextInst.GetComponent<HUDText>();

        followTarget = hudTextInst.GetComponent<UIFollowTarget>();
        followTarget.target = transform;
        // The offset equals the collider's world height, so a BoxCollider must be present when
        // Awake runs.
        followTarget.showOffset = new Vector3(0, GetComponent<BoxCollider>().bounds.size.y, 0);
	}

    void Start()
    {
	
	}

    void OnEnable() {
        StartCoroutine("SetRandomSpeech");
    }

    void OnDisable() {
        StopAllCoroutines();
    }

    IEnumerator SetRandomSpeech() {
        // The integer overload excludes 30, so the wait is a whole number of seconds from 18 to
        // 29.
        yield return new WaitForSeconds(Random.Range(18, 30));

        if (speechType == 0) {
            hudText.Add(LevelConfiger.Instance.creepRandomSpeech[Random.Range(0, LevelConfiger.Instance.creepRandomSpeech.Length)], Color.yellow, 0.1f);
            followTarget.SetVisible(true);
        }
        
        if (speechType == 1) { 
            hudText.Add(LevelConfiger.Instance.heroRandomSpeech[Random.Range(0, LevelConfiger.Instance.heroRandomSpeech.Length)], Color.white, 0.1f);
            followTarget.SetVisible(true);
        }

        // The coroutine restarts itself instead of looping. It stops when the game has ended or
        // when OnDisable stops all coroutines.
        if (GameControl.gameState != _GameState.Ended) { 
            StartCoroutine("SetRandomSpeech");
        }
    }

    public void SetRedText(string count) {
        hudText.Add(count, Color.red, 0.1f);
        followTarget.SetVisible(true);
    }

    public void SetYellowText(string count)
    {
        hudText.Add(count, Color.yellow, 0.1f);
        followTarget.SetVisible(true);
    }

    public void SetGemsText(string gemInfo)
    {
        hudText.Add(gemInfo, GameMainUI2.Instance.gemColor, 0.1f);
        followTarget.SetVisible(true);
    }
}
