/*
 * Keeps a battle's score: the player's life, the game mode and state, and the money gained. Life
 * that falls to zero loses the game: onGameOverE fires once, with false, and the state is Ended.
 */
using UnityEngine;

public class GameControl : MonoBehaviour {
	public static GameControl instance;
	
	public static _GameMode ࡡ;
	public static _GameState gameState;
	
	public int playerLife=20;
	
	public delegate void GameOverHandler(bool win);
	public static event GameOverHandler onGameOverE;
	
	void Awake(){
		instance=this;
		gameState=_GameState.Idle;
	}
	
	public static int GetPlayerLife(){
		return instance.playerLife;
	}
	
	public void OnDeductLife(int value){
		if(gameState==_GameState.Ended) return;
		
		playerLife=Mathf.Max(0, playerLife-value);
		if(playerLife==0){
			if(onGameOverE!=null) onGameOverE(false);
			gameState=_GameState.Ended;
		}
	}
	
	public static void GainResource(int value){
		ResourceManager.GainMoney(value);
	}
}
