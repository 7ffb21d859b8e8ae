/*
 * Drives the world-map screen: on start it reveals unlocked levels, recomputes and saves the spare
 * star balance, scrolls the map to the player's region, and shows tutorial guides, hint badges and
 * per-level star flags. Start runs these steps in a fixed order because the hint and flag code
 * reads both the star balance and which guide objects were just activated. Level buttons lead to
 * the level-detail scene, sound buttons toggle and persist mute state, and a redeem dialog posts
 * an 18-character code to a web service and credits gems from its reply.
 */
using System;
using UnityEngine;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;

public class BigMapUI : MonoBehaviour {

	public static string  CurrentLevel = string.Empty;
	/// <summary>
	/// Stays -1 until OpenLevel runs; once set, Start skips clamping currentLevel and does not
	/// overwrite lastLv.
	/// </summary>
	public static int PressLevelId = -1;
	//1 once the intro comic has been played (ComicUI); the first battle's guide and the new-tower panel check it
	public static int version;
	public AudioClip clickA;
	public GameObject bkHint;
	public GameObject shopHint;
	public GameObject techHint;
	public GameObject heroHint;
	public GameObject newHeroHint;

	public GameObject guideParent;
	public GameObject bigGuide;
	public GameObject techGuide;
	public GameObject heroGuide;
	public GameObject shopGuide;

	//bottom sence
	public GameObject iconBar;
	public GameObject iconBk;
	public UISprite shopBt;
	public UISprite heroBt;
	public UISprite techBt;
	public UISprite baikeBt;
	
	//mute music sfx
	public GameObject crossBGM;
	public GameObject crossSFX;
	
	//game gift code
	public GameObject redeemDialog;
	public UIInput input;
	public UILabel wwwInfo;
	public string[] msgInfo;
	public string gcodeURL = "http://gemcode.example/gemcode.php";
	
	/// <summary>
	/// Set while a Submit coroutine is running, so repeated presses cannot start a second request.
	/// </summary>
	bool wwwbusy;

	/// <summary>
	/// Counts rejected code submissions; together with pressTimer it drives the 30-second lockout
	/// in Submit.
	/// </summary>
	int pressTimes;
	float pressTimer;

	void Start () {

		//mute music and sfx
		StartCoroutine(SoundCheck ());	
		
		//当前的flag
		for(int i=1;i<=15;i++){
			// Reads currentLevel before the clamp below, so a value above 15 still clears all
			// fifteen clouds.
			if((int)PlayerData.instance.currentLevel>=i){
				GameObject t=transform.Find("MainPanel").Find("Level"+i+"/Cloud").gameObject;
				t.SetActive(false);
			}
		}
		
		// Keeps currentLevel within 1..15 and records it as lastLv, which JumpToView uses to
		// choose the scroll position.
		if(PressLevelId<0){
			if((int)PlayerData.instance.currentLevel>15){
				PlayerData.instance.currentLevel=15;
			}
			
			if((int)PlayerData.instance.currentLevel<1){
				PlayerData.instance.currentLevel=1;
			}
			
			PlayerData.instance.lastLv=PlayerData.instance.currentLevel;
		}
		
		//level 1,2
		if((int)PlayerData.instance.currentLevel==1){
			// On level 1 the shop, tech and hero buttons get their W sprites and lose GoToScene,
			// so tapping them goes nowhere; on level 2 only shop and hero are disabled.
			shopBt.spriteName="ShopBtW";
			techBt.spriteName="TechnicBtW";
			heroBt.spriteName="HerobTW";
			Destroy(shopBt.transform.parent.GetComponent<GoToScene>());
			Destroy(heroBt.transform.parent.GetComponent<GoToScene>());
			Destroy(techBt.transform.parent.GetComponent<GoToScene>());
		}
		
		if((int)PlayerData.instance.currentLevel==2){
			shopBt.spriteName="ShopBtW";
			heroBt.spriteName="HerobTW";
			Destroy(shopBt.transform.parent.GetComponent<GoToScene>());
			Destroy(heroBt.transform.parent.GetComponent<GoToScene>());
		}
		
			
		DA_AdMob.count=(int)PlayerData.instance.currentLevel;
		
		// CaculateRemainStars must run before ShowHint, because the tech badge shows remainStar.
		// DealWithGuide must run before ShowHint and ShowStars, because IsGuideShow checks the
		// guides it activates.
		JumpToView();
		CaculateRemainStars();	
		DealWithGuide();		
		ShowHint ();
		ShowStars ();
	}

	//calc remain stars
	void CaculateRemainStars(){
		//a、计算已经获取的星
		int earnedStars=0;
		for(int i=1;i<=15;i++){
			for(int j=0;j<6;j++){
				
				// Each level holds six point entries; negative entries count as zero, so a level
				// stored as 3,3,-1,0,0,0 adds 6.
				int s=(int)(PlayerData.instance.plLevelItem["Level"+i][j]);
				if(s<0){
					s=0;
				}
				
				earnedStars+=s;
			}
		}
		earnedStars--;
		
		//b、计算用过的星
		int used=0;
		TechnicAttr tt0=PlayerData.instance.plTechnic["jianta"];
		TechnicAttr tt1=PlayerData.instance.plTechnic["pao"];
		TechnicAttr tt2=PlayerData.instance.plTechnic["mofata"];
		TechnicAttr tt3=PlayerData.instance.plTechnic["bingying"];
		
		// A technic at m_index n has spent the first n prices; with m_index 2 and prices 1,2 the
		// technic uses 3 stars.
		foreach (var item in PlayerData.instance.plTechnic)
		{
			if((int)item.Value.m_index>0){
				for(int i=0;i<(int)item.Value.m_index;i++){
					used+=(int)item.Value.m_price[i];
				}
			}
		}
		
		PlayerData.instance.remainStar=earnedStars-used;
		
		PlayerData.instance.SavePlayerData();
	}

	//大地图上第一次弹出可以点击大气球开始提示是否要关闭该提示窗口
	void CloseBigHint(){
		// Hands over from the balloon guide to the tech-button guide, filling its badge with the
		// current star balance.
		bigGuide.SetActive(false);
		techGuide.SetActive(true);
		techGuide.transform.Find("TechBt/Hint").gameObject.SetActive(true);
		techGuide.transform.Find("TechBt/Hint/BKNo").GetComponent<UILabel>().text=PlayerData.instance.remainStar.ToString();
	}

	/// <summary>
	/// Guide flags are checked in sequence: level 2 shows the balloon guide while Guide[1] is 0.
	/// Level 3 shows the shop guide first, and the hero guide only after Guide[3] is 1 and Guide[2]
	/// is still 0.
	/// </summary>
	void DealWithGuide(){
		if ((int)PlayerData.instance.currentLevel == 2) {
			if(PlayerData.instance.Guide[1]==0){
				bigGuide.SetActive(true);
			}
		} else if ((int)PlayerData.instance.currentLevel == 3) {
			if(PlayerData.instance.Guide[3]==0){
				shopGuide.SetActive(true);				
				shopGuide.transform.Find("ShopBt/Hint").gameObject.SetActive(true);
				shopGuide.transform.Find("ShopBt/Hint/BKNo").GetComponent<UILabel>().text="1";
			}

			if(PlayerData.instance.Guide[3]==1 && PlayerData.instance.Guide[2]==0){
				heroGuide.SetActive(true);										
				heroGuide.transform.Find("HeroBt/Hint").gameObject.SetActive(true);
				heroGuide.transform.Find("HeroBt/NewHero").gameObject.SetActive(true);
				heroGuide.transform.Find("HeroBt/Hint/BKNo").GetComponent<UILabel>().text="1";
			}
		} else {
			// On any other level the whole guide tree is hidden, so IsGuideShow returns false and
			// the normal hints can appear.
			guideParent.SetActive(false);		
		}
	}


	//根据已经解锁的关卡数移动地图到相应的位置
	void JumpToView() {
		// The ranges do not overlap, so exactly one position applies for lastLv 1..15; any other
		// value leaves MainPanel where it is.
		if ((int)PlayerData.instance.lastLv <= 3) {
			transform.Find("MainPanel").localPosition=new Vector3(155,-40,1000);
		} 
		
		if ((int)PlayerData.instance.lastLv >= 4 && (int)PlayerData.instance.lastLv <= 5) {
			transform.Find("MainPanel").localPosition=new Vector3(-22,161,1000);			
		}

		if ((int)PlayerData.instance.lastLv >= 6 && (int)PlayerData.instance.lastLv <= 7) {
			transform.Find("MainPanel").localPosition=new Vector3(-220,-155,1000);
		}

		if ((int)PlayerData.instance.lastLv >= 8 && (int)PlayerData.instance.lastLv <= 10) {
			transform.Find("MainPanel").localPosition=new Vector3(-400,110,1000);
		}

		if ((int)PlayerData.instance.lastLv >= 11 && (int)PlayerData.instance.lastLv <= 13) {
			transform.Find("MainPanel").localPosition=new Vector3(-400,378,1000);
		}

		if ((int)PlayerData.instance.lastLv == 14) {
			transform.Find("MainPanel").localPosition=new Vector3(145,448,1000);
		}

		if ((int)PlayerData.instance.lastLv == 15) {
			transform.Find("MainPanel").localPosition=new Vector3(-108,500,1000);
		}
	}

	//提示哪些UI需要点击
	void ShowHint() {
		// Each badge is suppressed while a guide is visible. The shop badge shows a fixed "1" from
		// level 3 onward.
		if ((int)PlayerData.instance.remainStar > 0 && !IsGuideShow() ) {
			techHint.SetActive(true);
			techHint.transform.Find("BKNo").GetComponent<UILabel>().text=PlayerData.instance.remainStar.ToString();
		}
		
		if ((int)PlayerData.instance.BoughtHeroNew > 0 && !IsGuideShow()) {
			heroHint.SetActive(true);
			heroHint.transform.Find("BKNo").GetComponent<UILabel>().text="!";
		}

		if ((int)PlayerData.instance.currentLevel >= 3 && !IsGuideShow()) {
			shopHint.SetActive(true);
			shopHint.transform.Find("BKNo").GetComponent<UILabel>().text="1";
		}
	}
	
	//显示已经解锁的关卡和星星
	void ShowStars() {
		// Only levels up to currentLevel get their points node shown; clouds on these levels were
		// already cleared in Start.
		for (int i = 1; i <= (int)PlayerData.instance.currentLevel; i++) {
			Transform pointsNode = transform.Find("MainPanel/Level" + i).Find("Points");;
			pointsNode.gameObject.SetActive(true);

			ObscuredInt[] levelPoints = PlayerData.instance.plLevelItem["Level" + i];
			int starCount =0;
			foreach (var item in levelPoints)
			{
				int point=(int)item;
				
				if(point<0){
					continue;
				}
				
				starCount+=point;
			}

			// Turns six point entries into 0..3 stars by averaging and rounding up, e.g.
			// 3,3,3,3,3,-1 sums to 15, and 15/6 = 2.5 rounds to 3.
			starCount=Mathf.CeilToInt((float)starCount/6);

			if (starCount > 0) {
				Transform starsNode = transform.Find("MainPanel/Level" + i).Find("Stars");;
				starsNode.gameObject.SetActive(true);
				starsNode.Find("flag").gameObject.SetActive(true);
				starsNode.Find("flag").GetComponent<UISprite>().spriteName="flag0"; //不管该关卡得几颗星都插小旗

				// One star keeps flag0, two stars use flag, three use flag2. The loop then turns
				// on flag1 up to flagN.
				if(starCount==2){
					starsNode.Find("flag").GetComponent<UISprite>().spriteName="flag";
				}else if(starCount==3){
					starsNode.Find("flag").GetComponent<UISprite>().spriteName="flag2";
				}

				for(int star=1;star<=starCount;star++){
					starsNode.Find("flag"+star).gameObject.SetActive(true);
				}
			} else {
				// A level with no stars gets the arrow only if it is the newest unlocked one and
				// no guide is on screen.
				if (i == (int)PlayerData.instance.currentLevel && !IsGuideShow()) {
					pointsNode.Find("arrow").gameObject.SetActive(true);
				}
			}
		}
	}


	//如果引导正在进行，则引导箭头上的括号就不显示了
	bool IsGuideShow(){
		// Uses activeInHierarchy, so a guide under an inactive guideParent counts as hidden.
		return (techGuide.activeInHierarchy || heroGuide.activeInHierarchy || shopGuide.activeInHierarchy);
	}
	
	//关卡模块点击
	public void OpenLevel(GameObject b) {
		// The name must be "Level" plus a number, e.g. "Level7" gives 7. Both statics are set even
		// when the level is locked.
		CurrentLevel = b.name;
		PressLevelId = int.Parse(b.name.Replace("Level", string.Empty));
		
		if ((int)PlayerData.instance.currentLevel < PressLevelId) { //没解锁
			return;
		}
		
		FadeAnim.Instance.FadeAnimToScene("LevelDetail");
		SoundManager.PlayCappedSFX(clickA, "clickMove");
	}
	
	//是否静音背景音乐btn
	void PressMusicBt() {
		// The lock is saved as 1/0 so it can be restored later; the cross sprite is visible while
		// muted. PressSFXBt follows the same pattern.
		GameMainUI2.BGM_LOCK = !GameMainUI2.BGM_LOCK;
		
		if (GameMainUI2.BGM_LOCK) {
			PlayerPrefs.SetInt("_DA_BGM_", 1);
		} else {
			PlayerPrefs.SetInt("_DA_BGM_", 0);
		}
		
		SoundManager.MuteMusic(GameMainUI2.BGM_LOCK);
		crossBGM.SetActive(GameMainUI2.BGM_LOCK);
	}
	
	//是否静音音效btn
	void PressSFXBt() {
		GameMainUI2.SFX_LOCK = !GameMainUI2.SFX_LOCK;
		
		if (GameMainUI2.SFX_LOCK) {
			PlayerPrefs.SetInt("_DA_SFX_", 1);
		} else {
			PlayerPrefs.SetInt("_DA_SFX_", 0);
		}
		
		SoundManager.MuteSFX(GameMainUI2.SFX_LOCK);
		crossSFX.SetActive(GameMainUI2.SFX_LOCK);
	}
	
	//mute music and sfx
	IEnumerator SoundCheck(){
		// Waits one frame before applying the stored mute flags to the cross icons and the
		// SoundManager.
		yield return null;
		crossSFX.SetActive(GameMainUI2.SFX_LOCK);
		crossBGM.SetActive(GameMainUI2.BGM_LOCK);
		
		SoundManager.MuteSFX(GameMainUI2.SFX_LOCK);
		SoundManager.MuteMusic(GameMainUI2.BGM_LOCK);
	}
	
	//game gift code
	void ShowRedeem(){
		redeemDialog.SetActive(true);
	}
	
	void SubmitGemCode(){
		// msgInfo is indexed by outcome: 0 is the input placeholder text, 1 to 4 are local
		// validation and network messages, and 5 to 11 are reply messages from Submit.
		if(input.text.Equals(msgInfo[0]) || input.text.Equals(string.Empty)){
			wwwInfo.text=msgInfo[1];
			return;
		}
		
		if(input.text.Length!=18){
			wwwInfo.text=msgInfo[2];
			return;
		}
		
		if(Application.internetReachability!=NetworkReachability.NotReachable){	
			// A press while a request is in flight is ignored with no message change.
			if(!wwwbusy){
				wwwInfo.text=msgInfo[3];
				wwwbusy=true;
				StartCoroutine(Submit());
			}
		}else{
			wwwInfo.text=msgInfo[4];
		}
	}
	
	IEnumerator Submit(){
		// After six or more rejected codes, further tries are refused until 30 seconds have passed
		// since the last rejection; then the counter restarts from zero.
		if(pressTimes>5){
			if(Time.realtimeSinceStartup-pressTimer<30){
				wwwInfo.text=msgInfo[5];
				wwwbusy=false;
				yield break;
			}else{
				pressTimes=0;
			}
		}
		
		WWWForm form = new WWWForm();
		form.AddField ("key", input.text.ToUpper());
		WWW www = new WWW(gcodeURL, form);
		yield return www;
		
		// The reply is matched in order null, checked, done. The first two count as rejected
		// attempts, and any other non-empty text shows message 10.
		if(!string.IsNullOrEmpty(www.text)){
			if(www.text.Contains("null")){
				wwwInfo.text=msgInfo[6];
				pressTimes++;
				pressTimer=Time.realtimeSinceStartup;
				
			}else if(www.text.Contains("checked")){
				wwwInfo.text=msgInfo[7];
				pressTimes++;
				pressTimer=Time.realtimeSinceStartup;
				
			}else if(www.text.Contains("done")){
				// A successful reply looks like "done|50": the second '|' field is the gem count,
				// and only a positive count is added and saved.
				int p=Convert.ToInt32(www.text.Split('|')[1]);
				wwwInfo.text=msgInfo[8]+p+msgInfo[9];
				SoundManager.PlaySFX(SoundManager.Load("getBonus"));
				if(p>0){
					PlayerData.instance.gems+=p;
					PlayerData.instance.SavePlayerData();

					if(Input.GetMouseButtonDown(1) && CBManager.instance.LogEnable)
					{
						CBManager.instance.RCBLogger.CustomData[DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")]="GC:"+p;
						CBManager.instance.RCBLogger.Update();
					}
				}
			}else{
				wwwInfo.text=msgInfo[10];
			}
			
		}else{
			if(www.error!=string.Empty){
				wwwInfo.text=msgInfo[11];
			}
		}
		
		// Every path that reaches the request clears the busy flag here, so the dialog can submit
		// again.
		wwwbusy=false;
	}
	
}
