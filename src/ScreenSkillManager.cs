/*
 * Turns a short tap on the ground into a screen skill cast while a skill is armed, then starts
 * that skill's cooldown, uses up an item for the item-based skills and saves the new counts. On
 * release, Update sphere-casts into the armed skill's layer, spawns the effect from the object
 * pool, plays its sound and starts the item's effect coroutine. Remaining cooldown lives in
 * timeCD, indexed by skill ID, and CalculateCD turns it into circle fill every frame. Skill IDs
 * map to circles as 0→0, 4→4, 2→1, 3→2 and 1→3, and skills 2, 3 and 1 draw on itemsCount 0, 1 and
 * 2.
 */
using UnityEngine;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;

public class ScreenSkillManager : MonoBehaviour {
	/// <summary>
	/// Set in Awake, so other scripts reach the manager created last.
	/// </summary>
	public static ScreenSkillManager instance;
	public ScreenSkillItem[] items;
	public UISprite[] cdCircles;
	public GameObject[] icons;
	public ScreenSkillSlot slot;
	private bool casting = false;
	[HideInInspector]
	public bool isCasting{
		get{ return casting;}
		set{ casting = value;}
	}
	public string[] messageItems;
	private float timeClick;
	private MouseOrbit camScript;
	/// <summary>
	/// Remaining cooldown seconds per skill ID; zero means ready.
	/// </summary>
	private float[] timeCD = new float[5]; //5 slot
	Ray ray;
	RaycastHit hit;
	/// <summary>
	/// Stock of the consumable skills: index 0 is trap (ID 2), 1 is eleck (ID 3), 2 is storm (ID
	/// 1).
	/// </summary>
	public ObscuredInt[] itemsCount = new ObscuredInt[3]{0,0,0};
	bool itemCounted = false;
	/// <summary>
	/// Update indexes items with this while isCasting is true, so it must hold a valid skill ID
	/// before a skill is armed.
	/// </summary>
	public int castingID = -1;
	void Awake(){
		instance = this;
		camScript = Camera.main.GetComponent<MouseOrbit>();
	}
	// Use this for initialization
	void Start () {
		for(int i = 0;i<items.Length;i++)
		{
			// Warms the pool with one instance of each effect before any cast.
			if(items[i].effectPrefab!=null)
			ObjectPoolManager.New(items[i].effectPrefab,1);
			
			//Buffs
			if(items[i].buffPrefabs.Length>0)
			{
				for(int j= 0;j< items[i].buffPrefabs.Length;j++)
					ObjectPoolManager.New(items[i].buffPrefabs[j],1);
					
			}
			
		}
		
		
	}
	
	// Update is called once per frame
	void Update () {
		// While the game is paused, taps are ignored and cooldowns don't advance.
		if(Time.timeScale ==0)return ; //freeze!
		//Set Touch Time cast
		if(Input.GetMouseButtonDown(0))
		{
			timeClick = Time.time;
		}
		if(Input.GetMouseButtonUp(0))
		{
			//touch in time
			if((Time.time - timeClick) > 0.15f*Time.timeScale)
				return;
				
			if(isCasting )
            {
                if (UICamera.hoveredObject != null) return; //avoid UI block
                //check if casting skill and click on ground -> cast it!
				ray = Camera.main.ScreenPointToRay(Input.mousePosition);
	            // A sphere of radius 1, reaching 1000 units, lets taps near an edge still hit the
	            // skill's cast layer.
	            if (Physics.SphereCast(ray, 1, out hit, 1000f,  items[castingID].castLayer ))
	            {
					// Nothing is cast unless the armed item is still crossed by its slot.
					if(items[castingID]._Crossed)
					{
						switch (castingID)
						{
						case 0: //Meteor
							// Meteor spawns 20 units above the tap point.
							ObjectPoolManager.Spawn(items[castingID].effectPrefab,  
							                hit.point + (Vector3.up*20),
							       Quaternion.identity);
							if(items[castingID].effectSfx != null)
							AudioManager.PlaySound(items[castingID].effectSfx,hit.point);
							StartCoroutine( items[castingID].AOEDotUnit( hit.point,4.5f,0.1f,3,46f,0.5f) );
							break ;
						case 1: // IceStorm 
							// Ice storm ignores the tap point: it spawns at the prefab's default
							// pose and is centred on the world origin.
							ObjectPoolManager.Spawn(items[castingID].effectPrefab);
							if(items[castingID].effectSfx != null)
							AudioManager.PlaySound(items[castingID].effectSfx,Vector3.zero);
							StartCoroutine( items[castingID].IceStorm(Vector3.zero,150,1f,5f,5f) );
							break ;
						case 2: // trap
							ObjectPoolManager.Spawn(items[castingID].effectPrefab,
							         hit.point,
							                Quaternion.identity);
							if(items[castingID].effectSfx != null)
							AudioManager.PlaySound(items[castingID].effectSfx,hit.point);
							break ;
						case 3: // eleck
							// The electric ball is placed at height 1 above the tapped x and z.
							ObjectPoolManager.Spawn(items[castingID].effectPrefab,  
							                 new Vector3(hit.point.x,1,hit.point.z),
							                Quaternion.identity);
							if(items[castingID].effectSfx != null)
							AudioManager.PlaySound(items[castingID].effectSfx,hit.point);
							StartCoroutine( items[castingID].EleckBall(hit.point,3,0f,3.0f,3f) );
							break ;
						case 4: // freeze 
							ObjectPoolManager.Spawn(items[castingID].effectPrefab,
							         hit.point + (Vector3.up *0.02f),
							                Quaternion.identity);
							if(items[castingID].effectSfx != null)
							AudioManager.PlaySound(items[castingID].effectSfx,hit.point);
							break ;
							
						
						}
					
						//Set CD time
						timeCD[castingID] = items[castingID].cooldown;
						
						//Apply FX
						if(castingID == 4 || castingID == 0) StartCoroutine(FlashOnce(items[castingID].cooldown, castingID));
						
						// Clearing these flags ends the armed state before the cost is taken and
						// the item's CoolDown coroutine starts.
						isCasting = false;
						items[castingID]._Crossed = false;
						items[castingID].avaliable = false;
						
						//Cost Item
						CostItem(castingID);
						StartCoroutine(items[castingID].CoolDown());
						UI.DisplayMessage(messageItems[0]);
					}
					
			     }else
			     {
			     //No target on ground
			     UI.DisplayMessage(messageItems[1]);
			     }
				// Runs on every counted tap while casting, whether or not the ground was hit.
				TouchCamera.touchCamera = false;
			}
			
			
		}
		
		//Apply CD
		CalculateCD();
		
	
	}
	/// <summary>
	/// After delay seconds, shows the icon's "glow" sibling for 0.3 s; only meteor and freeze start it.
	/// </summary>
	IEnumerator FlashOnce(float delay ,int iconIndex){
		yield return new WaitForSeconds(delay);
		icons[iconIndex].transform.parent.Find("glow").gameObject.SetActive(true);
		yield return new WaitForSeconds(0.3f);
		icons[iconIndex].transform.parent.Find("glow").gameObject.SetActive(false);
	}
	/// <summary>
	/// Subtracts one from the stock, stores it in PlayerData under the item's key, shows "+" on the
	/// label when none is left, and saves. The circle is refilled to 1 only while stock remains.
	/// IDs 0 and 4 match no case and only save.
	/// </summary>
	void CostItem(int skillID )
	{
		switch(skillID)
		{
		case 2:
			itemsCount[0] -=1 ;
			if((int)itemsCount[0] >0 ) cdCircles[1].fillAmount =1 ;
			PlayerData.instance.plSkillItem["trap"]= itemsCount[0];
			GameMainUI2.Instance.trapLabel.text = itemsCount[0].ToString();
			if((int)itemsCount[0] <1)GameMainUI2.Instance.trapLabel.text = "+";
			break ;
			
		case 3:
			itemsCount[1] -=1 ;
			if((int)itemsCount[1] >0 ) cdCircles[2].fillAmount =1 ;
			PlayerData.instance.plSkillItem["eleck"]= itemsCount[1];
			GameMainUI2.Instance.eleckLabel.text = itemsCount[1].ToString();
			if((int)itemsCount[1] <1)GameMainUI2.Instance.eleckLabel.text = "+";
			break ;
		case 1:
			itemsCount[2] -=1 ;
			if((int)itemsCount[2] >0 ) cdCircles[3].fillAmount =1 ;
			PlayerData.instance.plSkillItem["storm"]= itemsCount[2];
			GameMainUI2.Instance.stormLabel.text = itemsCount[2].ToString();
			if((int)itemsCount[2] <1)GameMainUI2.Instance.stormLabel.text = "+";
			break ;
		}
		
		PlayerData.instance.SavePlayerData();
	}
	void CalculateCD()
	{
		if(timeCD[0] > 0)timeCD[0] -= Time.deltaTime;
		else timeCD[0]=0 ;
		// Fill is remaining/cooldown; with cooldown 10 and 4 s left it is 0.4. The clamp catches
		// the last frame, when remaining dips below zero.
		cdCircles[0].fillAmount =  1-((items[0].cooldown - timeCD[0])/items[0].cooldown);
		if(cdCircles[0].fillAmount < 0) cdCircles[0].fillAmount = 0;
		
		
		if(timeCD[4] > 0)timeCD[4] -= Time.deltaTime;
		else timeCD[4]=0 ;
		cdCircles[4].fillAmount =  1-((items[4].cooldown - timeCD[4])/items[4].cooldown);
		if(cdCircles[4].fillAmount < 0) cdCircles[4].fillAmount = 0;
		
		
		//check slot item
		if((int)itemsCount[0] > 0)
		{
			if(timeCD[2] > 0)timeCD[2] -= Time.deltaTime;
			else timeCD[2]=0 ;
			cdCircles[1].fillAmount =  1-((items[2].cooldown - timeCD[2])/items[2].cooldown);
			if(cdCircles[1].fillAmount < 0) cdCircles[1].fillAmount = 0;
		}
		
		
		if((int)itemsCount[1] > 0)
		{
			if(timeCD[3] > 0)timeCD[3] -= Time.deltaTime;
			else timeCD[3]=0 ;
			cdCircles[2].fillAmount =  1-((items[3].cooldown - timeCD[3])/items[3].cooldown);
			if(cdCircles[2].fillAmount < 0) cdCircles[2].fillAmount = 0;
		}
	
		if((int)itemsCount[2] > 0)
		{
			if(timeCD[1] > 0)timeCD[1] -= Time.deltaTime;
			else timeCD[1]=0 ;
			cdCircles[3].fillAmount =  1-((items[1].cooldown - timeCD[1])/items[1].cooldown);
			if(cdCircles[3].fillAmount < 0) cdCircles[3].fillAmount = 0;
		}
	
	}
	
	/// <summary>
	/// Disarms every item but leaves cooldowns and isCasting untouched.
	/// </summary>
	public void ReSetAllItems(){
		for(int i =0;i< items.Length;i++)
			items[i]._Crossed = false;
			
	}
	/// <summary>
	/// Clears the cooldown of skill 0 (meteor), so its circle shows 0 fill, and marks it available.
	/// </summary>
	public void NoCDItem(int id){
		timeCD[0]=0;
		cdCircles[0].fillAmount =  1-((items[0].cooldown - timeCD[0])/items[0].cooldown);
		if(cdCircles[0].fillAmount < 0) cdCircles[0].fillAmount = 0;
		items[0].avaliable = true;
	}
}
