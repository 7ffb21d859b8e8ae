/*
 * Runs the first level's tutorial as one long coroutine. It waits for the intro dialog to close,
 * hides most of the HUD, then unlocks one control at a time and moves on by polling game state:
 * the circle menu opening, an "Ally"-tagged object, the spawn count, the skill manager's casting
 * flag and Time.timeScale. WaitSkill1 and WaitSkill2 each guide one skill and share the skillDone
 * flags and the saved road colour with Start, which decides after a fixed 5 s window what to undo.
 * The last step writes Guide[0] = 1 and saves player data.
 */
using UnityEngine;
using System.Collections;

public class DynamicGuide : MonoBehaviour {
	public GameObject SkillBar;
	public GameObject TopRightBar;
	public GameObject TopLeftBar;
	public GameObject TopBar;
	
	public GameObject arrowPoint;
	public GameObject arrowRoad;
	
	/// <summary>
	/// Road material colour captured just before the skill steps; every branch that plays or stops
	/// the road's iTweenEvent writes it back to the material.
	/// </summary>
	Color orRoadColor;
	
	public GameObject[] infos;
	public TouchCamera TC;
	public Transform cameraCenter;
	
	public GameObject platformParent;
	public GameObject firstPlatform;
	public GameObject[] Skills;
	public GameObject road;
	
	public GameObject pauseBt;
	public GameObject fastBt;
	public GameObject pauseCloseBt;
	
	public string initHint;
	/// <summary>
	/// Set by WaitSkill1 and WaitSkill2 once ScreenSkillManager reports a skill armed. Start reads
	/// them after each 5 s window to choose between stopping the helper and resetting the road.
	/// </summary>
	bool skillDone = false;
	bool skillDone2 = false;
	 
	/// <summary>
	/// The tutorial runs only while Guide[0] is 0 (not yet finished) or just after the intro comic
	/// (BigMapUI.version 1); otherwise it yields break before any UI is touched or any progress is saved.
	/// </summary>
	IEnumerator Start () {
		if(PlayerData.instance.Guide[0]==0){
			DialogUIManager.Instance.StartDialog();
		}else if(BigMapUI.version==1){
			DialogUIManager.Instance.StartDialog();
		} else {
			yield break;
		}
	
		while(DialogUniversal.ShowingDialog()){
			yield return 0;
		}
	
	
		yield return new WaitForSeconds(2.3f);
		//介绍view
		foreach (Collider c in platformParent.GetComponentsInChildren<Collider>())
		{
	         c.enabled = false;
	    }
		SkillBar.SetActive(false);
		TopRightBar.SetActive(false);
		SpawnManager.instance.AllSpawnButton[0].SetActive(false);
		yield return 0;
		yield return new WaitForSeconds(0.5f);
		
		infos[1].SetActive(true);
		// The step ends when the player closes the info panel, so the loop waits until it is no
		// longer active in the hierarchy.
		while(infos[1].activeInHierarchy){
			yield return 0;
		}
		
		this.firstPlatform.GetComponent<BoxCollider>().enabled = true;
		yield return new WaitForSeconds(0.3f);
		
		this.arrowPoint.SetActive(true);
		
		while(!CircularMenu.instance.enabled ){
			yield return 0;	
		}
		GameCircleMenu.instance.cat.buttonList[1].hilight = Color.yellow;
		
		yield return new WaitForSeconds(0.5f);
		// Placing the unit is detected only by polling: FindGameObjectWithTag returns null until
		// some object tagged "Ally" exists.
		while(GameObject.FindGameObjectWithTag("Ally")==null){
			yield return 0;	
		}
		arrowPoint.SetActive(false);
		yield return new WaitForSeconds(1.5f);

		//出招成功
	    SpawnManager.instance.AllSpawnButton[0].SetActive(true);
	    SpawnManager.instance.AllSpawnButton[0].transform.Find("Circle").gameObject.SetActive(true);
        SpawnManager.instance.AllSpawnButton[0].transform.Find("Circle").gameObject.GetComponent< TweenAlpha>().enabled =true;
	    SpawnManager.instance.spawnProgress = 1f;
		
		NGUINotify.instance.AddNotify(initHint);
	    cameraCenter.position = new Vector3(10,0,-5);
	    Camera.main.GetComponent<MouseOrbit>().SetCameraDis(50);
	    Camera.main.GetComponent<MouseOrbit>().ClampCamera();
		// The spawn lesson is over once selfCount reaches at least 1.
		while(SpawnManager.instance.selfCount<1){
			yield return 0;
		}

		yield return new WaitForSeconds(2f);		
	    // Passing true includes inactive children, so this also re-enables colliders under
	    // inactive platforms, which the earlier call without true never disabled.
		foreach (Collider c in platformParent.GetComponentsInChildren<Collider>(true))
		{
	         c.enabled = true;
	    }
		
	    infos[0].SetActive(true);
	    yield return new WaitForSeconds(5f);
	    infos[0].SetActive(false);
	    yield return new WaitForSeconds(3f);
		
	    SkillBar.SetActive(true);
	    orRoadColor = road.renderer.material.color;
	    Skills[0].SetActive(true);
	    Skills[1].SetActive(false);
	    Skills[2].SetActive(false);
	    Skills[3].SetActive(false);
	    Skills[4].SetActive(false);
	    Skills[0].transform.Find("Arrow").gameObject.SetActive(true);
	    Skills[0].transform.Find("glow").gameObject.SetActive(true);
		
	    yield return new WaitForSeconds(0.5f);
	    // Started by name so that StopCoroutine("WaitSkill1") can end it below; a string
	    // StopCoroutine only stops coroutines that were started with a string.
	    StartCoroutine("WaitSkill1");
	    yield return new WaitForSeconds(5f);
		// The helper is stopped either way: it may still be polling for SkillFx if the skill was
		// used, or still waiting for the skill if not, and then the road highlight is undone here.
		StopCoroutine("WaitSkill1");
		if(!skillDone){
	       road.renderer.material.color = orRoadColor;
	       road.GetComponent<iTweenEvent>().Stop();
		}
		
	    StartCoroutine("WaitSkill2");
	    yield return new WaitForSeconds(5f);
	    if(skillDone2){
	       Skills[1].transform.Find("Arrow").gameObject.SetActive(false);
	       Skills[1].transform.Find("glow").gameObject.SetActive(false);
	       StopCoroutine("WaitSkill2");
	    }else{
	       road.renderer.material.color = orRoadColor;
	       road.GetComponent<iTweenEvent>().Stop();
	       Skills[1].GetComponent<ScreenSkillSlot>().OnSlotClick(Skills[1]);
	    }
	    yield return new WaitForSeconds(5f);
		
		//第9步 : 游戏设置
	    TopRightBar.SetActive(true);
	    pauseBt.SetActive(false);
	    fastBt.transform.Find("Cir").gameObject.SetActive(true);
	    fastBt.transform.Find("Hint").gameObject.SetActive(true);
        
		// Speed lesson: the first wait ends when timeScale reaches 2 or more, the second when it
		// falls back to 1 or less. The pause step after it waits for exactly 0.
		while(Time.timeScale<2f){
	         yield return 0;
		}
	    fastBt.transform.Find("Hint").gameObject.SetActive(false);
	    fastBt.transform.Find("Hint2").gameObject.SetActive(true);
		while(Time.timeScale>1.0f){
	         yield return 0;
		}
	    pauseBt.SetActive(true);
	    fastBt.transform.Find("Cir").gameObject.SetActive(false);
	    fastBt.transform.Find("Hint2").gameObject.SetActive(false);
	    pauseCloseBt.transform.Find("Cir").gameObject.SetActive(true);
	    pauseBt.transform.Find("Cir").gameObject.SetActive(true);
	    pauseBt.transform.Find("Hint").gameObject.SetActive(true);			
		while(Time.timeScale>0.0f){
	        yield return 0;
		}
	    pauseBt.transform.Find("Hint").gameObject.SetActive(false);
	    pauseBt.transform.Find("Cir").gameObject.SetActive(false);
		
		
		// Reached only after all steps, so a tutorial left midway keeps Guide[0] unchanged.
		PlayerData.instance.Guide[0] = 1;
		PlayerData.instance.SavePlayerData();
	}
	
	/// <summary>
	/// Waits until the first skill is armed, then centres the camera and plays the road tween with
	/// arrowRoad shown until the skill effect appears.
	/// </summary>
	IEnumerator WaitSkill1 () {
	    while(!ScreenSkillManager.instance.isCasting) {
	        yield return 0;
		}
	    skillDone = true;
	    Camera.main.GetComponent<MouseOrbit>().SetCameraDis(50);
	    Camera.main.GetComponent<MouseOrbit>().ClampCamera();
	    cameraCenter.position = new Vector3(10,0,-5);
	    Skills[0].transform.Find("Arrow").gameObject.SetActive(false);
	    Skills[0].transform.Find("glow").gameObject.SetActive(false);
	    road.renderer.material.color = orRoadColor;
	    road.GetComponent<iTweenEvent>().Play();
		arrowRoad.SetActive(true);
		
        // Polls every 0.2 s for any "SkillFx"-tagged object; once one exists, the road colour is
        // restored and the tween and arrow are stopped.
        while(GameObject.FindGameObjectWithTag("SkillFx")==null){
			yield return new WaitForSeconds(0.2f);
        }
	    road.renderer.material.color = orRoadColor;
	    road.GetComponent<iTweenEvent>().Stop();
		arrowRoad.SetActive(false);
	}
	
	IEnumerator WaitSkill2 () {
		arrowRoad.SetActive(false);
		
		// When the first skill was used, its slot's click handler is called again before Skills[1]
		// is shown alone with its arrow and glow.
		if(skillDone){
		   Skills[0].GetComponent<ScreenSkillSlot>().OnSlotClick(Skills[0]);
		}
		
	    Skills[0].transform.Find("Arrow").gameObject.SetActive(false);
	    Skills[0].transform.Find("glow").gameObject.SetActive(false);
	    Skills[1].SetActive(true);
	    Skills[2].SetActive(false);
	    Skills[3].SetActive(false);
	    Skills[4].SetActive(false);
	    Skills[1].transform.Find("Arrow").gameObject.SetActive(true);
	    Skills[1].transform.Find("glow").gameObject.SetActive(true);
		
	    while(!ScreenSkillManager.instance.isCasting) {
	         yield return 0;
		}
	    skillDone2 = true;
	    Camera.main.GetComponent<MouseOrbit>().SetCameraDis(50);
	    Camera.main.GetComponent<MouseOrbit>().ClampCamera();
	    cameraCenter.position = new Vector3(10,0,-5);
	    Skills[1].transform.Find("Arrow").gameObject.SetActive(false);
	    Skills[1].transform.Find("glow").gameObject.SetActive(false);
	    road.renderer.material.color = orRoadColor;
	    road.GetComponent<iTweenEvent>().Play();
		
		while(GameObject.FindGameObjectWithTag("SkillFx")==null){
	        yield return new WaitForSeconds(0.2f);
		}
	    road.renderer.material.color = orRoadColor;
	    road.GetComponent<iTweenEvent>().Stop();
	    arrowRoad.SetActive(false);
	}
	
	
}
