using UnityEngine;

public class BossGuideUI : MonoBehaviour {
	
	private TouchCamera tmc;
	
	// Use this for initialization
	void Start () {
		transform.localScale=Vector3.one;
		tmc=Camera.main.GetComponent<TouchCamera>();
		tmc.enabled=false;
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	void Close(){
		tmc.enabled=true;
		gameObject.SetActive(false);
	}
}
