/*
 * The battle screen's input and messages: it keeps the tower the player has selected, pauses and
 * resumes the game (time stops, then runs again at the speed it had), and shows short messages to
 * the player through the notifier.
 */
using UnityEngine;

public class UI : MonoBehaviour {
	public static UI instance;
	
	public UnitTower currentSelectedTower;
	
	private float timeScaleBeforePause=1;
	
	void Awake(){
		instance=this;
	}
	
	public static void DisplayMessage(string message){
		NGUINotify.instance.AddNotify(message);
	}
	
	public void TogglePause(){
		if(Time.timeScale>0){
			timeScaleBeforePause=Time.timeScale;
			Time.timeScale=0;
		}
		else{
			Time.timeScale=timeScaleBeforePause;
		}
	}
}
