/*
 * The battle screen's input and messages: a tap on a built tower selects it and opens the tower
 * ring with what the tower offers (its upgrade, or one button a branch where it branches, the rally
 * point of a barracks, selling); a tap on a build platform picks it as the build point and opens the
 * build ring; a tap elsewhere closes the rings. A tower standing on a platform takes the taps aimed
 * at it, so the platform is free again once the tower is gone. It keeps the tower the player has
 * selected, pauses and resumes the game (time stops, then runs again at the speed it had), and
 * shows short messages to the player through the notifier.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI : MonoBehaviour {
	public static UI instance;
	
	public UnitTower currentSelectedTower;
	
	private float timeScaleBeforePause=1;
	private float pressTime;
	
	void Awake(){
		instance=this;
	}
	
	//a tap is a short press and release that lands on the battlefield, not on the ring or the HUD
	void Update(){
		if(Input.GetMouseButtonDown(0))	pressTime=Time.time;
		if(!Input.GetMouseButtonUp(0) || Time.time-pressTime>0.15f*Time.timeScale)	return;
		if(CircularMenu.instance.mouseOverButtons || UICamera.hoveredObject!=null)	return;
		
		Ray ray=Camera.main.ScreenPointToRay(Input.mousePosition);
		RaycastHit hit;
		if(Physics.Raycast(ray, out hit, Mathf.Infinity, 1<<LayerManager.LayerTower())){
			UnitTower tower=hit.collider.GetComponent<UnitTower>();
			GameCircleMenu.instance.HideBuildMenu();
			currentSelectedTower=tower;
			GameCircleMenu.instance.UpdateTowerCircleMenu(tower, TowerMenuNames(tower));
		}
		else if(Physics.Raycast(ray, out hit) && hit.collider.GetComponent<PlatformTD>()!=null){
			GameCircleMenu.instance.HideTowerMenu();
			BuildManager.SetBuildPoint(hit.collider.GetComponent<PlatformTD>());
			GameCircleMenu.instance.UpdateBuildCircleMenu();
		}
		else{
			GameCircleMenu.instance.HideTowerMenu();
			GameCircleMenu.instance.HideBuildMenu();
		}
	}
	
	//"U" upgrades to the next level (or shows the top reached), "U+n" goes to branch level n, "R"
	//moves a barracks' rally point, "S" sells
	List<string> TowerMenuNames(UnitTower tower){
		List<string> names=new List<string>();
		int[] next=tower.GetCurrentStat().nextLevels;
		if(next.Length>1){
			foreach(int lev in next)	names.Add("U+"+lev);
		}
		else	names.Add("U");
		if(tower is UnitHeroTower)	names.Add("R");
		names.Add("S");
		return names;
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
