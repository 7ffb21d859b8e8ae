/*
 * The seal a boss's tower stun (UnitEnemySkill.HXStunTower) spawns over a tower: StartLogic stuns
 * the tower for duration seconds, during which it does not shoot, and the seal goes back to the
 * pool when the stun wears off.
 */
using UnityEngine;
using System.Collections;

public class ForbiddenLogic : MonoBehaviour {
	
	public float duration=5;
	
	public void StartLogic(UnitTower tower){
		tower.ApplyStun(duration);
		StartCoroutine(Unspawn());
	}
	
	IEnumerator Unspawn(){
		yield return new WaitForSeconds(duration);
		ObjectPoolManager.Unspawn(gameObject);
	}
}
