/*
 * Drives one circular menu category in two modes: a tower menu for a built tower, with upgrade,
 * rally, sell and per-level upgrade buttons, and a build menu listing buildable towers at the
 * current build point. The two Update methods clear and rebuild the button list, and each sets one
 * mode flag and clears the other. A coroutine then re-applies affordability and lock state every
 * half second through the Refresh methods, which reuse buttons by position. Buttons call back into
 * this object by method name through elementToCall and functionToCall.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameCircleMenu : MonoBehaviour {
   /// <summary>
   /// Static handle assigned in Awake, so the most recently awakened instance is the one other code
   /// reaches.
   /// </summary>
   public static GameCircleMenu instance;
   public CircularMenu menu;

   /// <summary>
   /// Tower whose menu is open, or null. U, S, R, UpgradeToLevel and the tower refresh all act on
   /// it.
   /// </summary>
   public UnitTower selectedTower;
   /// <summary>
   /// First category of the menu, taken in Start. Both modes share it, so its buttonList is cleared
   /// on every rebuild.
   /// </summary>
   public CircularMenuCategory cat;

   public Texture2D defautBtTex;

   /// <summary>
   /// The W variants are shown when a button cannot be pressed, such as an unaffordable or
   /// level-capped upgrade.
   /// </summary>
   public Texture2D upgradeTex;
   public Texture2D upgradeWTex;

   public Texture2D sellTex;
   public Texture2D sellWTex;

   public Texture2D rallyTex;

   /// <summary>
   /// Replaces the background of the selected button; the W variant is used when that button has
   /// canPress false.
   /// </summary>
   public Texture2D selectedTex;
   public Texture2D selectedWTex;

   public Texture2D lockedTex;

   public GUIStyle btlabelStyle;

   /// <summary>
   /// Copied from the player's current level in Start; ShowSmallShop opens the unlock shop only
   /// when this is at least 3.
   /// </summary>
   int buildCap = 0;

   Camera cam;

   bool showingMenu = false;
   bool showingBuilMenu=false;
   /// <summary>
   /// Names passed to the last UpdateTowerCircleMenu. The refresh pairs entry i with
   /// cat.buttonList[i], so both must keep the same order and length.
   /// </summary>
   List<string> tempList;
   /// <summary>
   /// Scratch field reused by the build-menu loops and BuildTower.
   /// </summary>
   UnitTower tower;
   /// <summary>
   /// (0, 99, 0) is the sentinel for no build point. Update skips repositioning while it holds this
   /// value, and HideBuildMenu and ClearAllButtons reset it.
   /// </summary>
   Vector3 cachedBuildPoint = Vector3.up*99;

   void Awake(){
      instance=this;
   }
	// Use this for initialization
	void Start () {
      // Requires the menu to have at least one category.
      cat=menu.menuCategories[0];
      cat.showCategoryName=false;

      cam=Camera.main;

      StartCoroutine("DynamicRefreshMenu");

      buildCap=(int)PlayerData.instance.currentLevel;
	}

   /// <summary>
   /// Loops forever, refreshing whichever menu is flagged as showing every 0.5 seconds, so prices
   /// and locks follow money changes without a rebuild.
   /// </summary>
   IEnumerator DynamicRefreshMenu(){
      while (true) {
         if(showingMenu){
            RefreshTowerCircleMenu();
         }

         if(showingBuilMenu){
            RefreshBuildCircleMenu();
         }

         yield return new WaitForSeconds(0.5f);
      }
   }
	
	// Update is called once per frame
	void Update () {
      if(showingMenu){
         // If the selection is cleared elsewhere, the menu hides and selectedTower becomes null,
         // which also makes the tower refresh return early.
         if(UI.instance.currentSelectedTower==null){
            selectedTower=null;
            menu.HideMenu();
         }

         if(selectedTower!=null){
            Vector3 newPos=Camera.main.WorldToViewportPoint(selectedTower.transform.position);
            // Viewport y grows upward, while the menu anchor uses a top-down fraction. For
            // example, a tower at viewport y 0.2 gives 0.8.
            newPos.y=1-newPos.y;

            this.transform.position=newPos;
         }
      }

      // Only follows the build point once a real one has been cached, not the sentinel.
      if (showingBuilMenu && (cachedBuildPoint!=Vector3.up*99)) {
         Vector3 newPos=Camera.main.WorldToViewportPoint(cachedBuildPoint);
         newPos.y=1-newPos.y;

         this.transform.position=newPos;
      }
	}

   /// <summary>
   /// Names are "U", "R", "S" or "U+n". The mode flags switch before the built check, and tapping
   /// the already selected tower closes its menu instead.
   /// </summary>
   public void UpdateTowerCircleMenu(UnitTower tower, List<string> names){
      showingMenu=true;
      showingBuilMenu=false;

      if(!tower.IsBuilt()){
         return;
      }

      BuildManager.ClearBuildPoint();

      if(selectedTower==tower){
         HideTowerMenu();
         return;
      }

      selectedTower=tower;

      // Opens at towerPos, while Update later tracks the tower's transform position.
      Vector3 newPos=Camera.main.WorldToViewportPoint(tower.towerPos.position);
      newPos.y=1-newPos.y;

      this.transform.position=newPos;

      SetCameraToFitMenu(newPos);

      // Cleared before adding, so button i always corresponds to names[i], which
      // RefreshTowerCircleMenu relies on.
      cat.buttonList.Clear();

      tempList=names;
      int chindex = 0;
      foreach(string str in names){
         CircularMenuButton bt = cat.AddButton();

         bt.name=str;
         // Only the exact names "U", "R" and "S" match a case. A name like "U+2" falls through to
         // the level branch below.
         switch(bt.name){
            case "U":
               Texture2D tempTex=null;
               if(!tower.IsLevelCapped()){
                  // Affordability compares current money with the first element of the tower's
                  // cost.
                  if(ResourceManager.GetMoney()>=tower.GetCost()[0]){
                     bt.canPress=true;
                     tempTex=upgradeTex;
                  }else{
                     bt.canPress=false;
                     tempTex=upgradeWTex;
                  }

                  // The price label is set only below the level cap; a capped button keeps
                  // whatever label it had.
                  bt.btLabel=tower.GetCost()[0] + "";
               }else{//Max level
                  bt.canPress=false;
                  tempTex=upgradeWTex;
               }

               bt.needConfirm=true;

               // The tower's current level indexes the lock tables for the plain upgrade button.
               DealWithUpdateLock(tower, ref bt, ref tempTex, tower.GetLevel());


               bt.buttonStyle.normal.background=tempTex;
               bt.buttonStyle.hover.background=tempTex;
               bt.buttonStyle.active.background=tempTex;
               bt.lastTexture=tempTex;
            break;
            case "R":
               bt.buttonStyle.normal.background=rallyTex;
               bt.buttonStyle.hover.background=rallyTex;
               bt.buttonStyle.active.background=rallyTex;
               bt.lastTexture=rallyTex;
               bt.needConfirm=false;
            break;
            case "S":
               // Towers tagged AllyAuto cannot be sold. For a humanTower the background is empty,
               // but lastTexture is still sellWTex, so SelectOneButton's reset will then draw
               // sellWTex.
               if(tower.tag!="AllyAuto"){
                  bt.buttonStyle.normal.background=sellTex;
                  bt.buttonStyle.hover.background=sellTex;
                  bt.buttonStyle.active.background=sellTex;
                  bt.lastTexture=sellTex;

                  bt.btLabel=tower.GetTowerSellValue()[0] + "";

                  bt.needConfirm=true;
               }else{
                  bt.canPress=false;
                  if(!tower.humanTower){
                     bt.buttonStyle.normal.background=sellWTex;
                     bt.buttonStyle.hover.background=sellWTex;
                     bt.buttonStyle.active.background=sellWTex;
                     bt.lastTexture=sellWTex;
                  }else{
                     bt.buttonStyle.normal.background=null;
                     bt.buttonStyle.hover.background=null;
                     bt.buttonStyle.active.background=null;
                     bt.lastTexture=sellWTex;
                  }
               }
            break;
         }
         
         bt.elementToCall=gameObject;
         // The default callback is the button name, so "U", "R" and "S" invoke the methods U, R
         // and S.
         bt.functionToCall=bt.name;

         // For "U+3", lev is 3 and the lock check uses entry 2. chindex counts only the U+
         // buttons, so the nth of them takes the nth override textures.
         if(bt.name.Contains("U+")){
            int lev=int.Parse(bt.name.Split(new char[]{'+'})[1]);

            Texture2D levelTex=null;
            if(ResourceManager.GetMoney()>=tower.GetSpeicfyLevelCost(lev)[0]){
               levelTex=tower.GetCurrentStat().overrideLevelActiveTex[chindex];
               bt.canPress=true;
            }else{
               levelTex=tower.GetCurrentStat().overrideLevelInActiveTex[chindex];
               bt.canPress=false;
            }


            bt.elementToCall=gameObject;
            bt.functionToCall="UpgradeToLevel";
            bt.paramInt=lev;

            bt.needConfirm=true;
            bt.btLabel=tower.GetSpeicfyLevelCost(lev)[0] + "";


            DealWithUpdateLock(tower, ref bt, ref levelTex, lev-1);

            bt.buttonStyle.normal.background=levelTex;
            bt.buttonStyle.hover.background=levelTex;
            bt.buttonStyle.active.background=levelTex;
            bt.lastTexture=levelTex;

            chindex++;
         }
      }

      menu.ShowMenu();
   }

   /// <summary>
   /// Reuses the existing buttons by index instead of rebuilding, repeating the same per-name rules
   /// against selectedTower. It assumes cat.buttonList has at least tempList.Count entries.
   /// </summary>
   public void RefreshTowerCircleMenu(){
      if(tempList==null || selectedTower==null){
         return;
      }

      int chindex = 0;
      for(int i=0;i<tempList.Count;i++){
         string str = tempList[i];
         
         CircularMenuButton bt = cat.buttonList[i];
         bt.name=str;
         switch(bt.name){
            case "U":
               Texture2D tempTex=null;
               if(!selectedTower.IsLevelCapped()){
                  if(ResourceManager.GetMoney()>=selectedTower.GetCost()[0]){
                     bt.canPress=true;
                     tempTex=upgradeTex;
                  }else{
                     bt.canPress=false;
                     tempTex=upgradeWTex;
                  }

                  bt.btLabel=selectedTower.GetCost()[0] + "";
               }else{//Max level
                  bt.canPress=false;
                  tempTex=upgradeWTex;
               }

               bt.needConfirm=true;

               DealWithUpdateLock(selectedTower, ref bt, ref tempTex, selectedTower.GetLevel());

               bt.buttonStyle.normal.background=tempTex;
               bt.buttonStyle.hover.background=tempTex;
               bt.buttonStyle.active.background=tempTex;
               bt.lastTexture=tempTex;
               break;
            case "R":
               bt.buttonStyle.normal.background=rallyTex;
               bt.buttonStyle.hover.background=rallyTex;
               bt.buttonStyle.active.background=rallyTex;
               bt.lastTexture=rallyTex;
               bt.needConfirm=false;
               break;
            case "S":
               if(selectedTower.tag!="AllyAuto"){
                  bt.buttonStyle.normal.background=sellTex;
                  bt.buttonStyle.hover.background=sellTex;
                  bt.buttonStyle.active.background=sellTex;
                  bt.lastTexture=sellTex;

                  bt.btLabel=selectedTower.GetTowerSellValue()[0] + "";

                  bt.needConfirm=true;
               }else{
                  bt.canPress=false;
                  if(!selectedTower.humanTower){

                     bt.buttonStyle.normal.background=sellWTex;
                     bt.buttonStyle.hover.background=sellWTex;
                     bt.buttonStyle.active.background=sellWTex;
                     bt.lastTexture=sellWTex;
                  }else{

                     bt.buttonStyle.normal.background=null;
                     bt.buttonStyle.hover.background=null;
                     bt.buttonStyle.active.background=null;
                     bt.lastTexture=sellWTex;
                  }
               }
               break;
         }
         
         bt.elementToCall=gameObject;
         bt.functionToCall=bt.name;
         
         if(bt.name.Contains("U+")){
            int lev=int.Parse(bt.name.Split(new char[]{'+'})[1]);

            Texture2D levelTex=null;
            if(ResourceManager.GetMoney()>=selectedTower.GetSpeicfyLevelCost(lev)[0]){
               levelTex=selectedTower.GetCurrentStat().overrideLevelActiveTex[chindex];
               bt.canPress=true;
            }else{
               levelTex=selectedTower.GetCurrentStat().overrideLevelInActiveTex[chindex];
               bt.canPress=false;
            }

            bt.elementToCall=gameObject;
            bt.functionToCall="UpgradeToLevel";
            bt.paramInt=lev;

            bt.needConfirm=true;
            bt.btLabel=selectedTower.GetSpeicfyLevelCost(lev)[0] + "";

            DealWithUpdateLock(selectedTower, ref bt, ref levelTex, lev-1);

            bt.buttonStyle.normal.background=levelTex;
            bt.buttonStyle.hover.background=levelTex;
            bt.buttonStyle.active.background=levelTex;
            bt.lastTexture=levelTex;

            chindex++;
         }

         //select board refresh
         if(bt.isSelected){
            // The refresh just overwrote the background with lastTexture, so the selected
            // highlight is re-applied here.
            SelectOneButton(bt);
         }
      }
   }

   /// <summary>
   /// Chooses the lock table by tower class; a value of 1 at cachelevel marks the level as locked.
   /// A locked button gets lockedTex and is then made pressable again, rerouted to ShowSmallShop
   /// and flagged funcLocked.
   /// </summary>
   void DealWithUpdateLock(UnitTower tower, ref CircularMenuButton bt, ref Texture2D buttonTex, int cachelevel){
      if(tower.towerClass==_TowerClass.Arrow){
         if(LevelConfiger.Instance.ArrowLock[cachelevel]==1){
            buttonTex=lockedTex;
            bt.needConfirm=false;
            bt.canPress=false;
         }
      }
      
      if(tower.towerClass==_TowerClass.Cannon){
         if(LevelConfiger.Instance.PaoLock[cachelevel]==1){
            buttonTex=lockedTex;
            bt.needConfirm=false;
            bt.canPress=false;
         }
      }
      
      if(tower.towerClass==_TowerClass.Magic){
         if(LevelConfiger.Instance.MagicLock[cachelevel]==1){
            buttonTex=lockedTex;
            bt.needConfirm=false;
            bt.canPress=false;
         }
      }
      
      if(tower.towerClass==_TowerClass.Barrack){
         if(LevelConfiger.Instance.BarrackLock[cachelevel]==1){
            buttonTex=lockedTex;
            bt.needConfirm=false;
            bt.canPress=false;
         }
      }

      // Compares texture identity, so this also fires if buttonTex was already lockedTex on entry.
      if(buttonTex==lockedTex){
         bt.functionToCall="ShowSmallShop";
         bt.funcLocked=true;
         bt.canPress=true;
      }
   }

   /// <summary>
   /// Same class-based check as DealWithUpdateLock, but always at entry 0. It does not reroute to
   /// the shop, so a locked build button stays unpressable.
   /// </summary>
   void DealWithTowerLocks(UnitTower tower, CircularMenuButton bt, ref Texture2D texture){
      if(tower.towerClass==_TowerClass.Arrow){
         if(LevelConfiger.Instance.ArrowLock[0]==1){
            texture=lockedTex;
            bt.needConfirm=false;
            bt.canPress=false;
         }
      }
      
      if(tower.towerClass==_TowerClass.Cannon){
         if(LevelConfiger.Instance.PaoLock[0]==1){
            texture=lockedTex;
            bt.needConfirm=false;
            bt.canPress=false;
         }
      }
      
      if(tower.towerClass==_TowerClass.Magic){
         if(LevelConfiger.Instance.MagicLock[0]==1){
            texture=lockedTex;
            bt.needConfirm=false;
            bt.canPress=false;
         }
      }
      
      if(tower.towerClass==_TowerClass.Barrack){
         if(LevelConfiger.Instance.BarrackLock[0]==1){
            texture=lockedTex;
            bt.needConfirm=false;
            bt.canPress=false;
         }
      }
   }

   //选择了一个按钮
   public void SelectOneButton(CircularMenuButton inputbutton){
      // Every button is first reset to its lastTexture and deselected, which is why each rebuild
      // and refresh sets lastTexture on every button.
      foreach(CircularMenuButton bt in cat.buttonList){
         bt.buttonStyle.normal.background=bt.lastTexture;
         bt.buttonStyle.hover.background=bt.lastTexture;
         bt.buttonStyle.active.background=bt.lastTexture;
         bt.isSelected=false;
      }
      
      inputbutton.isSelected=true;
      
      Texture2D selTex=null;
      if(inputbutton.canPress){
         selTex=selectedTex;
      }else{
         selTex=selectedWTex;
      }
      
      inputbutton.buttonStyle.normal.background=selTex;
      inputbutton.buttonStyle.hover.background=selTex;
      inputbutton.buttonStyle.active.background=selTex;

      // Selecting a build button previews that tower's range at the cached build point.
      if(inputbutton.functionToCall=="BuildTower"){
         GameControl.instance.ShowSpecificRange(cachedBuildPoint, inputbutton.towerRange, true);
      }
   }

   //////////////////////////////////////// building menu
   public void UpdateBuildCircleMenu(){
      // A second request for the same point while the build menu is open closes it instead.
      if(cachedBuildPoint==BuildManager.GetBuildInfo().position && showingBuilMenu){
         HideBuildMenu();
         return;
      }

      showingMenu=false;
      showingBuilMenu=true;

      selectedTower=null;

      cat.buttonList.Clear();
      //build-able only

      cachedBuildPoint=BuildManager.GetBuildInfo().position;

      Vector3 newPos=Camera.main.WorldToViewportPoint(cachedBuildPoint);
      newPos.y=1-newPos.y;
      this.transform.position=newPos;

      SetCameraToFitMenu(newPos);
      UnitTower[] towers = BuildManager.GetTowerList();

      // Walks the tower list backwards, so button k holds towers[Length-1-k]. paramInt keeps the
      // original index, so with 4 towers the first button builds tower 3.
      for(int i=towers.Length-1;i>=0;i--){
         tower=towers[i];
         CircularMenuButton bt = cat.AddButton();

         Texture2D icon=null;

         if(ResourceManager.GetMoney()>= tower.GetCost()[0]){
            icon=(tower.icon as Texture2D);
            bt.canPress=true;
         }else{
            icon=(tower.iconBW as Texture2D);
            bt.canPress=false;
         }
         
         bt.elementToCall=gameObject;
         bt.functionToCall="BuildTower";
         bt.paramInt=i;

         bt.needConfirm=true;

         // towerRange is set only here; the refresh leaves it as built.
         bt.towerRange=tower.baseStat.range;
         bt.btLabel=tower.GetCost()[0] + "";

         DealWithTowerLocks(tower, bt, ref icon);

         bt.buttonStyle.normal.background=icon;
         bt.buttonStyle.hover.background=icon;
         bt.buttonStyle.active.background=icon;
         bt.lastTexture=icon;
      }

      menu.ShowMenu();
   }

   public void RefreshBuildCircleMenu(){
      // Only checks for a non-empty list. It assumes the buttons came from the build menu, with at
      // least one per tower and in the same reversed order.
      if(cat.buttonList.Count<=0){
         return;
      }
      
      //build-able only
      UnitTower[] towers = BuildManager.GetTowerList();
      
      for(int i=towers.Length-1;i>=0;i--){
         tower=towers[i];
         // Inverse of the build order: with 4 towers, i = 3 maps to button 0 and i = 0 maps to
         // button 3.
         CircularMenuButton bt = cat.buttonList[towers.Length-1-i];

         Texture2D icon=null;
         
         if(ResourceManager.GetMoney()>= tower.GetCost()[0]){
            icon=(tower.icon as Texture2D);
            bt.canPress=true;
         }else{
            icon=(tower.iconBW as Texture2D);
            bt.canPress=false;
         }
         
         bt.elementToCall=gameObject;
         bt.functionToCall="BuildTower";
         bt.paramInt=i;

         bt.needConfirm=true;
         bt.btLabel=tower.GetCost()[0] + "";

         DealWithTowerLocks(tower, bt, ref icon);
         
         bt.buttonStyle.normal.background=icon;
         bt.buttonStyle.hover.background=icon;
         bt.buttonStyle.active.background=icon;
         bt.lastTexture=icon;

         if(bt.isSelected){
            SelectOneButton(bt);
         }
      }
   }

   ////////////////////////////
   public void SetCameraToFitMenu(Vector3 newPos){
      // Pans the camera when the anchor lies within 10% of a side edge, or 15% of the top or
      // bottom, using top-down y. Both axes can trigger at once.
      if(newPos.x<0.1f){
         cam.GetComponent<TouchCamera>().CameraLeftUpBound();
      }
      if(newPos.x>0.9f){
         cam.GetComponent<TouchCamera>().CameraToRightBound();
      }
      if(newPos.y<0.15f){
         cam.GetComponent<TouchCamera>().CameraToUpBound();
      }
      if(newPos.y>0.85f){
         cam.GetComponent<TouchCamera>().CameraToBottomBound();
      }
   }

   /// <summary>
   /// Called by name with the button's paramInt, which indexes the same list returned by
   /// GetTowerList.
   /// </summary>
   void BuildTower(int towerIndex){
      tower = BuildManager.GetTowerList()[towerIndex];
      if(tower==null){
         return;
      }

      string withdrawString = BuildManager.BuildTowerPointNBuild(tower);
      
      // A non-empty result from the build call is shown to the player as a message.
      if(withdrawString!= string.Empty){
         UI.DisplayMessage(withdrawString);
      }

      HideBuildMenu();


      BuildManager.ClearBuildPoint();
      tower=null;
   }
   /// <summary>
   /// Called by name with paramInt set to the target level from a "U+n" button.
   /// </summary>
   void UpgradeToLevel(int level){
      if(selectedTower!=null){
         selectedTower.UpgradeToSpecifyLevel(level);
         
         GameControl.ClearSelection();
         menu.HideMenu();
         
         selectedTower=null;
      }
   }

   /// <summary>
   /// Also clears the range preview and resets the build point to the sentinel, even when the build
   /// menu was not showing.
   /// </summary>
   public void HideBuildMenu(){
      if(showingBuilMenu){
         menu.HideMenu();
      }

      BuildManager.ClearBuildPoint();
      GameControl.instance.ShowSpecificRange(Vector3.zero, 1, false);
      
      cachedBuildPoint=Vector3.up*99;
      
      CircularMenu.instance.mouseOverButtons=false;
      
      showingBuilMenu=false;
   }
   
   //Hide circle menu for selection
   public void HideTowerMenu(){
      if(showingMenu){
         menu.HideMenu();
         GameControl.ClearSelection();
         selectedTower=null;
      }
      showingMenu=false;
      CircularMenu.instance.mouseOverButtons=false;
   }

   /// <summary>
   /// Empties the shared category and clears selection and build point, but leaves both mode flags
   /// unchanged.
   /// </summary>
   public void ClearAllButtons(){
      cat.buttonList.Clear();
      GameControl.ClearSelection();
      selectedTower=null;

      BuildManager.ClearBuildPoint();
      cachedBuildPoint=Vector3.up*99;

      CircularMenu.instance.mouseOverButtons=false;
   }

   /// <summary>
   /// Both queries also require the menu component to be enabled, not just the mode flag.
   /// </summary>
   public bool showingBuildMenu(){
      return menu.enabled&&showingBuilMenu;
   }
   
   public bool showingTowerMenu(){
      return menu.enabled&&showingMenu;
   }

   void ShowSmallShop(){
      if(buildCap>=3){
         if(GameMainUI2.Instance!=null){
            GameMainUI2.Instance.ShowUnlockShop(true);
         }
      }else{
         // Below the required level, a notification from the message table is shown instead of the
         // shop.
         NGUINotify.instance.AddNotify(ScreenSkillManager.instance.messageItems[38]);
      }
   }

   void U(){
      if(selectedTower!=null){
         // On a failed upgrade, a message is shown and the menu stays open. With no selected
         // tower, the menu still closes.
         if(!selectedTower.Upgrade()){
            UI.DisplayMessage(ScreenSkillManager.instance.messageItems[5]);
            return;
         }
      }

      GameControl.ClearSelection();
      menu.HideMenu();

      selectedTower=null;
   }

   void S(){
      // Assumes a tower is selected and, unlike U, does not clear selectedTower.
      selectedTower.Sell();
   
      GameControl.ClearSelection();
      menu.HideMenu();
   }

   void R(){
      // Only hero towers enter rally-point mode; for any other tower this just closes the menu.
      if(selectedTower is UnitHeroTower){
         UnitHeroTower.clickedTowerInGame=selectedTower as UnitHeroTower;
         UnitHeroTower.isSettingRallyPoint=true;

         UI.DisplayMessage(ScreenSkillManager.instance.messageItems[6]);
      }

      menu.HideMenu();
   }
}
