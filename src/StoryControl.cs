/*
 * Hooks for the intro sequence: play the uSequencer, fade to LevelDetail, or advance the universal
 * dialog.
 */
using UnityEngine;

public class StoryControl : MonoBehaviour {
	public USSequencer intro;
	
	void StartIntro () {
		intro.Play();
	}
	
	void ToNextLevel(){
		BigMapUI.CurrentLevel = "Level1";
		BigMapUI.PressLevelId = 1;
		FadeAnim.Instance.FadeAnimToScene("LevelDetail");
	}
	
	void ShowNextDialog(){
		DialogUniversal.Instance.StartNextDialog();
	}
}
