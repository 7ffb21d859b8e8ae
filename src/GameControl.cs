/*
 * Keeps a battle's score: the player's life, the game mode, difficulty and state, and the money
 * gained. The game ends once: lost when life falls to zero (where the level offers to recover the
 * life, once the player gives that offer up), won when the spawn manager has seen every wave
 * cleared; onGameOverE tells which, and the state is then Ended. It also shows the range ring of a
 * tower about to be built and the indicator of a barracks' rally point, and clears the player's
 * tower selection.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameControl : MonoBehaviour {
	public static GameControl instance;
	
	public static _GameMode ࡡ;
	public static _GameState gameState;
	public static _Difficulty difficulty;
	
	public int playerLife=20;
	//the level's strategic points: the only targets of an attacker told to go for them alone
	public List<Unit> lifeUnits=new List<Unit>();
	
	//a ring laid on the ground, scaled to a range
	public GameObject rangeIndicator;
	//the marker shown while the player picks a barracks' rally point
	public GameObject rallyIndicator;
	
	public delegate void GameOverHandler(bool win);
	public static event GameOverHandler onGameOverE;
	
	//the mode picked on the level page: story (the second story button is the hard one), EAG or boss
	void Awake(){
		instance=this;
		gameState=_GameState.Idle;
		ࡡ=LevelDetailUI.selectMode==2 ? _GameMode.EAG : LevelDetailUI.selectMode==3 ? _GameMode.Boss : _GameMode.Classic;
		difficulty=LevelDetailUI.selectMode==1 ? _Difficulty.Hard : _Difficulty.Easy;
	}
	
	public static int GetPlayerLife(){
		return instance.playerLife;
	}
	
	public void OnDeductLife(int value){
		if(gameState==_GameState.Ended) return;
		
		playerLife=Mathf.Max(0, playerLife-value);
		if(playerLife==0){
			//the HUD offers to recover first where the level shows offers; giving it up is ContinueToDie
			GameMainUI2.Instance.ShowExtraWin(2);
			if(!GameMainUI2.Instance.recoverWin.activeSelf) GameOver(false);
		}
	}
	
	public static void OnGainLife(int value){
		instance.playerLife+=value;
	}
	
	public void GameOver(bool win){
		if(gameState==_GameState.Ended) return;
		
		if(onGameOverE!=null) onGameOverE(win);
		gameState=_GameState.Ended;
	}
	
	public void ContinueToDie(){
		GameOver(false);
	}
	
	public static List<Unit> GetLifeUnit(){
		return instance.lifeUnits;
	}
	
	public static void GainResource(int value){
		ResourceManager.GainMoney(value);
	}
	
	public static void ClearSelection(){
		UI.instance.currentSelectedTower=null;
		instance.ShowSpecificRange(Vector3.zero, 1, false);
	}
	
	public void ShowSpecificRange(Vector3 pos, float range, bool show){
		if(rangeIndicator==null) return;
		rangeIndicator.transform.position=pos;
		rangeIndicator.transform.localScale=new Vector3(range*2, 1, range*2);
		rangeIndicator.SetActive(show);
	}
	
	public void PlayIndicatorAnim(bool show){
		if(rallyIndicator==null) return;
		rallyIndicator.SetActive(show);
		Animation anim=rallyIndicator.GetComponent<Animation>();
		if(show && anim!=null) anim.Play();
	}
}
