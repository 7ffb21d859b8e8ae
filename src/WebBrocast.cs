/*
 * On each enable, fetches url's text a frame later if any network is reachable, and puts it in the
 * object's UILabel unless the fetch failed.
 */
using UnityEngine;
using System.Collections;

public class WebBrocast : MonoBehaviour {
	public string url="http://broadcast.example/daspeaker.txt";
	
	void OnEnable(){
		StopAllCoroutines();
		StartCoroutine("StartLoad");
	}
	
	IEnumerator StartLoad(){
		yield return null;
		if(Application.internetReachability != NetworkReachability.NotReachable){
			WWW w = new WWW(url);
			yield return w;	
			if(string.IsNullOrEmpty(w.error))
				GetComponent<UILabel>().text=w.text;
			w.Dispose();
		}
	}
}
