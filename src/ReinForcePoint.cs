/*
 * Spawns a small squad of pooled soldier units around its own position, keeps them near it and
 * hands them creep targets, then unspawns itself. OnEnable resets state and starts four
 * coroutines: SpawnTowerUnit spawns the squad once from the waves at currentLvl, ReBackToRally
 * pulls strays back, AutoAssignSoilderTarget gives soldiers nearby creeps every 0.3 seconds, and
 * AutoUnSpawn removes everything after unSpawnTime once no soldier has a target. spawnList,
 * reinForcePos and autoSignTargets are indexed in parallel by soldier slot. Update unspawns the
 * point once every spawned unit is inactive, and OnDisable unspawns units and clears counters so
 * the pooled object starts fresh next time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ReinForcePoint : MonoBehaviour
{
	public int currentLvl = 0;
	public int spawnTotalNumber = 3;
	public float patrolRadius = 6;
	
	public int spawnCurrentNumber = 0;
	public UnitSpawnWave[] waves;
	public Vector3[] reinForcePos;
	public float backToRallyTime = 0.5f;
	public float unSpawnTime = 15;

	/// <summary>
	/// Lets the arrays be allocated only on the first Init, so their size stays at that call's
	/// spawnTotalNumber.
	/// </summary>
	bool assign = false;
	public List<UnitHeroAttack> spawnList = new List<UnitHeroAttack>();
	/// <summary>
	/// Refilled each assignment pass with creeps in patrolRadius, sorted nearest first; the Tmp
	/// list is scratch space for GetLastNotSameTarget.
	/// </summary>
	private List<UnitCreep> creepListInScene = new List<UnitCreep>();
	private List<UnitCreep> creepListInSceneTmp = new List<UnitCreep>();
	
	/// <summary>
	/// Slot i holds the creep assigned to spawnList[i].
	/// </summary>
	public UnitCreep[] autoSignTargets;
	public float spawnInterval = 3f;
	private bool spawnProccess = false;
	
	public static bool autoAssignAttackTarget;
	public static UnitHeroTower HTParent;
	
	/// <summary>
	/// Holds the target given to the previous slot in the current pass, so the next slot can be
	/// steered to a different creep.
	/// </summary>
	private UnitCreep target;
	private UnitCreep countTarget;
	
	private bool spawnComplete = false;

	public void Init()
	{					
		if (assign == false) {
			
			reinForcePos = new Vector3[spawnTotalNumber];
			autoSignTargets = new UnitCreep[spawnTotalNumber];
			assign = true;
			
		}
		
		spawnComplete=false;
		
		// Clears targets on every enable so a reused pooled object starts with none.
		for(int i=0;i< spawnTotalNumber;i++)
		{
			autoSignTargets[i]=null;
		}
		
	}
	
	IEnumerator SpawnAllOnce()
	{
		int s = 0;
		while(s < reinForcePos.Length)
		{
			// With y zeroed, each slot position lies at most one unit from the point horizontally.
			Vector3 p = Random.onUnitSphere;

			p.y = 0;
			reinForcePos[s] = transform.position + p;
			
			s= s + 1;
		}
		
		if (spawnComplete==false && spawnCurrentNumber<spawnTotalNumber){
			
			for(int wave_index = 0;wave_index<waves.Length;wave_index++){
				
				// Waves with no prefab at currentLvl are skipped; unitLevelPrefab needs an entry
				// at index currentLvl.
				if(waves[wave_index].unitLevelPrefab[currentLvl]!=null)
				{
					for(int spawnIndex=0;spawnIndex<waves[wave_index].spawnNumber;spawnIndex++)
					{
						// spawnTotalNumber caps the count across all waves: waves of 2 and 2 with
						// a total of 3 spawn 2, then 1.
						if(spawnCurrentNumber<spawnTotalNumber)
						{
							GameObject CloneObj = ObjectPoolManager.Spawn(waves[wave_index].unitLevelPrefab[currentLvl],
																										reinForcePos[spawnCurrentNumber],
																										Quaternion.identity);
							
							//keep all unit
							UnitHeroAttack unitHA = CloneObj.GetComponent<UnitHeroAttack>();
							unitHA.Reinit();
							// Each unit gets its slot position and this point as holdSupport.
							unitHA.ReinForcePos = reinForcePos[spawnCurrentNumber];
							unitHA.holdSupport = this;
							
							spawnList.Add(unitHA);
							
							spawnCurrentNumber++;
							spawn_number++;
						}else{
							break;
						}
						
						// Spawns one unit per frame.
						yield return null;
					}
				}else{
					continue;
				}
			}
			
			// Only a full squad sets spawnComplete; until then CheckAllDead returns false.
			if(spawnCurrentNumber>=spawnTotalNumber)
			{
				spawnComplete=true;
			}
		}
		
		yield return null;
	}
	
	public void Update ()
	{
		if(CheckAllDead())
		{
			ObjectPoolManager.Unspawn(gameObject);
		}
	}
	
	void Start()
	{
		// Fills the pool ahead of time with spawnNumber copies of each level's prefab in each
		// wave.
		foreach(UnitSpawnWave wave in waves)
		{
			foreach(GameObject unitPrefab in wave.unitLevelPrefab)
			{
				ObjectPoolManager.New(unitPrefab, wave.spawnNumber);
			}
		}
	}
	
	void OnEnable()
	{
		Init();
		
		spawnList.Clear();
		
		// Stops any old loops before starting new ones, so a re-enabled pooled object does not run
		// two copies.
		StopAllCoroutines();
		StartCoroutine("AutoUnSpawn");
		StartCoroutine("SpawnTowerUnit");
		StartCoroutine("ReBackToRally");
		StartCoroutine("AutoAssignSoilderTarget");
	}
	
	void OnDisable()
	{
		// Units are unspawned and counters reset, so the next enable spawns a new squad.
		RemoveUnitWhenUnSpawn();
		
		spawnCurrentNumber=0;
		spawnComplete=false;
		spawn_number=0;
		spawnInitProccess = false;
	}
	
	int spawn_number;
	bool spawnInitProccess = false;
	IEnumerator SpawnTowerUnit()
	{
		// The flag lets SpawnAllOnce run only once per enable.
		if(spawnInitProccess==false)
		{
			spawnInitProccess = true;
			yield return StartCoroutine("SpawnAllOnce");
		}
	}
	
	/// <summary>
	/// Lowers both counts with the list, so loops bounded by spawnCurrentNumber stay within
	/// spawnList.
	/// </summary>
	public void RemoveUnSpawnUnit(UnitHeroAttack uHA)
	{
		if(uHA!=null)
		if(spawnList.Contains(uHA))
		{
			spawnList.Remove(uHA);
			
			spawn_number--;
			spawnCurrentNumber--;
		}
	}
	
	IEnumerator ReBackToRally()
	{
		while (true) {
			// Checks one soldier per frame; one farther than patrolRadius from its slot position,
			// not force-moving and in a normal state is sent back.
			for(int i=0;i< spawnCurrentNumber;i++)
			{
				if(spawnList.Count > i)
					if (spawnList[i].gameObject.activeInHierarchy==true && 
						Vector3.Distance(reinForcePos[i],spawnList[i].transform.position)>patrolRadius &&
						spawnList[i].thisUnit.ForceMoving==false && 
						spawnList[i].thisUnit.InUnNormalState()==false) {
						//spawn distance = patrolRadius
						
						Vector3 dt = (spawnList[i].thisUnit.cachedTransform.position-reinForcePos[i]).normalized;
						
						dt.y = 0;
						
						Vector3 center = transform.position;
						center.y = 0;
						
						// With patrolRadius 6 the return point lies 4.8 units from the point's
						// center, in the direction from the slot position to the soldier.
						spawnList [i].MoveSoldierToReinForcePoint(center + dt*patrolRadius*0.8f);
				}
				
				yield return 0;
			}
			
			yield return new WaitForSeconds(backToRallyTime);
		}
	}
	
	IEnumerator AutoUnSpawn()
	{
		// After unSpawnTime seconds it waits frame by frame until no soldier has a target, then
		// removes units and itself.
		yield return new WaitForSeconds(unSpawnTime);
		
		while(CheckAttacking())
		{
			yield return 0;
		}

		RemoveUnitWhenUnSpawn();

		ObjectPoolManager.Unspawn(gameObject);
	}
	
	IEnumerator AutoAssignSoilderTarget()
	{
		while(true)
		{	
			//collect creeps in patrol range
			creepListInScene.Clear();
			
			LayerMask mask = GetTargetMask();
			Collider[] cols = Physics.OverlapSphere(transform.position, patrolRadius, mask);
			
			if(cols.Length>0)
			{
				foreach(Collider col in cols)
				{
					UnitCreep creep = col.GetComponent<UnitCreep>();
					// A creep is kept only if at least one soldier exists and TargetModeAvalible
					// accepts the first soldier.
					if(spawnCurrentNumber>0 && creep.TargetModeAvalible(spawnList[0].thisUnit))
					{
						creepListInScene.Add(creep);
					}
				}
				
				// Compare orders creeps by distance to the first slot position, nearest first.
				creepListInScene.Sort(Compare);
			}
			
			//assign null if creep is droped due to un-sight
			for(int i=0;i<spawnTotalNumber;i++)
			{
				if(i<autoSignTargets.Length){
				if(autoSignTargets[i]!=null)
				{
					// A held target is dropped when no creep is in range or it is beyond
					// patrolRadius from the point.
					if(creepListInScene.Count==0 || Vector3.Distance(autoSignTargets[i].transform.position,transform.position)>patrolRadius)
					{
						autoSignTargets[i]=null;
					}
				}
				
				if(autoSignTargets[i]==null)
				{
					// An empty slot gets the nearest creep no other slot holds, or the nearest
					// creep if all are taken.
					autoSignTargets[i] = GetLastNotSameTarget();
				}else
				{
					if(!creepListInScene.Contains(autoSignTargets[i]))
					{
						autoSignTargets[i] = null;
						autoSignTargets[i] = GetLastNotSameTarget();
					}else
					{
						// If this slot holds the same creep as the previous one and there is more
						// than one soldier, it is picked again to spread targets.
						if(target==autoSignTargets[i])
						{
							if(this.spawnCurrentNumber>1)
								autoSignTargets[i] = GetLastNotSameTarget();
						}		
					}					
					
				}
				
				
				target = autoSignTargets[i];
				}
			}
			
			//remeber all units attack order
			for(int i=0;i< spawnCurrentNumber;i++)
			{

				if(spawnList[i].thisUnit.ForceMoving==false)
				{
					spawnList[i].target = autoSignTargets[i];
					
					if(autoSignTargets[i]!=null && autoSignTargets[i].atkAi!=null)
					{
						autoSignTargets[i].atkAi.SetTarget(spawnList[i].thisUnit);
					}
				}
			}
			
			
			
			yield return new WaitForSeconds(0.3f);
		}
	}
	
	
	/// <summary>
	/// Counts non-null targets, merging only neighbouring duplicates: [A, A, B] gives 2 but [A, B,
	/// A] gives 3.
	/// </summary>
	private int GetAtkTargetCount()
	{
		countTarget=null;
		
		int count=0;
		
		foreach(UnitCreep a in autoSignTargets)
		{
			if(a!=null && countTarget!=a)
			{
				count++;
				countTarget = a;
			}
		}
		
		return count;
	}
	
	/// <summary>
	/// With scene creeps [C1, C2, C3] and slots holding C1 and C3 this returns C2; if all are held
	/// it returns C1, and with no creeps null.
	/// </summary>
	private UnitCreep GetLastNotSameTarget()
	{		
		
		creepListInSceneTmp.Clear();
		
		creepListInScene.ForEach(a=>{
				
				creepListInSceneTmp.Add(a);
				
		});
		
		foreach(UnitCreep h in autoSignTargets)
		{
			if(h!=null)
				creepListInSceneTmp.Remove(h);
		}
		
		if(creepListInSceneTmp.Count>0)
		{
			return creepListInSceneTmp[0];
		}else
		{
			if(creepListInScene.Count>0)
			{
				return creepListInScene[0];
			}else
			{
				return null;
			}
				
		}
		
	}
	
	/// <summary>
	/// Each targeted creep is told to lose its target before every slot is cleared.
	/// </summary>
	public void LostAttackingListTarget()
	{
		for(int i=0;i< autoSignTargets.Length;i++)
		{
			if(autoSignTargets[i]!=null)
			{
				autoSignTargets[i].atkAi.LoseTarget();
			}
			autoSignTargets[i] = null;
		}
	}
	
	public LayerMask GetTargetMask()
	{
		// Layer indices become bit flags and are OR'd so one overlap query finds both ground and
		// flying creeps.
		LayerMask creep = 1<<LayerManager.LayerCreep();
		LayerMask flyingCreep = 1<<LayerManager.LayerCreepF();
		
		return creep | flyingCreep;
	}
	
	public void MoveToInitRally(UnitHeroAttack unit, UnitSpawnWave wave, Vector3 pos)
	{
		unit.MoveSoldierToReinForcePoint(pos);
	}
	
	/// <summary>
	/// False until spawning is complete; then true only if no unit in spawnList is active, and an
	/// empty list counts as all dead.
	/// </summary>
	private bool CheckAllDead()
	{
		bool allDead=true;
		
		if(spawnComplete)
		{
			foreach(UnitHeroAttack h in spawnList)
			{
				if(h.gameObject.activeInHierarchy)
				{
					
					allDead=false;
					break;
				}
			}
		}else
		{
			return false;
		}
		
		
		return allDead;
	}
	
	public void RemoveUnitWhenUnSpawn()
	{
		// Stopping coroutines first keeps the loops that index spawnList from running after it is
		// cleared.
		StopAllCoroutines();
		
		for(int i=0;i<spawnList.Count;i++)
		{
			if(spawnList[i].thisUnit)
			if(spawnList[i].thisUnit.gameObject.activeInHierarchy)
			{
				spawnList[i].thisUnit.UnSpawnSimple();
			}
		}
		
		spawnList.Clear();
	}
	
	public bool CheckAttacking()
	{
		for(int i=0;i<spawnList.Count;i++)
		{
			if(spawnList[i].target!=null)
			{
				return true;
			}
		}
		
		return false;
	}
	
	public int Compare(UnitCreep a,UnitCreep b)
	{
		int com =0;
		
		// Never returns 0; equal distances give 1.
		if(Vector3.Distance(a.transform.position, reinForcePos[0]) < Vector3.Distance(b.transform.position,reinForcePos[0]))
			com = -1;
		else
			com =1;
		
		return com;
	}
}
