/*
 * Shows new enemies during a level. AddUnits reads the level's entry in levelNewUnits into lists
 * of BaiKeItems per wave; when a wave starts, its items take the next free buttons and are
 * unlocked. Pressing a button opens the detail panel, hides that button and stops time until
 * CloseInfo puts the saved time scale back. On some levels the last wave also switches to boss
 * music.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DiscoveryUI : MonoBehaviour {
	
	public GameObject infoPanel;
	public UISprite bigAvt;
	public UILabel detailLabel;
	public UILabel info1;
	public UILabel info2;
	
	public static DiscoveryUI instance;
	
	public UIGrid grid;
	public UIButton[] buttons;
	
	/// <summary>
	/// The next button to fill; it only grows, so a level can show no more new enemies than there
	/// are buttons.
	/// </summary>
	private int nextSlot;
	
	public string[] levelNewUnits;
	Dictionary<UIButton,BaiKeItem> bDict=new Dictionary<UIButton,BaiKeItem>();
	
	Dictionary<int,List<BaiKeItem>>
	levelEnemys=new Dictionary<int,List<BaiKeItem>>();
	
	private float timeScale=1;
	
	/// <summary>
	/// Does nothing while fading, paused, ended or during a movie; the pause check also keeps
	/// timeScale from saving 0 and leaving the game stopped after closing.
	/// </summary>
	void ShowInfo(GameObject sender){
		if(FadeAnim.isFading){return;}
		if(Time.timeScale==0){return;}
		if(GameControl.gameState==_GameState.Ended){return;}
		if(DynamicMovieCameraManager.instance.PlayingMovie){return;}
		
		timeScale=Time.timeScale;
		
		GameCircleMenu.instance.ClearAllButtons();
		GameCircleMenu.instance.menu.enabled=false;
		infoPanel.SetActive(true);
		
		infoPanel.transform.Find("Panel").GetComponent<iTweenEvent>().Play();
		SoundManager.PlaySFX(SoundManager.Load("winShow"));
		
		UIButton u=sender.GetComponent<UIButton>();
		
		if(bDict.ContainsKey(u)){
			BaiKeItem e=bDict[u];
			bigAvt.spriteName=e.image;
			bigAvt.MakePixelPerfect();
			detailLabel.text=e.introduction;
			info1.text=e.note;
			info2.text=e.des;
		}
		
		u.gameObject.SetActive(false);
		grid.Reposition();
		
		Time.timeScale=0;
	}
	
	/// <summary>
	/// Hides the first button still shown, in array order.
	/// </summary>
	void CloseByTime(){
		foreach(UIButton u in buttons){
			if(u.gameObject.activeInHierarchy){
				u.gameObject.SetActive(false);
				grid.Reposition();
				break;
			}
		}
	}
	
	void CloseInfo(){
		Time.timeScale=timeScale;
		infoPanel.SetActive(false);
		SoundManager.PlaySFX(SoundManager.Load("clickItem"));
	}
	
	public void ForceHideInfo(){
		if(infoPanel.activeInHierarchy){
			CloseInfo();	
		}
	}
	
	void Awake(){
		instance=this;	
	}
	
	IEnumerator Start(){
		yield return null;
		if(GameControl.gameState!=_GameState.Ended){
			AddUnits();
		}
	}
	
	/// <summary>
	/// An entry such as "2-a+b,5-c" gives wave key 2 the items a and b, and key 5 the item c;
	/// PressLevelId is 1-based. Empty and unknown names are dropped, and a repeated key makes Add
	/// throw.
	/// </summary>
	public void AddUnits(){
		
		if(BigMapUI.PressLevelId-1<0){
			return;	
		}
		
		string a=levelNewUnits[BigMapUI.PressLevelId-1];
		
		string[] sp=a.Split(',');
		foreach(string btA in sp){
			string[] spA=btA.Split('-');
			
			string[] item=spA[1].Split('+');
			List<BaiKeItem>
			baikeItem=new List<BaiKeItem>();
			
			foreach(string h in item){
				if(h!=string.Empty){
					BaiKeItem s=BaikeLockManager.Instance.ReturnEnemyid(h);
					if(s!=null){
						baikeItem.Add(s);
					}
				}
			}
			
			levelEnemys.Add(int.Parse(spA[0]),baikeItem);
			
		}
		
	}
	
	void OnEnable(){
		SpawnManager.onWaveStartSpawnE+=OnSpawnWave;
		SpawnManager.onWaveStartSpawnE+=OnSpawnWaveMusicChange;
	}
	
	void OnDisable(){
		SpawnManager.onWaveStartSpawnE-=OnSpawnWave;
		SpawnManager.onWaveStartSpawnE-=OnSpawnWaveMusicChange;
	}
	
	/// <summary>
	/// selectMode 1 reacts only on Hard, and any other mode only on Easy. Items are keyed one below
	/// the number passed in, so number 3 reads key 2.
	/// </summary>
	void OnSpawnWave(int i){
		if(LevelDetailUI.selectMode==1){
			if(GameControl.difficulty!=_Difficulty.Hard){
				return;
			}
		}else{
			if(GameControl.difficulty!=_Difficulty.Easy){
				return;
			}
		}
		
		if(GameControl.gameState==_GameState.Started){
			int a=i-1;
			if(levelEnemys.ContainsKey(a)){
				foreach(BaiKeItem ee in levelEnemys[a]){
					buttons[nextSlot].gameObject.SetActive(true);
					buttons[nextSlot].transform.Find("avt").GetComponent<UISprite>().spriteName=ee.picName;
					if(!bDict.ContainsKey(buttons[nextSlot])){
						bDict.Add(buttons[nextSlot],ee);
					}else{
						bDict[buttons[nextSlot]]=ee;	
					}
					BaikeLockManager.Instance.UnlockBaike(ee.id);
					SoundManager.PlaySFX(SoundManager.Load("clickItem"));
					grid.Reposition();
					nextSlot++;
				}
			}
		}
	}
	
	void ClickSmallBt(GameObject sender){
		
	}
	
	/// <summary>
	/// On levels 3, 7, 10, 12, 14 and 15, boss music starts when the wave number equals the count
	/// of waves.
	/// </summary>
	void OnSpawnWaveMusicChange(int w){
		
		if(GameControl.gameState==_GameState.Started){
			switch(BigMapUI.PressLevelId){
			case 3:
				if(w==SpawnManager.instance.waves.Length){
					SoundManager.PlayConnection("BigBoss");	
				}
				break;
			case 7:
				if(w==SpawnManager.instance.waves.Length){
					SoundManager.PlayConnection("BigBoss");	
				}
				break;
			case 10:
				if(w==SpawnManager.instance.waves.Length){
					SoundManager.PlayConnection("BigBoss");	
				}
				break;
			case 12:
				if(w==SpawnManager.instance.waves.Length){
					SoundManager.PlayConnection("BigBoss");	
				}
				break;
				
			case 14:
				if(w==SpawnManager.instance.waves.Length){
					SoundManager.PlayConnection("BigBoss");	
				}
				break;
				
			case 15:
				if(w==SpawnManager.instance.waves.Length){
					SoundManager.PlayConnection("BigBoss");	
				}
				break;
			}
			
		}
		
	}
	
}
