/*
 * Plays one of several conversation tables chosen by index, with the same typing and paging flow
 * as DialogUIManager. A start method parses the chosen asset into infos, StartD opens row 1 after
 * a second, LateUpdate types, and PlayNextDialog pages. A row's Message column names a method sent
 * to messageTarget once per row. With sendMessageStart it is sent when the row opens, otherwise
 * when the player pages past it. While a row shows, switchObjWithStory and the spawn buttons are
 * hidden, and CloseDialog restores them before setting up the magic buttons.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class DialogUniversal : MonoBehaviour {
	
	public bool autoStart = true;
	public float updateInterval = 0.5f;
	public bool sendMessageStart;
	public GameObject messageTarget;
	
	/// <summary>
	/// Index into tAsset of the conversation in use; starting at -1 makes the first StartNextDialog
	/// play tAsset[0].
	/// </summary>
	public int nowAsset = -1;
	public TextAsset[] tAsset;
	public UIPanel uiPanel;
	public GameObject clostBt;
	
	private int nowD = 1;
	private double lastInterval;
	
	public Transform leftSide;
	public Transform rightSide;
	
	public GameObject[] switchObjWithStory;
	public GameObject subTitleObj;
	
	public static DialogUniversal Instance;
	
	/// <summary>
	/// Rows of the current asset keyed from 1, so infos.Count equals the highest key.
	/// </summary>
	private Dictionary<int, DialogInfo> infos;
	private bool isTyping = false;
	
	private UISprite titleSprite;
	private UILabel nameLable;
	private UILabel contentLable;
	private UIButton closeButton;
	
	/// <summary>
	/// Decides whether clostBt is shown each time a conversation starts.
	/// </summary>
	public bool canSkip;
	private int currentWord = 0;
	
	private bool cshowingDialog = true;
	public bool IsShowing {
		get {
			return cshowingDialog;
		}	
	}
	
	/// <summary>
	/// True while either dialog is showing; both Instance fields must already be assigned.
	/// </summary>
	public static bool ShowingDialog(){
		return DialogUIManager.Instance.IsShowing || Instance.IsShowing;	
	}
	
	/// <summary>
	/// With default SendMessage options, Unity logs an error if nothing on messageTarget has
	/// OnSpawnWaveFinished.
	/// </summary>
	public void OnSpawnWaveFinished(int index){
		if(messageTarget!=null){
			messageTarget.SendMessage("OnSpawnWaveFinished",index);
		}	
	}
	
	/// <summary>
	/// If neither this component nor DialogUIManager starts by itself, a full CloseDialog restores
	/// the hidden UI and magic buttons. Otherwise only the panel is hidden. This reads
	/// DialogUIManager.Instance, so that Awake must have run first.
	/// </summary>
	void Awake(){
		Instance = this;
		if(autoStart){
			StartNextDialog();
			
		}else{
			if(DialogUIManager.Instance.autoStart==false){
				CloseDialog();
			}else{
				cshowingDialog = false;
				uiPanel.gameObject.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Advances nowAsset before reading tAsset, so calling once more than tAsset has entries
	/// throws. A null slot only hides the panel. The circle menu, when present, is cleared and
	/// disabled first.
	/// </summary>
	public void StartNextDialog(){
		if(GameCircleMenu.instance){
			GameCircleMenu.instance.ClearAllButtons();
			GameCircleMenu.instance.menu.enabled = false;
		}
		
		cshowingDialog = true;
		uiPanel.gameObject.SetActive(true);
		nowAsset+=1;
		Transform titleTransform = uiPanel.transform.Find("headtitle");
		titleSprite = titleTransform.GetComponent<UISprite>();
		
		Transform nameTransform =uiPanel.transform.Find("name");
		nameLable=nameTransform.GetComponent<UILabel>();
		
		Transform contentTransform =uiPanel.transform.Find("content");
		contentLable=contentTransform.GetComponent<UILabel>();
		
		clostBt.SetActive(canSkip);
		
		//clean contentLable text
		contentLable.text=string.Empty;
		
		if(tAsset[nowAsset]!=null){
			//Check Dialog content data
				infos = new Dictionary<int, DialogInfo>();
				// infos is rebuilt on every start, so each row's sended flag starts over for each
				// conversation.
				OOFormArray OOF = OOFormArray.ReadFromTextAsset(tAsset[nowAsset]);
				for(int i=1;i<OOF.RowCount;i++){
					OOF.SetCurrentRow(i);
					// Column 0 is the portrait, 1 the speaker, 2 the text, and a Side of 0 means
					// left. The Message column gives the method name used by SendDialogMessage.
					DialogInfo di = new DialogInfo(){	id 		= i, 
														portrait	= OOF.GetString(0),
														text	= OOF.GetString(2), 
														isLeft 	= (OOF.GetInt("Side")==0)?true:false,
														speaker 	= OOF.GetString(1),
														message = OOF.GetString("Message")
													};
					infos[i]=di;
				}
			nowD = 1;
			StartCoroutine("StartD");
		}else{
			CloseDialogPanel();
		}
	}
	
	/// <summary>
	/// Same as StartNextDialog but with an explicit index; a later StartNextDialog continues from
	/// assetID + 1.
	/// </summary>
	public void StartDialogByID(int assetID)
	{
		if(GameCircleMenu.instance){
			GameCircleMenu.instance.ClearAllButtons();
			GameCircleMenu.instance.menu.enabled = false;
		}
		
		nowAsset = assetID;
		cshowingDialog = true;
		uiPanel.gameObject.SetActive(true);
		Transform titleTransform = uiPanel.transform.Find("headtitle");
		titleSprite = titleTransform.GetComponent<UISprite>();
		
		Transform nameTransform =uiPanel.transform.Find("name");
		nameLable=nameTransform.GetComponent<UILabel>();
		
		Transform contentTransform =uiPanel.transform.Find("content");
		contentLable=contentTransform.GetComponent<UILabel>();
		
		clostBt.SetActive(canSkip);
		
		//clean contentLable text
		contentLable.text=string.Empty;
		
		if(tAsset[nowAsset]!=null){
			//Check Dialog content data
				infos = new Dictionary<int, DialogInfo>();
				OOFormArray OOF = OOFormArray.ReadFromTextAsset(tAsset[nowAsset]);
				for(int i=1;i<OOF.RowCount;i++){
					OOF.SetCurrentRow(i);
					DialogInfo di = new DialogInfo(){	id 		= i, 
														portrait	= OOF.GetString(0),
														text	= OOF.GetString(2), 
														isLeft 	= (OOF.GetInt("Side")==0)?true:false,
														speaker 	= OOF.GetString(1),
														message = OOF.GetString("Message")
													};
					infos[i]=di;
				}
			nowD = 1;
			StartCoroutine("StartD");
		}else{
			CloseDialogPanel();
		}
	}
	
	/// <summary>
	/// Waits one second of game time, then shows row 1 unless the dialog was closed meanwhile.
	/// </summary>
	IEnumerator StartD(){
		yield return new WaitForSeconds(1.0f);
		if(cshowingDialog){
			PlayDialogByID(1);	
		}else{
			CloseDialog();	
		}
		
	}
	
	
	/// <summary>
	/// Leaves cshowingDialog unchanged, so LateUpdate types only after a start method has set it
	/// true.
	/// </summary>
	public void PlayDialogByID(int i){
		HideUIExceptStory();
		
		isTyping = true;
		uiPanel.gameObject.SetActive(true);
		
		nowD = i;
		currentWord = 0;
		if(!infos.ContainsKey(i)){
			isTyping = false;
			return;
		}
		if(infos[i]==null){
			return;	
		}
		
		if(infos[i].text==string.Empty){
			Debug.Log("no record");
			return;	
		}
		
		if(infos[i].isLeft){
			titleSprite.transform.localPosition=leftSide.localPosition;
			nameLable.transform.localPosition=leftSide.localPosition+ new Vector3(100,50,0);
		}else{
			titleSprite.transform.localPosition=rightSide.localPosition;
			nameLable.transform.localPosition=rightSide.localPosition+ new Vector3(-150,50,0);
		}
			
		titleSprite.spriteName=infos[i].portrait;
		nameLable.text=infos[i].speaker;
		lastInterval = Time.realtimeSinceStartup;
		titleSprite.MakePixelPerfect();
		
		// Sent only after the early returns, so a missing key or empty text sends nothing here.
		if(sendMessageStart)
		{
			SendDialogMessage();	
		}
	}
	
	public void PlayNextDialog(){
		
		// Otherwise the message of the row being left is sent on the press, before nowD moves on.
		if(!sendMessageStart)
		{
			SendDialogMessage();
		}
		
		// Same paging as DialogUIManager: complete the line, or open the next row once it is
		// complete. On the last row, a press on the full line closes.
		if(nowD<infos.Count){
			if(isTyping){
				if(ParseColor(infos[nowD].text).Equals(contentLable.text)){
					contentLable.text=string.Empty;
					isTyping = false;
					nowD++;
					PlayDialogByID(nowD);
				}else{
					isTyping = false;
					contentLable.text=ParseColor(infos[nowD].text);
				}
				
			}else{
				titleSprite.spriteName=string.Empty;
				contentLable.text=string.Empty;
				nowD++;
				PlayDialogByID(nowD);
			}
		}else{
			//can't automatic close
			if(!ParseColor(infos[nowD].text).Equals(contentLable.text)){
				contentLable.text=ParseColor(infos[nowD].text);
				isTyping=false;
			}else{
				CloseDialog();
			}
		}
	}
	
	/// <summary>
	/// Sends a row's Message value as a method name, with no receiver required. The sended flag on
	/// the row object stops it from firing twice. An empty Message or a nowD of 0 or less sends
	/// nothing.
	/// </summary>
	void SendDialogMessage(){
		if(nowD>0)
		{
			if(infos[nowD].message!=string.Empty)
			{
				if(messageTarget!=null)
				{
					if(!infos[nowD].sended)
					{
						Debug.Log(infos[nowD].message);
						infos[nowD].sended = true;
						messageTarget.SendMessage(infos[nowD].message,SendMessageOptions.DontRequireReceiver);	
					}
				}
			}
		}
	}
	
	public void CloseDialogBT(){
		CloseDialog();
	}
	
	
	public void PlayNextDialogBT(){
		PlayNextDialog();
	}
	
	/// <summary>
	/// Restores the hidden UI and spawn buttons and hides the panel; a frame later ActiveEAGSkill
	/// sets up the magic buttons.
	/// </summary>
	public void CloseDialog(){
		cshowingDialog = false;
		isTyping = false;
		ShowAllHideStory();
		
		StartCoroutine(ActiveEAGSkill());
		
		uiPanel.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Hides the panel without restoring hidden UI or touching the magic buttons.
	/// </summary>
	public void CloseDialogPanel(){
		cshowingDialog = false;
		isTyping = false;
		uiPanel.gameObject.SetActive(false);	
	}
	
	/// <summary>
	/// Appends one character per updateInterval of real time, turning R and W into color tags as
	/// ParseColor does.
	/// </summary>
	void LateUpdate () {
		
		if(!cshowingDialog){
			return;	
		}
		
		if(isTyping){
			if(Time.realtimeSinceStartup > (lastInterval+updateInterval)){
				if((currentWord)<infos[nowD].text.Length){
					if(infos[nowD].text.Substring(currentWord,1).Equals("R")){
						contentLable.text+="[ff0000]";	
					}
					else if(infos[nowD].text.Substring(currentWord,1).Equals("W")){
						contentLable.text+="[330000]";	
					}else{
						contentLable.text+=infos[nowD].text.Substring(currentWord,1);
					}
					currentWord++;
				}
				lastInterval = Time.realtimeSinceStartup;
			}		
		}
		
		// With keys from 1 to infos.Count, a nowD beyond that has no entry and the dialog closes.
		if(nowD>infos.Count){
			if(infos.ContainsKey(nowD) && !ParseColor(infos[nowD].text).Equals(contentLable.text)){
				contentLable.text=ParseColor(infos[nowD].text);
				isTyping=false;
			}
			else
			{
					CloseDialog();
			}
		}
	}
	
	/// <summary>
	/// Yielding 1 waits one frame. Outside EAG mode every magic button is enabled, with no level or
	/// guide check. In EAG mode it stops if GameMainUI2.Instance is null, otherwise it applies the
	/// rank rules: SMagic1 needs RankLevel 2 and EAGNumber[2] of 3, SMagic2 RankLevel 1 or more and
	/// EAGNumber[1] of 3.
	/// </summary>
	IEnumerator ActiveEAGSkill(){
		yield return 1;
		if(switchObjWithStory.Length>0)
		{
			switchObjWithStory[0].SetActive(true);
			if(GameControl.ࡡ != _GameMode.EAG)
			{
				ActiveAllSkillBar();
				yield return 1;
			}else{
				if(GameMainUI2.Instance==null){yield break;}
			
				GameObject sMagic1 = switchObjWithStory[0].transform.Find("MagicPanel/BMagic1").gameObject;
				GameObject sMagic2 = switchObjWithStory[0].transform.Find("MagicPanel/BMagic2").gameObject;
				GameObject sMagic3 = switchObjWithStory[0].transform.Find("MagicPanel/SMagic1").gameObject;
				GameObject sMagic4 = switchObjWithStory[0].transform.Find("MagicPanel/SMagic2").gameObject;
				GameObject sMagic5 = switchObjWithStory[0].transform.Find("MagicPanel/SMagic3").gameObject;
				
				sMagic1.SetActive(false);
				sMagic2.SetActive(false);
				sMagic3.SetActive(((PlayerData.instance.RankLevel==2)&&(PlayerData.instance.EAGNumber[2]==3)));
				sMagic4.SetActive(((PlayerData.instance.RankLevel>=1)&&(PlayerData.instance.EAGNumber[1]==3)));
				sMagic5.SetActive(false);
				
				//shift three special skill
				sMagic3.transform.localPosition = new Vector3(-430,45,0);
				sMagic4.transform.localPosition = new Vector3(-330,45,0);
				sMagic5.transform.localPosition = new Vector3(-230,45,0);
			}
			
		}
		
	}
	
	void ActiveAllSkillBar(){
		if(switchObjWithStory[0]!=null)
		{
			switchObjWithStory[0].transform.Find("MagicPanel/BMagic1").gameObject.SetActive(true);
			switchObjWithStory[0].transform.Find("MagicPanel/BMagic2").gameObject.SetActive(true);
			switchObjWithStory[0].transform.Find("MagicPanel/SMagic1").gameObject.SetActive(true);
			switchObjWithStory[0].transform.Find("MagicPanel/SMagic2").gameObject.SetActive(true);
			switchObjWithStory[0].transform.Find("MagicPanel/SMagic3").gameObject.SetActive(true);
		}
	}
	
	/// <summary>
	/// Each switchObjWithStory element must be non-null; spawn buttons are hidden too, skipping
	/// nulls.
	/// </summary>
	public void HideUIExceptStory(){
		foreach(GameObject obj in switchObjWithStory){
			obj.SetActive(false);	
		}
		
		if(SpawnManager.instance!=null)
		{
			foreach(GameObject obj in SpawnManager.instance.AllSpawnButton){
				if(obj!=null){
					obj.SetActive(false);	
				}
			}
		}
	}
	
	public void ShowAllHideStory(){
		foreach(GameObject obj in switchObjWithStory){
			if(obj!=null){
				obj.SetActive(true);	
			}
		}
		ShowAllSpawnBt();
	}
	
	public void ShowAllSpawnBt(){
		if(SpawnManager.instance!=null)
		{
			foreach(GameObject obj in SpawnManager.instance.AllSpawnButton){
				if(obj!=null){
					obj.SetActive(true);	
				}
			}
		}
	}
	
	/// <summary>
	/// Runs only in Classic mode with a subtitle prefab and a FadeAnim; level 3 gets sprite
	/// SubTitle3.
	/// </summary>
	public void CreateSubTite(){
		if(GameControl.ࡡ == _GameMode.Classic){
			if(subTitleObj!=null){
				if(FadeAnim.Instance!=null){
					GameObject sta = (GameObject)Instantiate(subTitleObj);
					sta.transform.parent = GameMainUI2.Instance.subTitleParent.transform;
					sta.GetComponent<UISprite>().spriteName="SubTitle"+BigMapUI.PressLevelId;
					sta.GetComponent<UISprite>().MakePixelPerfect();
				}
			}
		}
	}
	
	
	/// <summary>
	/// Holds the result of the latest ParseColor call.
	/// </summary>
	string ws;
	/// <summary>
	/// Full typed form of a line, such as [ff0000]hi for Rhi; the label is compared with it to tell
	/// whether typing is done.
	/// </summary>
	string ParseColor(string str){
		if(str==string.Empty){
			return string.Empty;	
		}
		ws=string.Empty;
		for(int i=0;i<str.Length;i++){
			if(str.Substring(i,1).Equals("R")){
				ws+="[ff0000]";	
			}
			else if(str.Substring(i,1).Equals("W")){
				ws+="[330000]";	
			}else{
				ws+=str.Substring(i,1);
			}
		}
		
		return ws;
	}
}
