/*
 * Runs one hero slot. Start waits a frame, runs Init, waits again, then binds the slot's avatar UI
 * and spawns the hero from the pool at spawnPoint. Update mirrors health, selection and a reborn
 * countdown into that UI. When the hero dies, Update schedules SpawnHero through Invoke at the
 * death position. AddHero fills an empty slot, and OrgHeroID below zero means the slot holds no
 * hero.
 */
using UnityEngine;
using System.Collections;

public class AutoHeroSpawner : MonoBehaviour
{
    int OrgHeroID;
    public int heroID;
    public GameObject[]  HeroList;
    public int avtSlotID;
	public int[] skillLevel;
	
    GameObject[] Avts;
    
    public string[] heroAvt;
    UISlider LifeBar;
    
    public Transform spawnPoint;
    UISprite Reborn;
    GameObject SelecterHero;
    GameObject SelecterGhost;
    
    UnitHero myHero;
    int killnum;
	
	string heroSlotName="Hero";
	string[] m_heroName=new string[]{"Liubang","Fankuai","Chenping","Zhangliang"};
	
	bool blockHero=false;
	bool RemoveHeroAfterKill =false;
	float rebornTimeLeft;
	public float rebornTime = 10.0f;
    void Init()//load playerData here
    {
        killnum=0;
        OrgHeroID =heroID;
        // A slot whose heroID matches PlayerData.instance.selectedHero is blocked, and Start stops
        // before binding UI or spawning.
        if(heroID != -1 &&heroID == PlayerData.instance.selectedHero)
        {
            blockHero = true;   //blocking switch by slot 
        }
		// With avtSlotID 0 this gives "Hero1", the prefix for child paths under the avatar; Init
		// must run only once, since += would append again.
		heroSlotName+=(avtSlotID+1);
    }
	IEnumerator Start()
	{
        yield return null;
        Init();     
        if(blockHero)
			yield break;
        yield return null;
        Avts = GameMainUI2.Instance.heroAvt;
        
        // When GameControl.ࡡ equals _GameMode.EAG the slot starts empty, so SpawnHero returns at
        // once until AddHero sets an id.
        if(GameControl.ࡡ == _GameMode.EAG)
		{
			OrgHeroID = -1;
		}
        SpawnHero();
    }
    public void SpawnHero()
    {
        if(OrgHeroID >= 0)
        {
            Avts[avtSlotID].SetActive(true);
            Avts[avtSlotID].transform.Find(heroSlotName+"/Avt").GetComponent<UISprite>().spriteName = heroAvt[OrgHeroID];
            LifeBar = Avts[avtSlotID].transform.Find("Slider").GetComponent<UISlider>();
            Reborn = Avts[avtSlotID].transform.Find(heroSlotName+"/Black").GetComponent<UISprite>();
            SelecterHero = Avts[avtSlotID].transform.Find(heroSlotName+"/Select").gameObject;
            SetHeroAvt(false);
        }
        else
            return;
        // Only the first spawn stores the UnitHero and starts SetSkillLevel; later respawns spawn
        // the prefab but keep the existing myHero reference.
        if(myHero == null)
        {
            GameObject go = ObjectPoolManager.Spawn(HeroList[OrgHeroID],spawnPoint.position, spawnPoint.rotation);
            
            myHero = go.GetComponent<UnitHero>();
            StartCoroutine("SetSkillLevel");
        }
        else
        {
            ObjectPoolManager.Spawn(HeroList[OrgHeroID],spawnPoint.position, spawnPoint.rotation);
        }
        myHero.PS.lastHoldPos = spawnPoint.position;

        SelecterGhost = myHero.transform.Find("Select").gameObject;

        RemoveHeroAfterKill=false;
    }
    
    void Update()
    {
        if(myHero != null)
        {
            // RemoveHeroAfterKill makes each death handled once, and SpawnHero clears it; moving
            // spawnPoint makes the hero reborn where it died.
            if(myHero.IsDead() &&!RemoveHeroAfterKill)
            {
				spawnPoint.position=myHero.cachedTransform.position;
                RemoveHeroAfterKill = true;
                
                rebornTimeLeft = rebornTime;
                Invoke("SpawnHero", rebornTime);
				killnum++;
				if(GameControl.ࡡ == _GameMode.Boss)
				{
				    GameMainUI2.Instance.ShowBossKill(killnum);
				}
            }
            // For example, current 30 of full 120 sets the bar to 0.25.
            LifeBar.sliderValue = myHero.HPAttribute.current / myHero.HPAttribute.full;
            SelecterGhost.SetActive(myHero.selected);
            SelecterHero.SetActive(myHero.selected);
            if(rebornTimeLeft > 0)
            {
                // This equals rebornTimeLeft / rebornTime: with rebornTime 10 and 7.5 seconds left
                // the shade is 0.75, shrinking toward zero.
                Reborn.fillAmount = 1.0f -((rebornTime - rebornTimeLeft) / rebornTime);
                if(Reborn.fillAmount <= 0.01f)
                    Reborn.fillAmount = 0; 
                rebornTimeLeft -= Time.deltaTime;

            }
        }
        
    }
	public void SelectHeroByClickBt()
	{
		if(myHero != null && !myHero.IsDead())//only select if hero alive
		{
            myHero.PS.SelectHeroByClickBt();
        }
		if(OrgHeroID < 0)
		{
			GameMainUI2.Instance.ShowHeroSelector(true);
		}
	}
	public void CenterHero()
	{
		if(myHero != null && !myHero.IsDead() && myHero.selected)
		{
			GameObject centerObj = GameObject.FindGameObjectWithTag("CamCenter");
			if(centerObj != null)
			{
				centerObj.transform.position = myHero.transform.position;
			}
		}
	}
	public void UnSelectHero()
	{
		if(myHero != null && !myHero.IsDead() )
		{
            myHero.selected = false;
        } 
	}
	void SetHeroAvt(bool isGhost)
	{
        
		if(isGhost== true)
		{
            Avts[avtSlotID].transform.Find(heroSlotName+"/Avt").GetComponent<UISprite>().color = Color.gray;
        }
		else
		{
            Avts[avtSlotID].transform.Find(heroSlotName+"/Avt").GetComponent<UISprite>().color = Color.white;
        }
	}
	/// <summary>
	/// Needs Avts, so it works only after Start has bound them.
	/// </summary>
	public void AddHero(int id)
	{
		heroID = id;
		OrgHeroID = heroID;
		SpawnHero();
	}
	IEnumerator SetSkillLevel()
	{
        yield return null;
        yield return null;
		// Runs two frames after the first spawn. A value of 0 applies the inspector skillLevel if
		// it is non-empty, and 1 applies the saved levels looked up by hero name; m_heroName holds
		// four names, covering ids 0 to 3.
		if(OrgHeroID >= 0)
		{
			if(PlayerData.instance.unlocked_heros[OrgHeroID] == 0)
			{
				if(skillLevel != null && skillLevel.Length > 0 )
					myHero.GetComponent<UnitHeroSkill>().SetSkillLevel(skillLevel);
			}
			if(PlayerData.instance.unlocked_heros[OrgHeroID] == 1)
			{
				myHero.GetComponent<UnitHeroSkill>().SetSkillLevel(PlayerData.instance.plHero[m_heroName[OrgHeroID]]);
			}
		}
		
	}
}
