/*
 * Binds a UI button to one screen skill in ScreenSkillManager and turns clicks into selecting or
 * cancelling that skill for casting. Start registers the slot as the item's uiSlot and caches its
 * cross and hint children, which ShowCross toggles whenever the item's _Crossed changes.
 * OnSlotClick checks the game and input state, sends empty or unavailable magic buttons to the
 * shop or extra-win screen, and otherwise updates the manager's castingID, isCasting and slot
 * together.
 */
using UnityEngine;

public class ScreenSkillSlot : MonoBehaviour {
	
	public int skillID = -1;	
	public bool LockInThisLeve; //when tutorial is running
	
	public string activeTex = "";
	public string inactiveTex = "";	
	
	ScreenSkillItem item;
	
	//keep reference of cross and hint
	GameObject cross;
	GameObject hint;
	
	// Use this for initialization
	void Start () {
		// skillID must be a valid index into items when Start runs, and child objects named cross
		// and Hint must exist.
		ScreenSkillManager.instance.items[skillID].uiSlot = this;
		
		cross = transform.Find("cross").gameObject;
		hint = transform.Find("Hint").gameObject;
	}
	
	public void ShowCross(bool show){
		cross.SetActive(show);
		hint.SetActive(show);
	}
	
	
	
	
	// Update is called once per frame
	void Update () {
		
	}
	
		
	public void OnSlotClick(GameObject go){
		
		if(GameControl.gameState==_GameState.Ended)
			return;
		
		if(DynamicMovieCameraManager.instance.PlayingMovie)
			return;
		
		if(CircularMenu.instance.mouseOverButtons)
			return;
		
		// Clicks during a multi-touch gesture are ignored.
		if(Input.touchCount>1)
			return;
		
		
		//Condition: skill magic1 is not available
		if(go.name=="BMagic1" && !ScreenSkillManager.instance.items[0].avaliable){
			GameMainUI2.Instance.ShowExtraWin(1);
			return;
		}
		
		//Condition: Buy more item
		if(go.name=="SMagic1" && ScreenSkillManager.instance.itemsCount[0]<1){
			GameMainUI2.Instance.ShowToolShop(true);
			return;
		}
		if(go.name=="SMagic2" && ScreenSkillManager.instance.itemsCount[1]<1){
			GameMainUI2.Instance.ShowToolShop(true);
			return;
		}
		if(go.name=="SMagic3" && ScreenSkillManager.instance.itemsCount[2]<1){
			GameMainUI2.Instance.ShowToolShop(true);
			return;
		}
		
		GameCircleMenu.instance.HideBuildMenu();
		GameCircleMenu.instance.HideTowerMenu();
		UnitHeroTower.isSettingRallyPoint = false;
		
		
		// Only one skill shows its cross at a time, so a click on another slot first clears the
		// cross of the skill being cast.
		if(skillID >=0 && ScreenSkillManager.instance.castingID!=skillID && ScreenSkillManager.instance.castingID>=0){
			//turn off cross of other slot
			ScreenSkillManager.instance.items[ScreenSkillManager.instance.castingID]._Crossed = false;
		}
		
		if(skillID >=0 && skillID < ScreenSkillManager.instance.items.Length){
			if(ScreenSkillManager.instance.items[skillID].avaliable){
				// A second click on the selected skill cancels it, resetting castingID to -1 and
				// clearing isCasting and slot together. Otherwise this skill becomes the one being
				// cast.
				if(ScreenSkillManager.instance.items[skillID]._Crossed){
					ScreenSkillManager.instance.items[skillID]._Crossed = false;
					ScreenSkillManager.instance.castingID = -1;
					ScreenSkillManager.instance.isCasting = false;
					ScreenSkillManager.instance.slot = null;
					
					UI.DisplayMessage(ScreenSkillManager.instance.messageItems[2]);
				}else{
					ScreenSkillManager.instance.items[skillID]._Crossed = true;
					ScreenSkillManager.instance.castingID = skillID;
					ScreenSkillManager.instance.isCasting = true;
					ScreenSkillManager.instance.slot = this;
					
					GameCircleMenu.instance.HideBuildMenu();
					GameCircleMenu.instance.HideTowerMenu();
					
					UI.DisplayMessage(ScreenSkillManager.instance.messageItems[3]);
				}
				
			}else{
				UI.DisplayMessage(ScreenSkillManager.instance.messageItems[4]);
			}
			
		}		
	}
}
