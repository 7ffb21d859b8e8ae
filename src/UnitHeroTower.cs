/*
 * Runs a tower that spawns hero units from its waves, keeps them near the tower and hands them
 * creep targets. OnEnable clears the hero list and cuts the spawn interval, then CaculateUnion
 * waits a frame, may merge with a neighbouring tower, and starts three coroutines for spawning,
 * pulling strays back and assigning targets. allHeros, rallyPoses and autoSignTargets share an
 * index, so hero i goes to rally slot i and fights target slot i. trueSpawnNumber and
 * currentSpawnNumber count heroes; RemoveUnSpawnUnit lowers them, which restarts refilling. Update
 * lets the player click a new rally point while isSettingRallyPoint is set and this is the clicked
 * tower.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UnitHeroTower : UnitTower {
	
	
	// 移动指示牌
	public static bool isSettingRallyPoint = false;
	
	
	public int spawnTotalNumber = 3;
	
	public UnitSpawnWave[] waves;
	
	public List<UnitHeroAttack> allHeros = new List<UnitHeroAttack>();
	
	
	// Temp
	public int currentSpawnNumber;
	
	public Vector3[] rallyPoses;
	
	public Vector3 rallyPos;
	
	public static UnitHeroTower clickedTowerInGame;  
	
	private List<UnitCreep> attackInCreeps = new List<UnitCreep>();
	
	private List<UnitCreep> notInAttackInCreeps = new List<UnitCreep>();
	
	private bool isShowIndicator;  // GameControl.instance.PlayIndicatorAnim
	
	public float backToRallyTime = 0.5f;
	public float spawnInterval = 3;
	
	public bool haveAllSpawned;
	
	private int trueSpawnNumber;
	private UnitCreep lastUnitCreep;
	
	public UnitCreep[] autoSignTargets;
	
	private float heroXDistance = 1f;
	
	private bool haveSaveRallyPoint;
	
	private int tempUpgradeLvl;
	
	private bool upgradeTemp;
	
	UnitCreep tempCreep;
	
	
	public override void Start(){
		
		base.Start();
		
		rallyPoses = new Vector3[spawnTotalNumber];
		autoSignTargets = new UnitCreep[spawnTotalNumber];
		
		int loopCount = 0;
		
		while(loopCount < spawnTotalNumber){
			autoSignTargets[loopCount] = null;
			loopCount ++;
		}
		
		rallyPos = waves[0].spawnPos.position;
		
	}
	
	
	/// <summary>
	/// Waits until the tower is built, then spawns up to spawnTotalNumber heroes with no interval,
	/// one per frame. Waves that lack a prefab for the current upgrade level are skipped. Once the
	/// cap is reached, or while an upgrade is in progress, the remaining iterations do nothing.
	/// </summary>
	IEnumerator SpawnAllOnce(){
		while(!IsBuilt()){
			yield return null;
		}
		
		
		if(!haveAllSpawned){
			
			foreach(UnitSpawnWave wave in waves){
				if(wave.unitLevelPrefab[tempUpgradeLvl] == null){
					continue;
				}
				
				for(int i = 0; i < wave.spawnNumber; i++){
					if(trueSpawnNumber >= spawnTotalNumber || upgradeTemp){
						continue;
					}
					
					GameObject heroSpawned = ObjectPoolManager.Spawn(wave.unitLevelPrefab[tempUpgradeLvl], wave.spawnPos.position, Quaternion.identity);
					UnitHeroAttack hero = heroSpawned.GetComponent<UnitHeroAttack>();
					hero.holdPosTarget = this;
					allHeros.Add(hero);
					hero.thisUnit.SetFullHPTempByPercent(TechnicManager.instance.AddWarriorHPPercent(this));
					currentSpawnNumber ++;
					trueSpawnNumber ++;
					
					yield return null;
					
					MoveToInitRally(hero, wave, rallyPoses[i], i);
					
				}// for 
			}
			
			if(trueSpawnNumber >= spawnTotalNumber){
				haveAllSpawned = true;
			}
		} 
		
	}
	
	
	public override void Update () {
		base.Update();
		
		// The indicator animation starts once per setting session; SetClickRallyPoint clears
		// isShowIndicator when it handles the click.
		if(isSettingRallyPoint && !isShowIndicator){
			GameControl.instance.PlayIndicatorAnim(true);
			isShowIndicator = true;
		}
		
		if(isSettingRallyPoint && clickedTowerInGame == this){
			SetClickRallyPoint();
		}
			
	}
	
	
	void OnEnable()
	{
		allHeros.Clear();
		StopAllCoroutines();
		rallyPos = waves[0].spawnPos.position;
		DealWithTechnic();
	}

	void DealWithTechnic (){
		// The technic reduction is subtracted here and added back in OnDisable, so an
		// enable/disable pair leaves the interval unchanged as long as the reduction has the same
		// value both times.
		waves[0].spawnUnitInterval -= TechnicManager.instance.ReduceWarriorSpawnTime(this);
		StartCoroutine(CaculateUnion());
	}
	
	IEnumerator CaculateUnion(){
		
		yield return null;
		
		if(TechnicManager.instance.BarrackCanUnion(this)){
			Collider[] allInRangesTowers = Physics.OverlapSphere(transform.position, 3, 1<<LayerManager.LayerTower());
			if(allInRangesTowers != null && allInRangesTowers.Length > 1){
				bool isUnion = false;
				// For each other UnitHeroTower found nearby, the neighbour is forced to three
				// heroes. It keeps its first two target and rally slots, its third rally slot
				// copies the first, and haveAllSpawned is cleared so its spawner refills.
				for(int i = 0; i < allInRangesTowers.Length; i++){
					UnitHeroTower tempTower = allInRangesTowers[i].GetComponent<UnitHeroTower>();
					if(tempTower != null && tempTower != this){
						
						for(int j=0;j<3;j++){
							tempTower.autoSignTargets = new UnitCreep[3]{tempTower.autoSignTargets[0],tempTower.autoSignTargets[1],null};
						}
						
						tempTower.rallyPoses = new Vector3[3]{tempTower.rallyPoses[0],tempTower.rallyPoses[1],tempTower.rallyPoses[0]};
						tempTower.haveAllSpawned = false;
						tempTower.waves[0].spawnNumber = 3;
						tempTower.spawnTotalNumber = 3;
						isUnion = true;
					}
				}
				
				// This tower gets fresh three-slot arrays, so its rally slots hold zero vectors;
				// MoveToInitRally ignores them until a rally point has been saved.
				if(isUnion){
					spawnTotalNumber = 3;
					waves[0].spawnNumber = 3;
					haveAllSpawned = false;
					rallyPoses = new Vector3[spawnTotalNumber];
					 for(int i=0;i<3;i++){
						autoSignTargets = new UnitCreep[3];
					}
				}
			}
		}
		// The coroutines start only after the union check, so they see the final spawn counts.
		StartCoroutine("SpawnTowerUnit");
		StartCoroutine("ReBackToRally");
		StartCoroutine("AutoAssignSoilderTarget");
	}
	
	
	void OnDisable()
	{
		//Remove all soilier spawned regardless of buildingCompleted
		RemoveUnitWhenSold();
		//gives back the technic's cut of the spawn time, which the next OnEnable takes again
		waves[0].spawnUnitInterval += TechnicManager.instance.ReduceWarriorSpawnTime(this);
		
		currentSpawnNumber = 0;
		haveAllSpawned = false;
		haveSaveRallyPoint = false;
		
		trueSpawnNumber = 0;
		upgradeTemp = false;
	}
	
	
	/// <summary>
	/// Runs SpawnAllOnce to completion, then checks every frame whether heroes are missing. Each
	/// refill slot first waits spawnUnitInterval, so a lost hero comes back after that delay, and
	/// haveAllSpawned is recomputed after each pass.
	/// </summary>
	IEnumerator SpawnTowerUnit(){
		
		yield return StartCoroutine("SpawnAllOnce");
		
		while(true)
		{
			if(IsBuilt() && !haveAllSpawned){
				
				foreach(UnitSpawnWave wave in waves){
					if(wave.unitLevelPrefab[tempUpgradeLvl] == null){
						continue;
					}
					
					for(int i = 0; i < wave.spawnNumber; i++){
						yield return new WaitForSeconds(wave.spawnUnitInterval);
						
						if(trueSpawnNumber >= spawnTotalNumber || upgradeTemp){
							continue;
						}
						
						GameObject heroSpawned = ObjectPoolManager.Spawn(wave.unitLevelPrefab[tempUpgradeLvl], wave.spawnPos.position, Quaternion.identity);
						UnitHeroAttack hero = heroSpawned.GetComponent<UnitHeroAttack>();
						hero.holdPosTarget = this;
						allHeros.Add(hero);
						hero.thisUnit.SetFullHPTempByPercent(TechnicManager.instance.AddWarriorHPPercent(this));
						currentSpawnNumber ++;
						trueSpawnNumber ++;
						
						yield return null;
						
						MoveToInitRally(hero, wave, rallyPoses[i], i);
						
					}// for 
				}
				
				if(trueSpawnNumber >= spawnTotalNumber){
					haveAllSpawned = true;
				}
				else{
					haveAllSpawned = false;
				}
			}
			
			yield return null;
			
		}// while 
		
	}
	
	
	/// <summary>
	/// Only heroes still in allHeros are counted down, so a second call for the same hero changes
	/// nothing.
	/// </summary>
	public void  RemoveUnSpawnUnit(UnitHeroAttack hero){
		if(hero != null && allHeros.Contains(hero)){
			allHeros.Remove(hero);
			trueSpawnNumber -= 1;
			currentSpawnNumber -= 1;
			haveAllSpawned = false;
		}
	}
	
	
	/// <summary>
	/// Every backToRallyTime seconds, heroes farther than GetRange from the tower that are not
	/// force-moving and are in a normal state go to a point 75% of the range out along the
	/// tower-to-hero direction, at y 0. Example: with range 4, a hero 6 units east is sent 3 units
	/// east.
	/// </summary>
	IEnumerator ReBackToRally(){
			
		while(true){
			for(int i = 0; i < currentSpawnNumber; i++){
			
				if(i < allHeros.Count && allHeros[i].gameObject.activeInHierarchy
				&& Vector3.Distance(transform.position, allHeros[i].transform.position) > GetRange()
				&& !allHeros[i].thisUnit.ForceMoving
				&& !allHeros[i].thisUnit.InUnNormalState()
				){
					Vector3 moveNormalTowardPos = (allHeros[i].thisUnit.transform.position - transform.position).normalized;
					moveNormalTowardPos.y = 0;
					Vector3 tempPos = transform.position;
					tempPos.y = 0;
					allHeros[i].MoveSoldierToRally(tempPos + moveNormalTowardPos*GetRange()*0.75f);
				}
			
			}
			yield return new WaitForSeconds(backToRallyTime);
		}
		

	}
	
	// 对应士兵
	IEnumerator AutoAssignSoilderTarget(){
		
		while(true){
			attackInCreeps.Clear();
			
			LayerMask targetMask = GetTargetMask();
			
			
			// Candidates are creeps within 2.5 of rallyPos on the target mask that accept the
			// first hero as an attacker, sorted nearest-first to rallyPoses[0] by Compare.
			Collider[] allInRangeColliders = Physics.OverlapSphere(rallyPos, 2.5f, targetMask);
			if(allInRangeColliders.Length > 0){
				
				int loopCount = 0;
				while(loopCount < allInRangeColliders.Length){
					Collider collider = allInRangeColliders[loopCount];
					
					UnitCreep creep = collider.GetComponent<UnitCreep>();
					
					if(currentSpawnNumber > 0 && creep.TargetModeAvalible(allHeros[0].thisUnit))
					{
						attackInCreeps.Add(creep);
					}
					loopCount ++;
				}
				
				attackInCreeps.Sort(new System.Comparison<UnitCreep>(Compare));
				
			}
			
			// Each slot drops a target that has left the tower's range or the candidate list, and
			// an empty slot takes an unclaimed creep. A slot that repeats the previous slot's
			// target re-picks while more than one hero exists, which spreads heroes over several
			// creeps.
			int j = 0;
			while(j < spawnTotalNumber){
				if(j < autoSignTargets.Length && autoSignTargets[j] != null){
					if(attackInCreeps.Count == 0 || Vector3.Distance(autoSignTargets[j].transform.position, transform.position) > GetRange()){
						autoSignTargets[j] = null;
					}
				}
				
				if(j < autoSignTargets.Length){
					if(autoSignTargets[j]==null){
						autoSignTargets[j] = GetLastNotSameTarget();
					}else if(!attackInCreeps.Contains(autoSignTargets[j])){
						autoSignTargets[j]=null;
						autoSignTargets[j] = GetLastNotSameTarget();
					}else if(lastUnitCreep == autoSignTargets[j] && currentSpawnNumber > 1){
						autoSignTargets[j] = GetLastNotSameTarget();
					}
					
					lastUnitCreep = autoSignTargets[j];
				}
				
				j ++;
			}
			
			int i = 0;
			while(i < currentSpawnNumber){
				// Heroes force-moving toward a target on the hero move target layer keep it. Every
				// other hero takes its slot's target, and that creep's atkAi is pointed back at
				// the hero.
				if(!allHeros[i].thisUnit.ForceMoving || (allHeros[i].target.gameObject.layer != LayerManager.LayerHeroMoveTarget() && allHeros[i].thisUnit.ForceMoving)){
					allHeros[i].target = autoSignTargets[i];
					if(autoSignTargets[i]!=null && autoSignTargets[i].atkAi != null)
					{
						autoSignTargets[i].atkAi.SetTarget(allHeros[i].thisUnit);
					}
				}
				i ++;
			}
			
			yield return new WaitForSeconds(0.3f);
		}
		
		
		
	}
	
	/// <summary>
	/// Counts non-null entries that differ from the last counted one, so only adjacent repeats
	/// collapse: [A, A, B] gives 2 and [A, B, A] gives 3.
	/// </summary>
	private int GetAtkTargetCount(){
		tempCreep = null;
		int tempCount = 0;
		foreach(UnitCreep creep in autoSignTargets){
			if(creep != null && tempCreep != creep){
				tempCount ++;
				tempCreep = creep;
			}
		}
		return tempCount;
	}
	
	/// <summary>
	/// Returns the nearest candidate that no slot holds yet; if all are taken, the nearest
	/// candidate; null when there are none. Example: with candidates A (nearest) and B, and A
	/// already in a slot, it returns B.
	/// </summary>
	UnitCreep GetLastNotSameTarget(){
		notInAttackInCreeps.Clear();
		attackInCreeps.ForEach(delegate(UnitCreep obj){
			notInAttackInCreeps.Add(obj);
		});
		
		foreach(UnitCreep creep in autoSignTargets){
			if(creep != null){
				notInAttackInCreeps.Remove(creep);
			}
		}
		
		if(notInAttackInCreeps.Count > 0){
			return notInAttackInCreeps[0];
		}else if(attackInCreeps.Count > 0){
			return attackInCreeps[0];
		}
		
		return null;
	}
	
	public void LostAttackingListTarget(){
		for(int i = 0; i < autoSignTargets.Length; i ++){
			if(autoSignTargets[i] != null && autoSignTargets[i].atkAi != null){
				autoSignTargets[i].atkAi.LoseTarget();
			}
			autoSignTargets[i] = null;
		}
	}
	
	public LayerMask GetTargetMask () {
 		// Starts at 1, which is layer 0 only, and keeps that value when targetMode matches none of
 		// the three cases.
 		LayerMask tempLayerMask = 1;
		if(targetMode == _TargetMode.Hybrid){
			LayerMask mask = 1 << LayerManager.LayerCreep();
			LayerMask mask2 = 1 << LayerManager.LayerCreepF();
			tempLayerMask = mask | mask2;
		}
		else if(targetMode == _TargetMode.Air){
			tempLayerMask = 1 << LayerManager.LayerCreepF();
		}
		else if (targetMode == _TargetMode.Ground){
			tempLayerMask = 1 << LayerManager.LayerCreep();
		}
		return tempLayerMask;
		
	}
	
	
	
	/// <summary>
	/// Before a rally point is saved, heroes line up along x around the wave's rally transform at
	/// offsets -heroXDistance*spawnTotalNumber/2 + index*heroXDistance; with 3 heroes and spacing 1
	/// these are -1.5, -0.5 and 0.5.
	/// </summary>
	public void MoveToInitRally(UnitHeroAttack hero, UnitSpawnWave wave, Vector3 rallyPosition, int index){
		
		if(!haveSaveRallyPoint){
			Vector3 initRallyPosition = wave.rallyPos.position
			+ new Vector3(-heroXDistance*spawnTotalNumber / 2+ index*heroXDistance,
			0, 0);
			hero.MoveSoldierToRally(initRallyPosition);
		}else{
			hero.MoveSoldierToRally(rallyPosition);
		}
		
	}
	
	
	/// <summary>
	/// True only when all heroes have spawned, none is active, and no upgrade is in progress.
	/// </summary>
	private bool CheckAllDead(){
		bool allDead = true;
		if(upgradeTemp){
			return false;
		}
		
		if(haveAllSpawned){
			foreach(UnitHeroAttack hero in allHeros){
				if(hero.gameObject.activeInHierarchy){
					allDead = false;
					break;
				}
			}
		}else{
			return false;
		}
		
		return allDead;
	}
	
	
	/// <summary>
	/// A left click that hits terrain within 100 units moves rallyPos and the spread slot positions
	/// there. A slot outside GetRange pulls rallyPos back to the range edge toward the click. If
	/// something lies within 0.1 of that point, the slot is spread around it; otherwise a cross is
	/// shown and the method returns with setting mode still on.
	/// </summary>
	private void SetClickRallyPoint()
	{
		if(Input.GetMouseButtonDown(0))
		{
			Ray ray = Camera.main.ScreenPointToRay(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0f));
			RaycastHit hit;
			
			if(Physics.Raycast(ray, out hit, 100, 1 << LayerManager.LayerTerrain()))
			{
				rallyPos = hit.point;
			 	for(int i = 0; i < spawnTotalNumber; i ++){
					rallyPoses[i] = hit.point+ new Vector3(-heroXDistance*spawnTotalNumber / 2 
					 + i*heroXDistance, 0, 0);
					Vector3 dir = (rallyPos - this.transform.position).normalized;
					dir.y = 0;
				 	if(Vector3.Distance(rallyPoses[i], transform.position) > GetRange()){
					 rallyPos = transform.position + dir * GetRange();
					 if(Physics.OverlapSphere(rallyPos, 0.1f).Length > 0){
					 	rallyPoses[i] = rallyPos + new Vector3(-heroXDistance*spawnTotalNumber / 2 
						 + i*heroXDistance, 0, 0);
					 }else{
					 	GameMainUI2.Instance.ShowCross(rallyPos);
						return;
					 }
					}
				}
				
				
				GameMainUI2.Instance.ShowArrow(rallyPos);
				
				// Active heroes in a normal state walk to their slots; once the point is saved,
				// later spawns use rallyPoses instead of the wave layout.
				for(int i = 0; i < currentSpawnNumber; i ++){
					if(i < allHeros.Count && allHeros[i].gameObject.activeInHierarchy && !allHeros[i].thisUnit.InUnNormalState())
					{
						allHeros[i].MoveSoldierToRally(rallyPoses[i]);
					}
				 	haveSaveRallyPoint = true;
				}
				
				
				// Old targets are released so that assignment starts over around the new point.
				LostAttackingListTarget();
				
				UI.DisplayMessage(ScreenSkillManager.instance.messageItems[8]);
				
			}else if (Physics.Raycast(ray, out hit, 100, 1 << LayerManager.LayerGround())){
				GameMainUI2.Instance.ShowCross(hit.point);
			}
			isSettingRallyPoint = false;
			isShowIndicator = false;
			GameControl.instance.PlayIndicatorAnim(false);
			
		}
	}
	
	
	
	public void RemoveUnitWhenSold(){
		StopAllCoroutines();
		
		for(int i = 0; i < allHeros.Count; i ++){
			if(allHeros[i].thisUnit && allHeros[i].thisUnit.gameObject.activeInHierarchy){
				allHeros[i].thisUnit.UnSpawnSimple();
			}
			
		}
		allHeros.Clear();
	}

	/// <summary>
	/// lvl counts from 1, so level 2 uses prefab index 1. Each hero is unspawned and replaced by
	/// the new level's prefab at its old position, and upgradeTemp stops the spawners from adding
	/// heroes meanwhile.
	/// </summary>
	public void UpgradeSoidler(int lvl){
		
		if(waves.Length <= 0 || waves[0].unitLevelPrefab.Length <= 0 ){return;}
		
		tempUpgradeLvl = lvl - 1;
		upgradeTemp = true;
		int spawnedNumber = currentSpawnNumber;
		Vector3 []posGotOld = new Vector3[allHeros.Count];
		for(int i = 0; i < allHeros.Count; i ++){
			posGotOld[i] = allHeros[i].thisUnit.transform.position;
			allHeros[i].thisUnit.UnSpawnSimple();
		}
		
		allHeros.Clear();
		
		for(int i = 0; i< spawnedNumber; i++){
			GameObject heroSpawned = ObjectPoolManager.Spawn(waves[0].unitLevelPrefab[tempUpgradeLvl], posGotOld[i], Quaternion.identity);
			
			UnitHeroAttack hero = heroSpawned.GetComponent<UnitHeroAttack>();
			hero.holdPosTarget = this;
			allHeros.Add(hero);
		}
		
		upgradeTemp = false;
		haveAllSpawned = false;
	}
	
	
	/// <summary>
	/// Orders creeps by their distance to the first rally slot, nearest first.
	/// </summary>
	public int Compare(UnitCreep c1, UnitCreep c2)
	{
	    int result = 0;
		float d1 = Vector3.Distance(c1.transform.position, rallyPoses[0]);
		float d2 = Vector3.Distance(c2.transform.position, rallyPoses[0]);
		if(d1 < d2)
		{
			result = -1;
		}else if(d1 > d2)
		{
			result = 1;
		}
	    return result;
	}// Compare()
}
