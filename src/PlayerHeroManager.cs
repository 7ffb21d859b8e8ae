/*
 * Manages the player's single hero. On Start it takes the hero index from player data, or -1 (no
 * hero) when the game mode is EAG or NoHeroLevel is set, shows the avatar slots, and after one
 * frame spawns the hero from the pool at spawnPoint. Update watches that hero: on death it moves
 * spawnPoint to where the hero fell, schedules SpawnHero after rebornTime with Invoke, and drives
 * the HP slider, selection markers and shrinking black mask. AddHero lets the UI choose a hero
 * later and then applies saved skill levels through a coroutine. Instance and newHeroID are
 * static, so other scripts share them.
 */
using UnityEngine;
using System.Collections;
public class PlayerHeroManager : MonoBehaviour
{
	
	/// <summary>
	/// Set in Awake, so it points to the most recently awakened manager.
	/// </summary>
	public static PlayerHeroManager Instance;
	
	public int heroID=0;
	public GameObject[] HeroList;
	
	public int avtSlotID;
	private GameObject[] avtSlot;
		
	public string[] heroAvt;
	
	private UISlider HPSlider;
	
	public Transform spawnPoint;
	
	public int maxHeroNo = 3;	
	
	//use for spawn skill mechine: attackMeleeFastLvlUp5
	public static int newHeroID=0;//get last spawn hero id after init 
	/// <summary>
	/// Indexed by newHeroID in SetSkillLevel to read saved skill levels, so its order has to match
	/// HeroList and heroAvt.
	/// </summary>
	private string[] heroName = new string[]{"Liubang","Fankuai","Chenping","Zhangliang"};
			
	private UISprite SpawnBlackMask;
	
	private GameObject heroSelectObj;
	private GameObject heroselectedObjById;
	
	private UnitHero heroUnit;
	
	public float rebornTime=10f;
	/// <summary>
	/// Counts down from rebornTime after a death; while it is above zero, Update shrinks the black
	/// mask.
	/// </summary>
	private float time;
	
	/// <summary>
	/// Counts the hero's deaths; in Boss mode the running total is passed to ShowBossKill on each
	/// death.
	/// </summary>
	private int heroSoulCountAdd = 0;
	
	public bool NoHeroLevel=false;
	
	/// <summary>
	/// Set on death so Update schedules only one respawn per death; SpawnHero clears it.
	/// </summary>
	private bool IsRebornProccess=false;

	// Use this for initialization
	void Awake ()
	{
		Instance = this;
		heroSoulCountAdd = 0;
	}
	
	// Use this for initialization
	IEnumerator Start ()
	{
		//init hero type
		newHeroID = PlayerData.instance.selectedHero;
		
		avtSlot = GameMainUI2.Instance.heroAvt;
		if(GameControl.ࡡ==_GameMode.EAG)
			newHeroID=-1;
		
		if(NoHeroLevel)
			newHeroID = -1;
			
		//spawn hero avatar
		else
		{
			// Shows slots 0 to maxHeroNo-1, so avtSlot needs at least maxHeroNo entries.
			int i=0;
			while(i<maxHeroNo)
			{
				avtSlot[i].SetActive(true);
				i++;
			}
			
		}
		
		yield return new WaitForEndOfFrame();
		SpawnHero();
		
	}
	
	public void SpawnHero()
	{
		if(newHeroID>=0)
		{
			// The slot must have children at Hero/Avt, Slider, Hero/Black and Hero/Select, or
			// these lookups fail.
			avtSlot[avtSlotID].SetActive(true);
			avtSlot[avtSlotID].transform.Find("Hero/Avt").GetComponent<UISprite>().spriteName = heroAvt[newHeroID];
			HPSlider = avtSlot[avtSlotID].transform.Find("Slider").GetComponent<UISlider>();
			SpawnBlackMask = avtSlot[avtSlotID].transform.Find("Hero/Black").GetComponent<UISprite>();
			heroSelectObj = avtSlot[avtSlotID].transform.Find("Hero/Select").gameObject;
			
			SetHeroAvt(false);
		}else
		{
			return;
		}
		
		// Only the first spawn reads the UnitHero component; later spawns keep the stored
		// heroUnit.
		if(heroUnit==null)
		{
			GameObject CloneObj = ObjectPoolManager.Spawn(
				HeroList[newHeroID], 
				spawnPoint.position,
				spawnPoint.rotation);
			
			heroUnit=CloneObj.GetComponent<UnitHero>();
		}else
		{
			ObjectPoolManager.Spawn(
				HeroList[newHeroID],
				spawnPoint.position,
				spawnPoint.rotation);
		}
		
		heroUnit.PS.lastHoldPos = spawnPoint.position;
		
		heroselectedObjById = heroUnit.transform.Find("Select").gameObject;
		
		IsRebornProccess=false;
	}
	
	
	// Update is called once per frame
	void Update ()
	{
		
		if(heroUnit)
		{
			//spawn new hero
			if(heroUnit.IsDead() && !IsRebornProccess)
			{
				// The death position becomes the spawn point, so the hero comes back where it
				// fell.
				spawnPoint.position = heroUnit.cachedTransform.position;
				IsRebornProccess=true;
				
				time=rebornTime;
				
				Invoke("SpawnHero",rebornTime);
				
				heroSoulCountAdd++;
				
				if(GameControl.ࡡ==_GameMode.Boss)
				{
					GameMainUI2.Instance.ShowBossKill(heroSoulCountAdd);
				}
			}
			
			// HP ratio, e.g. 30 of 120 gives 0.25.
			HPSlider.sliderValue = heroUnit.HPAttribute.current/heroUnit.HPAttribute.full;
			
			
			//select mask
			heroSelectObj.SetActive(heroUnit.selected);
			heroselectedObjById.SetActive(heroUnit.selected);
			
			
			//spawn mask
			if(time>0)
			{
				// With rebornTime 10 and time 7.5 this gives 1-(2.5/10) = 0.75; values at or below
				// 0.01 snap to 0.
				SpawnBlackMask.fillAmount = 1-(rebornTime-time)/rebornTime; 
				if(SpawnBlackMask.fillAmount<=0.01f)
				{
					SpawnBlackMask.fillAmount=0;
				}
				time-=Time.deltaTime;
			}
		}
	}
	
	public void SelectHeroByClickBt()
	{
		if(heroUnit!=null && !heroUnit.IsDead())
		{
			heroUnit.PS.SelectHeroByClickBt();
		}
		
		// With no hero chosen yet, the button opens the hero selector instead.
		if(newHeroID<0)
			GameMainUI2.Instance.ShowHeroSelector(true);
	}
	
	public void CenterHero()
	{
		// Moves the object tagged CamCenter onto the hero, only while the hero is alive and
		// selected.
		if(heroUnit!=null && !heroUnit.IsDead() && heroUnit.selected)
		{
			GameObject CamObj = GameObject.FindGameObjectWithTag("CamCenter");
			if(CamObj!=null)
			{
				CamObj.transform.position = heroUnit.transform.position;	
			}
		}
	}
	
	public void UnSelectHero()
	{
		if(heroUnit!=null && !heroUnit.IsDead()){
			heroUnit.selected = false;}
	}
	
	/// <summary>
	/// Gray when isBlack is true, white otherwise; SpawnHero always passes false.
	/// </summary>
	void SetHeroAvt(bool isBlack)
	{
		
		if(isBlack)
		{
			avtSlot[avtSlotID].transform.Find("Hero/Avt").GetComponent<UISprite>().color = Color.gray;
		}		
		else{
			avtSlot[avtSlotID].transform.Find("Hero/Avt").GetComponent<UISprite>().color = Color.white;	
		}
			
	}
	
		
	/// <summary>
	/// select indexes HeroList, heroAvt and heroName.
	/// </summary>
	public void AddHero(int select)
	{
		heroID = select;
		
		//set init hero type
		newHeroID = heroID;
		
		// SpawnHero runs before the SetSkillLevel coroutine starts, so heroUnit is set when that
		// coroutine reads it.
		SpawnHero();
		
		//use for spawn skill mechine
		StartCoroutine("SetSkillLevel");
	}
	
	public void UnSelectAllHero()
	{
		if(heroUnit!=null)
		{
			heroUnit.selected = false;
		}
		
		// Also clears selection on every AutoHeroSpawner on this object.
		AutoHeroSpawner[] autoHS = GetComponents<AutoHeroSpawner>();
		
		if(autoHS!=null && autoHS.Length>0)
		{
			for(int i=0;i<autoHS.Length;i++)
			{
				autoHS[i].UnSelectHero();
			}
		}
		
	}
	
	//use for spawn skill mechine
	IEnumerator SetSkillLevel()
	{		
		// Waits two frames before reading the hero's skill component.
		yield return null;
		yield return null;
		
		if(newHeroID >= 0)
		{
			// An unlocked_heros value of 0 sets all five skills to level 1, and 1 uses the levels
			// saved under the hero's name; any other value leaves skills as they are.
			if(PlayerData.instance.unlocked_heros[newHeroID]==0)
			{
				heroUnit.GetComponent<UnitHeroSkill>().SetSkillLevel(new int[]{1,1,1,1,1});
			}
			if(PlayerData.instance.unlocked_heros[newHeroID]==1)
			{
				heroUnit.GetComponent<UnitHeroSkill>().SetSkillLevel(PlayerData.instance.plHero[heroName[newHeroID]]);
			}
		}
	}
}
