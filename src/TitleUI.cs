/*
 * Runs the title screen. Awake loads the saved paid flag into the static IsPaid and creates the
 * switch object, while Start restores the mute settings, flags a missing network for DA_AdMob and
 * waits for checkFire before its cheat check. Button handlers route by object name and store mute
 * toggles as 1/0 ints. Gem codes are posted to gcodeURL, with isWWC blocking overlapping requests
 * and WWFC/WWST locking submission for 30 seconds after repeated failures.
 */
using UnityEngine;
using System.Collections;

public class TitleUI : MonoBehaviour {
	public AudioClip clickA;
	public GameObject crossSFX;
	public GameObject crossBGM;
	public GameObject infoPanel;
	
	public UIInput input;
	public UILabel wwwInfo;
	
	public GameObject switchPrefab;
	
	public string[] msgInfo;
	
	public GameObject jbLabel;
	public GameObject initLabel;
	
	public GameObject newGameBt;
	public GameObject endGameBt;
	public GameObject checkFire;
	
	public string updateURL;
	public string paidStr;
	public string gcodeURL;
	
	public int vNo=1013;
	
	private bool isChecked;
	
	/// <summary>
	/// isWWC is true while a request runs; WWFC counts "null" or "checked" replies; WWST holds the
	/// realtime of the last one.
	/// </summary>
	private bool isWWC;
	private int WWFC;
	private float WWST;
	
	public static bool IsPaid=false;
	void Awake(){
		Application.targetFrameRate=60;
		// A missing key or any stored value other than 1 leaves IsPaid false.
		if(PlayerPrefs.HasKey(paidStr)){
			if(PlayerPrefs.GetInt(paidStr)==1){
				IsPaid=true;
			}else{
				IsPaid=false;
			}
		}else{
			IsPaid=false;
		}
		// The switch prefab is instantiated only while FadeAnim.Instance is null; scene changes in
		// TitleButtonClick go through FadeAnim.Instance.
		if(FadeAnim.Instance== null){
			GameObject g = Instantiate(switchPrefab) as GameObject;
			g.name = "SwitchControl";	
		}
	}
	
	IEnumerator Start(){
		
		StartCoroutine(SoundCheck());
		
		DA_AdMob.noInternet=false;
		if(Application.internetReachability == NetworkReachability.NotReachable){
			initLabel.SetActive(true);
			initLabel.GetComponent<UILabel>().text="无网络连接,将无法拾取到掉落宝石!";
			DA_AdMob.noInternet=true;
		}
		
		newGameBt.SetActive(true);
		endGameBt.SetActive(true);
		
		
		// Polls once per frame, so the cheat check and the waitForAd reset run only after
		// checkFire is active in the hierarchy.
		while(!checkFire.activeInHierarchy){yield return null;}
		if(PlayerData.m_cheat){
			jbLabel.SetActive(true);
			PlayerData.instance.gems=0;	
			PlayerData.instance.vipCount=0;
			PlayerData.instance.SavePlayerData();
			jbLabel.GetComponent<UILabel>().text="检测到存档异常,宝石数据将重置!";
			// Both this branch and a paid player exit early, leaving DA_AdMob.waitForAd unchanged.
			yield break;
		}else if(IsPaid){
			yield break;	
		}
		DA_AdMob.waitForAd=false;
	}
	
	IEnumerator SoundCheck(){
		// After one frame, both locks default to false (sound on) unless a saved key says
		// otherwise.
		yield return null;
		
		GameMainUI2.SFX_LOCK=false;
		GameMainUI2.BGM_LOCK=false;
		if(PlayerPrefs.HasKey("_DA_SFX_")){
			GameMainUI2.SFX_LOCK=PlayerPrefs.GetInt("_DA_SFX_")==1;
		}
		
		if(PlayerPrefs.HasKey("_DA_BGM_")){
			GameMainUI2.BGM_LOCK=PlayerPrefs.GetInt("_DA_BGM_")==1;
		}
		
		crossSFX.SetActive(GameMainUI2.SFX_LOCK);
		crossBGM.SetActive(GameMainUI2.BGM_LOCK);
		
		SoundManager.MuteSFX(GameMainUI2.SFX_LOCK);
		SoundManager.MuteMusic(GameMainUI2.BGM_LOCK);
		
	}
	
	void ShowInfo(){
		if(!infoPanel.gameObject.activeInHierarchy){
			infoPanel.SetActive(true);
		}else{
			infoPanel.SetActive(false);	
		}

		SoundManager.PlaySFX(SoundManager.Load("clickItem"));
	}
	
	void TitleButtonClick(GameObject obj){
		switch(obj.name)
		{
		case "BeginButton":
			FadeAnim.Instance.FadeAnimToScene("WorldMap");
			break;
		case "NewGame":
			if(!isChecked){
				FadeAnim.Instance.FadeAnimToScene("WorldMap");	
			}else{
				Application.OpenURL("http://games.example/Android");
				StartCoroutine(WaitToQuit());
			}
			break;
		case "QuitGame":
			Application.Quit
			();
			break;
		}
		// Runs for every clicked name, matched or not.
		SoundManager.PlayCappedSFX(clickA,"clickA");
	}
	
	IEnumerator WaitToQuit(){
		yield return new WaitForSeconds(0.5f);
		Application.Quit();	
	}
	
	void PressMusicBt(){
		// Saving 1 or 0 lets SoundCheck restore this state on the next launch; the cross is shown
		// while muted.
		GameMainUI2.BGM_LOCK=!GameMainUI2.BGM_LOCK;
		if(GameMainUI2.BGM_LOCK){
			PlayerPrefs.SetInt("_DA_BGM_",1);
		}else{
			PlayerPrefs.SetInt("_DA_BGM_",0);
		}
		SoundManager.MuteMusic(GameMainUI2.BGM_LOCK);
		crossBGM.SetActive(GameMainUI2.BGM_LOCK);
	}
	
	void PressSFXBt(){
		GameMainUI2.SFX_LOCK=!GameMainUI2.SFX_LOCK;
		if(GameMainUI2.SFX_LOCK){
			PlayerPrefs.SetInt("_DA_SFX_",1);
		}else{
			PlayerPrefs.SetInt("_DA_SFX_",0);
		}
		SoundManager.MuteSFX(GameMainUI2.SFX_LOCK);
		crossSFX.SetActive(GameMainUI2.SFX_LOCK);
	}
	
	void PressResetBt(){
	}
	
	void SubmitGemCode(){
		// msgInfo needs at least 12 entries, because Submit reads up to index 11.
		if(input.text==msgInfo[0] || input.text==string.Empty){
			wwwInfo.text=msgInfo[1];
			return;
		}
		
		if(input.text.Length!=18){
			wwwInfo.text=msgInfo[2];
			return;	
		}
		
		// no internet connection
		if(Application.internetReachability == NetworkReachability.NotReachable){
			wwwInfo.text=msgInfo[4];
			return;
		}
		
		// A second submit while one is running is ignored.
		if(!isWWC){
			wwwInfo.text=msgInfo[3];
			isWWC=true;
			StartCoroutine(Submit());
		}
	}
	
	IEnumerator Submit(){
		// After six failed replies WWFC is 6, so submits within 30 seconds of the last failure are
		// refused; after that the count resets to 0.
		if(WWFC>5){
			// till 30s
			if(Time.realtimeSinceStartup-WWST<30){
				wwwInfo.text=msgInfo[5];
				isWWC=false;
				yield break;
			}else{
				WWFC=0;	
			}
		}
		
		WWWForm form = new WWWForm();
		form.AddField ("key", input.text.ToUpper());
		WWW w=new WWW(gcodeURL,form);
		yield return w;
		
		// Replies are matched by substring in this order; a "done" reply is split on '|', so
		// "done|50" adds 50 gems, saves and marks the player paid.
		if(!string.IsNullOrEmpty(w.text)){
			if(w.text.Contains("null")){
				wwwInfo.text=msgInfo[6];
				WWFC++;
				WWST=Time.realtimeSinceStartup;
			}else if(w.text.Contains("checked")){
				wwwInfo.text=msgInfo[7];
				WWFC++;
				WWST=Time.realtimeSinceStartup;
			}else if(w.text.Contains("done")){
				int tempGNum=System.Convert.ToInt32(w.text.Split('|')[1]);
				wwwInfo.text=msgInfo[8]+tempGNum+msgInfo[9];
				SoundManager.PlaySFX(SoundManager.Load("getBonus"));
				if(tempGNum>0){
					PlayerData.instance.gems+=tempGNum;
					PlayerData.instance.SavePlayerData();
					IsPaid=true;
					PlayerPrefs.SetInt(paidStr,1);
				}
			}else{
				wwwInfo.text=msgInfo[10];	
			}
		}else if(w.error!=string.Empty){
			wwwInfo.text=msgInfo[11];	
		}
		
		// Clears the in-flight flag so the next submit can start.
		isWWC=false;
	}
	
}
