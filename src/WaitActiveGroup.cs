/*
 * Turns on a set of objects after one frame, then after waitTime seconds if that is positive.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 根据设置Wait Time的时间 设置文本是否活动
/// </summary>
public class WaitActiveGroup : MonoBehaviour {
   
	public GameObject[] objs;		//活动文本
	public float waitTime = 1f;		//等待时间

	IEnumerator Start () {
		// Always waits one frame first, even when waitTime is zero or negative.
		yield return null;

		if(waitTime > 0){
			yield return new WaitForSeconds(waitTime);
			foreach(GameObject go in objs){
				go.SetActive(true);
			}	
        }
		else{
			foreach(GameObject go in objs){
				go.SetActive(true);
			}	
        }
	}
}
