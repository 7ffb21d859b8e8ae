/*
 * Start runs as an endless coroutine that alternately hides the bug and shows it at a random spot,
 * each behind a one-second particle burst.
 */
using UnityEngine;
using System.Collections;

public class DesertBugLogic : MonoBehaviour {
	public GameObject bug;
	public ParticleSystem par;
	public Transform[] showPos;
	public UnitHero unit;
	// Use this for initialization
	IEnumerator Start () {
		while(true)
		{
			if(bug.activeInHierarchy)
			{
				// Hiding waits until the hero neither moves nor attacks, and the hero's attacks
				// stay blocked during the burst.
				if(!unit.IsPlayMove()&&!unit.IsPlayAtk())
				{
					unit.canAttack=false;
					par.transform.position=bug.transform.position;
					par.Play();
					yield return new WaitForSeconds(1.0f);
					bug.SetActive(false);
					unit.canAttack=true;
				}
			}
			else
			{
				bug.transform.position=showPos[Random.Range(0,showPos.Length)].position;
				par.transform.position=bug.transform.position;
				par.Play();
				yield return new WaitForSeconds(1.0f);
				bug.SetActive(true);
			}
			yield return new WaitForSeconds(Random.Range(5.0f,8.0f));
		}
	}
}
