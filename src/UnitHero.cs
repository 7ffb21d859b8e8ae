/*
 * Drives a hero unit that follows either a plain waypoint list or a sectioned PathTD route, and
 * handles its animation clips, dashing, buffs, armor reduction, scoring and death. Awake registers
 * the clips on animation layers and pre-pools the effects, Start picks the physics layer, and one
 * of the Init overloads then sets the route, score value and move speed. Movement goes one step
 * per call through MoveToPoint: MoveWPMode advances WPCounter over wayPoints, while MovePathMode
 * walks each PathSection's subPath and bumps WPCounter when the section ends. Reaching the end
 * calls Score, which raises the static score and life events. Attack timing is shared with the
 * UnitHeroAttack component PS, whose cooldown, damage, range and attack offsets this class
 * rewrites.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UnitHero : Unit{
	
	
	public float moveSpeed=3f;
	
	public bool userControl=true;
	public float flightHeightOffset=3f;
	public float stunEffectOffset=1.8f;
	
	/// <summary>
	/// Static events raised by Score. onScoreE receives scoreValue, or -1 when the hero is reset
	/// instead of scored; onScoreDeductLifeE receives lifeCost in both cases.
	/// </summary>
	public delegate void ScoreHandler( int i );
	public static event ScoreHandler onScoreE;
	public delegate void ScoreDeductLifeHandler( int i );
	public static event ScoreDeductLifeHandler onScoreDeductLifeE;
	public delegate void ResourceGainHandler( GainResourcePos pos );
	public static event ResourceGainHandler onGainResourceE;

	/// <summary>
	/// Set by either Init overload and read through GetUnitID.
	/// </summary>
	private int unitID;
	public int GetUnitID(){	return unitID;	}
	
	/// <summary>
	/// Holds one slot by default; InitValue resizes it and keeps existing entries.
	/// </summary>
	public int[] value=new int[1];
	public int lifeCost=1;
	
	public bool heroNPC;
	public bool notHeroLayer;
	public bool Aggressive;
	public bool flying;
	
	public bool reset;
	public int scoreValue;
	
	public GameObject spawnUponDestroyed;
	public int spawnNumber;
	
	/// <summary>
	/// Taken from the same GameObject in Awake. SetAttackAnimation and PlayAttack read it without a
	/// null check, so the component must be there when they run.
	/// </summary>
	public UnitHeroAttack PS;
	
	//set while the hero walks to the place it was sent to (its move target) and fights nothing
	public bool ForceMoving;
	//set once the player has tapped the hero, so that his next tap sends it; selectedHero is the hero tapped last
	public bool selected;
	public static UnitHero selectedHero;
	//set while the hero faces a target within its reach
	public bool canAttack;
	//set when prioUnit has newly hit the hero, which then turns on it
	public bool hasPrioTarget;
	
	//a hero that can dash covers the way to a far target at dashSpeed, then waits dashCooldown to dash again
	public bool DashAble;
	public float dashSpeed=12f;
	public float dashCooldown=5f;
	/// <summary>
	/// The Time.time before which no new dash may start. Dashing at 10 s with dashCooldown 5 blocks
	/// dashes until 15 s.
	/// </summary>
	private float dashReadyTime;
	
	/// <summary>
	/// The current section of a PathTD route and the point list walked inside it. subPathID records
	/// which path id subPath was built for, and subPathCounter is the index of the next point to
	/// reach.
	/// </summary>
	protected PathSection sectionPath;
	protected int subPathID;
	protected int subPathCounter;
	protected List<Vector3> subPath=new List<Vector3>();
	
	/// <summary>
	/// Cleared by Dead when this hero dies.
	/// </summary>
	public static UnitHero heroMain;
	
	private Transform effectHit;
	
	/// <summary>
	/// When left at 1, Awake sets each move clip's speed to moveSpeed/2 (3 gives 1.5); any other
	/// value is used as the speed directly. Init later rescales the speed with it.
	/// </summary>
	public float moveAnimationModifier=1f;
	
	/// <summary>
	/// Calls base.Awake first, then ensures a collider and an Animation component exist. Clips go
	/// on layers so higher ones override lower ones: move 0 (loop), spawn and hit 1, dash 5, score
	/// 10, dead 20. Each effect prefab gets one pooled instance up front.
	/// </summary>
	public override void Awake(){
		base.Awake();
		
		SetSubClassInt(this);
		
		PS=gameObject.GetComponent<UnitHeroAttack>();
		
		
		// A small sphere collider is added only when the object has none, so that the hero can
		// still be hit or picked.
		if(gameObject.collider==null){
			SphereCollider collider= gameObject.AddComponent<SphereCollider>();
			collider.center=new Vector3(0f, 0, 0);
			collider.radius=0.25f; 
		}
		
		if(animationBody!=null){
			if(anim==null){
				anim=animationBody.GetComponent<Animation>();
				if(anim==null){
					anim=animationBody.AddComponent<Animation>();
				}
			}
			
			if(animationSpawn!=null && animationSpawn.Length>0){
				foreach(AnimationClip clip in animationSpawn){
					if(clip!=null){
						anim.AddClip( clip, clip.name );
						anim[clip.name].layer=1;
						anim[clip.name].wrapMode=WrapMode.Once;
					}
				}
			}
			
			if(animationMove!=null && animationMove.Length>0){
				foreach(AnimationClip clip in animationMove){
					if(clip!=null){
						anim.AddClip( clip, clip.name );
						anim[clip.name].layer=0;
						anim[clip.name].wrapMode=WrapMode.Loop;
						if(moveAnimationModifier==1f)	anim[clip.name].speed=moveSpeed/2f;
						else 							anim[clip.name].speed=moveAnimationModifier;
					}
				}
			}
			
			if(animationHit!=null && animationHit.Length>0){
				foreach(AnimationClip clip in animationHit){
					if(clip!=null){
						anim.AddClip( clip, clip.name );
						anim[clip.name].layer=1;
						anim[clip.name].wrapMode=WrapMode.Once;
					}
				}
			}
			
			if(animationDead!=null && animationDead.Length>0){
				foreach(AnimationClip clip in animationDead){
					if(clip!=null){
						anim.AddClip( clip, clip.name );
						// Layer 20 is above attack (5) and score (10), so the death clip wins over
						// anything still playing.
						anim[clip.name].layer=20;
						anim[clip.name].wrapMode=WrapMode.Once;
					}
				}
			}
			
			
			if(animationScore!=null && animationScore.Length>0){
				foreach(AnimationClip clip in animationScore){
					if(clip!=null){
						anim.AddClip( clip, clip.name );
						anim[clip.name].layer=10;
						anim[clip.name].speed=0.3f;
					}
				}
			}
			
			if(animationDash!=null){
				anim.AddClip( animationDash, animationDash.name );
				anim[animationDash.name].layer=5;
			}
		}
		
		if(spawnEffect!=null){
			ObjectPoolManager.New(spawnEffect, 1);
		}
		
		if(deadEffect!=null){
			ObjectPoolManager.New(deadEffect, 1);
		}
		
		if(hitEffect!=null){
			ObjectPoolManager.New(hitEffect, 1);
		}
	}
	
	/// <summary>
	/// Picks the layer before base.Start runs. Flying takes precedence; a non-flying hero with
	/// notHeroLayer keeps whatever layer it already has.
	/// </summary>
	public override void Start () {
		if(!flying){
			if(!notHeroLayer){
				if(!userControl)	gameObject.layer=LayerManager.LayerHero();
				else				gameObject.layer=LayerManager.LayerHeroUserControl();
			}
		}
		else{
			gameObject.layer=LayerManager.LayerHeroF();
		}
		
		base.Start();
		PlayIdle();
	}
	
	
	public void SetMoveSpeed(float v){
		moveSpeed=v;
	}
	public void AddMoveSpeed(float v){
		moveSpeed+=v;
	}
	
	/// <summary>
	/// Sets the full HP to the default plus HP rather than adding to the current full HP. With a
	/// default of 100, calling AddHP(50) twice gives 150, not 200. It also heals to full.
	/// </summary>
	public void AddHP(float HP){
		HPAttribute.full=HPAttribute.fullHPDefault+HP;
		HPAttribute.current=HPAttribute.full;
	}
	
	//raises the full hit points by the share (0.25 a quarter more) until it is set again, and heals the unit to them
	public void SetFullHPTempByPercent(float percent){
		HPAttribute.full=HPAttribute.fullHPDefault*(1f+percent);
		HPAttribute.current=HPAttribute.full;
	}
	
	public bool DashCoolingDown{
		get{ return Time.time<dashReadyTime; }
	}
	
	//dashes at the target until it reaches its body, unless the hero cannot dash now
	public void ApplyDash(Unit target){
		if(!DashAble || DashCoolingDown || dashing || target==null)	return;
		dashReadyTime=Time.time+dashCooldown;
		StartCoroutine(DashRoutine(target));
	}
	
	/// <summary>
	/// Each frame it steps toward the target at dashSpeed, staying at its own height, and turns to
	/// face it. It stops when it comes within the target's beenAttackedRadious (at least 0.15), or
	/// when the target vanishes, the hero dies or it enters an abnormal state. At dashSpeed 12 and
	/// a frame of 0.02 s, a step is 0.24, capped by the remaining distance so it never overshoots.
	/// </summary>
	IEnumerator DashRoutine(Unit target){
		dashing=true;
		PlayDash();
		while(target!=null && target.gameObject.activeInHierarchy && !dead && !InUnNormalState()){
			Vector3 point=target.cachedTransform.position;
			point.y=cachedTransform.position.y;
			float distance=Vector3.Distance(point, cachedTransform.position);
			if(distance<=Mathf.Max(0.15f, target.beenAttackedRadious))	break;
			
			cachedTransform.rotation=Quaternion.LookRotation(point-cachedTransform.position);
			cachedTransform.Translate((point-cachedTransform.position).normalized*Mathf.Min(distance, dashSpeed*Time.deltaTime), Space.World);
			yield return null;
		}
		// Reached on every way out of the loop, so a later ApplyDash is not blocked by a stale
		// flag.
		dashing=false;
	}
	
	public void SetLifeCost(int i){
		lifeCost=i;
	}
	
	public void SetValue(int[] v){
		value=v;
	}
	/// <summary>
	/// Resizes value and keeps the existing prefix. [5] resized to length 3 becomes [5,0,0], and a
	/// shorter length truncates it. The array is untouched when the length already matches.
	/// </summary>
	public void InitValue(int length){
		if(value.Length!=length){
			int[] newValue=new int[length];
			for(int k=0; k<length; k++){
				if(k<value.Length)	newValue[k]=value[k];
				else				newValue[k]=0;
			}
			value=newValue;
		}
	}
	
	
	
	
	/// <summary>
	/// Sets up waypoint mode and restarts the route at counter 0. Unlike the PathTD overload, it
	/// spawns no spawn effect but does start the move clip.
	/// </summary>
	public void Init(List<Vector3> wpList, int iD, int score){
		base.Init();
		
		SetWPCounter(0);
		sectionPath=null;
		unitID=iD;
		
		scoreValue=score;
		
		wayPoints=wpList;
		
		usePath=true;
		
		// The flight offset is added to the current position, so the hero must already be placed
		// at ground level.
		if(flying)	transform.position+=new Vector3(0, flightHeightOffset, 0);
		
		// A hero flagged stopMoving keeps its current speed instead of taking moveSpeed.
		if(!stopMoving)		currentMoveSpeed=moveSpeed;
		
		
		if(anim!=null && animationMove!=null && animationMove.Length>0){
			foreach(AnimationClip clip in animationMove){
				// Move clips play at the larger of base and effective speed times the modifier.
				// moveSpeed 3 with modifier 1 gives speed 3.
				anim[clip.name].speed= Mathf.Max(moveSpeed, GetMoveSpeed())*moveAnimationModifier;
			}
		}
		
		PlaySpawn();
		PlayMove();
	}
	/// <summary>
	/// Sets up route mode: pathTD supplies the sections, and usePath is false here.
	/// </summary>
	public void Init(PathTD path, int iD, int score){
		base.Init();
		
		SetWPCounter(0);
		sectionPath=null;
		unitID=iD;
		
		scoreValue=score;
		
		pathTD=path;
		
		usePath=false;
		
		if(flying)	transform.position+=new Vector3(0, flightHeightOffset, 0);
		
		if(!stopMoving)		currentMoveSpeed=moveSpeed;
		
		
		if(anim!=null && animationMove!=null && animationMove.Length>0){
			foreach(AnimationClip clip in animationMove){
				anim[clip.name].speed= Mathf.Max(moveSpeed, GetMoveSpeed())*moveAnimationModifier;
			}
		}
		
		if(spawnEffect!=null){
			ObjectPoolManager.Spawn(spawnEffect, transform.position, Quaternion.identity);
		}
		
		PlaySpawn();
	}
	
	
	/// <summary>
	/// Re-runs the base init and replays the spawn, but keeps the current route, counters and score
	/// value. The flight offset is added again to the current position.
	/// </summary>
	public void InitReset(){
		base.Init();
		
		if(flying)	transform.position+=new Vector3(0, flightHeightOffset, 0);
		
		if(!stopMoving)		currentMoveSpeed=moveSpeed;
		
		
		if(spawnEffect!=null){
			ObjectPoolManager.Spawn(spawnEffect, transform.position, Quaternion.identity);
		}
		
		PlaySpawn();
		PlayMove();
	}
	
	/// <summary>
	/// Uses the first entry of pathTD.ࡉ when a PathTD is set. Otherwise it uses wayPoints[0] facing
	/// wayPoints[1], which needs at least two waypoints. Clearing the counter and sectionPath
	/// restarts the route from its first section or point.
	/// </summary>
	public void WarpBackToSpawnPoint(){
		if(pathTD!=null){
			transform.position=pathTD.ࡉ[0].position;
			transform.rotation=pathTD.ࡉ[0].rotation;
		}
		else{
			transform.position=wayPoints[0];
			transform.rotation=Quaternion.LookRotation(wayPoints[1]-wayPoints[0]);
		}
		
		if(flying)	transform.position+=new Vector3(0, flightHeightOffset, 0);
		
		SetWPCounter(0);
		sectionPath=null;
	}
	
	/// <summary>
	/// The dead check stops a second call from counting the failure twice. The delayed unspawn
	/// waits for the death clip.
	/// </summary>
	public void Dead(){
		if(dead)	return;
		dead=true;
		
		if(heroMain==this)	heroMain=null;
		
		if(deadEffect!=null){
			ObjectPoolManager.Spawn(deadEffect, transform.position, Quaternion.identity);
		}
		
		float time=PlayDead();
		// Unity cannot start a coroutine on an inactive object, so an inactive hero skips the
		// delayed unspawn.
		if(gameObject.activeInHierarchy)	StartCoroutine(Unspawn(time));
		
		GameMainUI2.FailedCount++;
	}
	
	
	
	
	
	
	public override void Update () {
		base.Update();
	}
	
	
	
	/// <summary>
	/// Waits one frame, then restores a saved route state in a single step: mode, counter, section,
	/// and the position inside the section's subPath.
	/// </summary>
	public IEnumerator ResumeParentPath(bool useWP, List<Vector3> wpList, int wpCounter, PathSection sectionPath, List<Vector3> subPathList, int subPathID, int subPathCounter) {
		yield return null;
		
		usePath=useWP;
		WPCounter=wpCounter;
		wayPoints=wpList;
		this.sectionPath=sectionPath;
		
		subPath=subPathList;
		this.subPathID=subPathID;
		this.subPathCounter=subPathCounter;
	}
	
	
	
	/// <summary>
	/// Takes the section's own point list and restarts at its first point.
	/// </summary>
	private void GetSubPath(){
	    subPath=sectionPath.GetSectionPath();
		subPathID=sectionPath.GetPathID();
		
		subPathCounter=0;
	}
	
	/// <summary>
	/// Records the new path id first so the search is not repeated on every call. It then searches
	/// from one grid cell ahead of the hero to the last point of the current subPath on the child's
	/// node graph, and hands the result to SetSubPath.
	/// </summary>
	private void SearchSubPath(){
		subPathID=sectionPath.GetPathID();
		
		Vector3 beginPos=transform.TransformPoint(0, 0, BuildManager.GetGridSize());
		PathFinderTD.GetPath(beginPos, subPath[subPath.Count-1], sectionPath.Child.GetNodeGraph(), SetSubPath);
	}
	
	/// <summary>
	/// Scans every point and keeps the last one lying within one grid cell of the hero. If the
	/// point after it is also that close, it starts there instead. With gridSize 1 and points 2 and
	/// 3 both closer than 1, the counter ends at 3. When no point is close, the counter stays 0.
	/// </summary>
	public void SetSubPath(List<Vector3> newPath){
		subPath=newPath; //-> Auto path finding to the next path node collection will serve as a bridge to connect two paths section
		subPathCounter=0;
		
		float gridSize=BuildManager.GetGridSize();
		for(int i=0; i<newPath.Count; i++){
			if(Vector3.Distance(newPath[i], transform.position) < gridSize ){
				if(newPath.Count > i+1 && Vector3.Distance(newPath[i+1], transform.position) < gridSize){
					subPathCounter=i+1;// This let the move function skip to next node
				}
				else {
					subPathCounter=i;
				}
			}
		}
	}
	
	/// <summary>
	/// With no current section, it takes section WPCounter from the route, or ends the route once
	/// the counter passes the last section. It then moves toward the current subPath point. On
	/// arrival it advances, and once the subPath is used up it moves WPCounter on and drops the
	/// section, so the next call loads the following one.
	/// </summary>
	private void MovePathMode(){
		if(sectionPath==null){
			if(pathTD==null)	return;
			
			List<PathSection> path=pathTD.GetPath();
			if(WPCounter < path.Count){
				sectionPath=path[WPCounter];
				GetSubPath();
			}
			else						ReachFinalWayPoint();
		}
		
		if(sectionPath!=null){
			
			// A different id means the section's path has changed since subPath was built, so a
			// bridging path is searched.
			if(subPathID!=sectionPath.GetPathID()){
				SearchSubPath();
			}
			
			if( MoveToPoint(subPath[subPathCounter]) ){
				if(flying && subPathCounter==0){
					subPathCounter=subPath.Count+1;//Fly straight to next destination for air unit
				}
				else{
					subPathCounter+=1;
				}
				
				if(subPathCounter >= subPath.Count){
					WPCounter+=1;
					
					sectionPath=null;
				}
			}
		}
	}
	
	
	/// <summary>
	/// Each arrival moves WPCounter to the next waypoint; past the last one the route is finished.
	/// </summary>
	private void MoveWPMode () {
		if(WPCounter < wayPoints.Count){
			if( MoveToPoint(wayPoints[WPCounter]) ){
				WPCounter+=1;
			}
		}
		else{
			ReachFinalWayPoint();
		}
	}
	
	
	/// <summary>
	/// Returns true without moving once within 0.15 of the point, otherwise false. Turning only
	/// happens while the speed is above 0. The step is capped at the remaining distance, so the
	/// hero never overshoots: speed 3, a 0.02 s frame and mSM 1 give 0.06 per call.
	/// </summary>
	public override bool MoveToPoint(Vector3 nextPoint ){
		if(flying)	nextPoint+=new Vector3(0, flightHeightOffset, 0);
		
		float distance=Vector3.Distance( nextPoint, transform.position );
		
		if(distance <0.15f){
			return true;
		}
		
		if(GetMoveSpeed() > 0){
			Quaternion rotation=Quaternion.LookRotation( nextPoint-transform.position );
			transform.rotation=Quaternion.Slerp(transform.rotation, rotation, turnSpeed*Time.deltaTime);
		}	
		
		Vector3 heading=(nextPoint-transform.position).normalized;
		transform.Translate(heading * Mathf.Min(distance, GetMoveSpeed () * Time.deltaTime *mSM ), Space.World );
		
		return false;
	}
	
	
	/// <summary>
	/// The scored flag makes the end of the route count only once.
	/// </summary>
	private void ReachFinalWayPoint () {
		if(scored)	return;
		
		Score();
	}	
	
	
	/// <summary>
	/// With reset, the hero warps back to the start, reports -1 and costs lifeCost, and keeps
	/// running with scored still false, so it can reach the end again. Otherwise it is marked
	/// scored, plays the score clip and is unspawned once the clip ends.
	/// </summary>
	public void Score(){
		if(reset){
			WarpBackToSpawnPoint();
			if(onScoreE!=null) onScoreE( -1 );
			if(onScoreDeductLifeE!=null) onScoreDeductLifeE(lifeCost);
		}
		else{
			scored=true;
			
			if(scoreEffect!=null){
				ObjectPoolManager.Spawn(scoreEffect, transform.position, Quaternion.identity);
			}
			
			float time=PlayScore();
			StartCoroutine(Unspawn(time));
			
			if(onScoreE!=null) onScoreE( scoreValue );
			if(onScoreDeductLifeE!=null) onScoreDeductLifeE(lifeCost);
		}
	}
	
	
	
	
	public GameObject spawnEffect, deadEffect, scoreEffect, hitEffect;
    public GameObject stunEffect;public GameObject stunEffectObj;
	
	/// <summary>
	/// Shows idle and spawns the star effect. The effect prefab must have a child named StunStars,
	/// which is raised to stunEffectOffset.
	/// </summary>
	public void Stunned(){
		PlayIdle();
		
		if(stunEffect!=null){
			stunEffectObj=ObjectPoolManager.Spawn(stunEffect, transform.position, Quaternion.identity);
			stunEffectObj.transform.Find("StunStars").localPosition=Vector3.up*stunEffectOffset;
		}
	}
	
	/// <summary>
	/// Restores the move clip and returns the star effect to the pool.
	/// </summary>
	public void Unstunned(){
		PlayMove();
		
		if(stunEffectObj!=null){
			ObjectPoolManager.Unspawn(stunEffectObj);
			stunEffectObj=null;
		}
	}
	
	
	public GameObject attackEffect; public Transform attackEftPos;
	public GameObject[] attackEffects;
	public Transform[] attackEftPosS;
	
	public GameObject animationBody;
	public AnimationClip[] animationSpawn;
	public AnimationClip[] animationMove;
	public AnimationClip[] animationHit;
	public AnimationClip[] animationDead;
	public AnimationClip[] animationScore;
	public AnimationClip animationDash;
	
	public AnimationClip[] animationAttack; 
	/// <summary>
	/// Set through SetIdleAnimation; PlayIdle and StopAnimation do nothing until it is.
	/// </summary>
	private AnimationClip aniIdle;
	
	public void SetAttackAnimation(AnimationClip anim){
		AnimationClip[] anims=new AnimationClip[1];
		anims[0]=anim;
		SetAttackAnimation( anims );
	}
	/// <summary>
	/// Adds each attack clip on layer 5 to play once. When PS.cooldown is shorter than a clip, the
	/// clip is sped up so its length plus 0.2 fits the cooldown: a 1.5 s clip with cooldown 1 gets
	/// speed 1.7 and plays in about 0.88 s. Each attack offset is multiplied by the clip's played
	/// duration. i advances per clip but stops at the last offset index.
	/// </summary>
	public void SetAttackAnimation(AnimationClip[] anims){
		animationAttack=anims;
		
		if(animationBody==null)	return;
		
		if(anim==null){
			anim=animationBody.GetComponent<Animation>();
			if(anim==null){
				anim=animationBody.AddComponent<Animation>();
			}
		}
		
		if(anim!=null && animationAttack!=null && animationAttack.Length>0){
			
			int i = 0;
			foreach(AnimationClip clip in animationAttack){
				anim.AddClip( clip, clip.name );
				anim[clip.name].layer=5;
				anim[clip.name].wrapMode=WrapMode.Once;
				
				if(PS.cooldown<anim[clip.name].length){
					anim[clip.name].speed=( anim[clip.name].length+0.2f )/PS.cooldown;
					
					if(PS.aniAttackTimeOffsets.Length >0){
						PS.aniAttackTimeOffsets[i]*=anim[clip.name].length/anim[clip.name].speed;
					}else{
						PS.aniAttackTimeOffset*=anim[clip.name].length/anim[clip.name].speed;
					}
				}
				else{
					if(PS.aniAttackTimeOffsets.Length >0){
						PS.aniAttackTimeOffsets[i]*=anim[clip.name].length;
					}else{
						PS.aniAttackTimeOffset*=anim[clip.name].length;
					}
				}
				
				if(i<PS.aniAttackTimeOffsets.Length-1)	i++;
			}
		}
	}
	
	
	public void SetIdleAnimation(AnimationClip anim){
		aniIdle=anim;
		
		if(this.anim!=null){
			this.anim.AddClip( aniIdle, aniIdle.name );
			this.anim[aniIdle.name].layer=0;
			this.anim[aniIdle.name].wrapMode=WrapMode.Loop;
		}
	}
	
	public void StopAnimation(){
		if(anim!=null && aniIdle!=null){
			anim.CrossFade( aniIdle.name );
		}
	}
	
	public void StopAllAnim(){
		if(anim!=null)	anim.Stop();
	}
	
	public void ResumeAnimation(){
		PlayMove();
	}
	
	
	
	/// <summary>
	/// Refuses while the target is dead or an attack is still running. When atkFlyAnimID is set,
	/// PS.target is cast to UnitCreep and a flying target gets that clip. The chosen index also
	/// selects the effect, effect position, hit offset and, with several clips, the sound.
	/// </summary>
	public bool PlayAttack(){
		if(PS.target.IsDead() || attacking)	return false;
		
		if(anim!=null && animationAttack!=null){
			
			int i = 0;
			if(PS.atkFlyAnimID >=0){
				if( (PS.target as UnitCreep).flying ){
					i=PS.atkFlyAnimID;
				}
				else{
					i=UnityEngine.Random.Range(0, animationAttack.Length-1);
				}
			}
			else{
				i=UnityEngine.Random.Range(0, animationAttack.Length);
			}
			anim.CrossFade( animationAttack[i].name, 0.2f);
			
			if(PS.aniAttackTimeOffsets.Length >0){
				if(attackEffects.Length >0){
					attackEffect=attackEffects[i];
					attackEftPos=attackEftPosS[i];
				}
				PS.aniAttackTimeOffset=PS.aniAttackTimeOffsets[i];
			}
			
			if(animationAttack.Length>1)	PS.atkSoundIndex=i;
			else 							PS.atkSoundIndex=UnityEngine.Random.Range(0, PS.attackSound.Length);
			
			// Starting and stopping by name lets a new attack cancel the previous timer. attacking
			// then stays true for the played length, for example 1.5/1.7 ≈ 0.88 s.
			StopCoroutine("WaitAttackTime");
			StartCoroutine("WaitAttackTime", animationAttack[i].length / anim[animationAttack[i].name].speed );
			
			
			return true;
		}
		return false;
	}
	
	public void StopAttack(){
		if(anim!=null && animationAttack!=null && animationAttack.Length>0){
			foreach(AnimationClip clip in animationAttack){
				anim.Stop(clip.name);
			}
		}
	}
	
	IEnumerator WaitAttackTime(float waitTime) {
		attacking=true;

		yield return new WaitForSeconds ( waitTime );
		
		attacking=false;
	}
	
	
	public void PlayMove(){
		if(anim!=null && animationMove!=null && animationMove.Length>0){
			anim.CrossFade( animationMove[ UnityEngine.Random.Range(0, animationMove.Length) ].name, 0.1f );
		}
	}
	
	public void PlayDash(){
		if(anim && animationDash){
			anim.CrossFade(animationDash.name);
		}
	}
	
	/// <summary>
	/// Picks a random move clip and crossfades only if that clip is not already playing, so
	/// repeated calls do not restart the walk. It is skipped while stunned.
	/// </summary>
	public void CheckAndMove(){
		if(anim!=null && animationMove!=null && animationMove.Length>0 && !stunned){
			int rng=UnityEngine.Random.Range(0, animationMove.Length);
			if(!anim.IsPlaying( animationMove[rng].name )){
				anim.CrossFade( animationMove[rng].name , 0.1f);
			}
		}
	}
	
	
	public void PlayIdle(){
		if(anim!=null && aniIdle!=null && !stunned && !dead){
			anim.CrossFade( aniIdle.name, 0.1f );
		}
	}
	
	public bool IsPlayAnim(string name){
		return anim.IsPlaying( name );
	}
	
	
	
	public AudioClip[] foucsUnit;
	/// <summary>
	/// The integer Random.Range(0, 3) yields 0 to 2, so a focus sound plays about two times in
	/// three.
	/// </summary>
	public void PlayFocus(){
		if(foucsUnit.Length >0 && UnityEngine.Random.Range(0, 3)>0)	AudioManager.PlaySound(foucsUnit[ UnityEngine.Random.Range(0, foucsUnit.Length) ], transform.position);
	}
	
	
	
	
	public float dynamicOffset;
	IEnumerator DebugPlay () {
		yield return null;
	}
	
	
	public void PlaySpawn(){
		if(anim!=null && animationSpawn!=null && animationSpawn.Length>0){
			anim.CrossFade( animationSpawn[ UnityEngine.Random.Range(0, animationSpawn.Length-1) ].name );
		}
		
		if(audioSpawn!=null){
			AudioManager.PlaySound(audioSpawn, transform.position);
		}
	}
	
	public bool IsPlayMove(){
		return anim.IsPlaying( animationMove[0].name );
	}
	
	public bool IsPlayAtk(){
		return anim.IsPlaying( animationAttack[0].name );
	}
	
	
	/// <summary>
	/// The hitting flag stops hits from restarting the clip until it ends. The hit effect is
	/// parented to the hero so it follows it.
	/// </summary>
	public void PlayHit(){
		if(hitting) return;
		
		if(anim!=null && animationHit!=null && animationHit.Length>0){
			int i=UnityEngine.Random.Range(0, animationHit.Length-1);
			anim.CrossFade( animationHit[i].name );
			StartCoroutine(WaitHittingTime( animationHit[i].length));
		}
		
		if(audioHit!=null){
			AudioManager.PlaySound(audioHit, transform.position);
		}
		
		if(hitEffect!=null){
			effectHit=ObjectPoolManager.Spawn(hitEffect, transform.position+Vector3.up*0.5f, Quaternion.identity).transform;
			effectHit.parent=transform;
		}
	}
	IEnumerator WaitHittingTime(float waitTime) {
		hitting=true;
		
		yield return new WaitForSeconds ( waitTime );
		effectHit=null;
		hitting=false;
	}
	
	private string playingDeadAni=string.Empty;
	/// <summary>
	/// Stops every clip, then plays the death clip given by deathAniID or a random one. It returns
	/// that clip's length (0 when there is none), which Dead uses to delay the unspawn.
	/// </summary>
	public float PlayDead(){
		float duration=0;
		
		if(anim!=null)	anim.Stop();
		
		if(anim!=null && animationDead!=null && animationDead.Length>0){
			
			int i=0;
			if(deathAniID>=0)	i=deathAniID;
			else 				i=UnityEngine.Random.Range(0, animationDead.Length);
			
			playingDeadAni=animationDead[i].name;
			anim.CrossFade( playingDeadAni, 0.3f, PlayMode.StopAll);
			
			duration=animationDead[i].length;
		}
		
		dead=true;
		
		if(audioDead!=null && UnityEngine.Random.Range(0,1)<0.8f){
			AudioManager.PlaySound(audioDead, transform.position);
		}
		
		return duration;
	}
	
	
	/// <summary>
	/// Plays the first score clip and returns its length, or 0 when there is none, for Score's
	/// delayed unspawn.
	/// </summary>
	public float PlayScore(){
		float duration=0;
		
		if(anim!=null && animationScore!=null && animationScore.Length>0){
			anim.CrossFade( animationScore[0].name );
			duration=animationScore[0].length;
		}
		
		return duration;
	}
	
	
	
	
	public AudioClip audioSpawn, audioHit, audioDead, audioScore;
	
	
	
	/// <summary>
	/// The active buffs. A regeneration routine keeps running only while its buff stays in this
	/// list.
	/// </summary>
	List<BuffStat> buffStat=new List<BuffStat>();
	
	/// <summary>
	/// Ignores a buff already present, and scales PS values by it: damage 10 with damageBuff 0.2
	/// becomes 12, and cooldown 2 with cooldownBuff 0.25 becomes 1.5. UnBuff divides by the same
	/// factors.
	/// </summary>
	public void Buff(BuffStat newEffect){
		if(buffStat.Contains(newEffect))	return;
		
		buffStat.Add(newEffect);
		
		if(PS!=null){
			PS.damage=PS.damage*(1f+newEffect.damageBuff);
			PS.range =PS.range *(1f+newEffect.rangeBuff);
			PS.cooldown=PS.cooldown*(1f-newEffect.cooldownBuff);
		}
		
		if(newEffect.regenHP>0)  StartCoroutine( RegenHPRoutine(newEffect) );
	}
	
	/// <summary>
	/// Removes only the first buff with this ID and undoes its scaling on PS.
	/// </summary>
	public void UnBuff(int ID){
		BuffStat effectTarget;
		for(int i=0; i<buffStat.Count; i++){
			effectTarget=buffStat[i];
			if(effectTarget.ID==ID){
				
				if(PS!=null){
					PS.damage=PS.damage/(1f+effectTarget.damageBuff);
					PS.range =PS.range/(1f+effectTarget.rangeBuff);
					PS.cooldown=PS.cooldown/(1f-effectTarget.cooldownBuff);
				}
				
				buffStat.RemoveAt(i);
				break;
			}
		}
	}
	
	
	
	/// <summary>
	/// Heals regenHP per second, spread over frames, until the buff is removed.
	/// </summary>
	IEnumerator RegenHPRoutine(BuffStat newEffect){
		while(buffStat.Contains(newEffect)){
			GainHP(Time.deltaTime*newEffect.regenHP);
			yield return null;
		}
	}
	
	
	
	
	
	
	/// <summary>
	/// Replaces the current reduction of the given type instead of adding to it. ArmorReset then
	/// clears both kinds after duration.
	/// </summary>
	public void AbilityArmorReduc(float amount, _ModifierType type, float duration){
		if(type==_ModifierType.percentage){
			armorReductionPercentage=amount;
		}
		else if(type==_ModifierType.value){
			armorReductionPoint=amount;
		}
		
		StartCoroutine( ArmorReset(duration) );
	}
	
	IEnumerator ArmorReset(float duration){
		yield return new WaitForSeconds(duration);
		
		armorReductionPercentage=0;
		armorReductionPoint=0;
	}
	
	
	
	/// <summary>
	/// Releases PS's move target and hold links and the stun effect at once. It then waits for the
	/// death or score clip before returning the hero to the pool.
	/// </summary>
	IEnumerator Unspawn(float duration){
		if(PS!=null){
			if(PS.moveTargetObj!=null)	PS.UnSpawnTargetObj();
			if(PS.holdSupport!=null)			PS.holdSupport.RemoveUnSpawnUnit(PS);
			if(PS.holdPosTarget!=null)			PS.holdPosTarget.RemoveUnSpawnUnit(PS);
		}
		
		if(stunEffectObj!=null)	{
			ObjectPoolManager.Unspawn(stunEffectObj);
			stunEffectObj=null;
		}
		
		yield return new WaitForSeconds(duration);
		
		ObjectPoolManager.Unspawn(gameObject);
	}
	
	/// <summary>
	/// Does the same release as Unspawn but returns the hero to the pool at once.
	/// </summary>
	public void UnSpawnNow(){
		if(PS!=null){
			if(PS.moveTargetObj!=null)	PS.UnSpawnTargetObj();
			if(PS.holdSupport!=null)			PS.holdSupport.RemoveUnSpawnUnit(PS);
			if(PS.holdPosTarget!=null)			PS.holdPosTarget.RemoveUnSpawnUnit(PS);
			
			if(stunEffectObj!=null)	{
				ObjectPoolManager.Unspawn(stunEffectObj);
				stunEffectObj=null;
			}
		}
		ObjectPoolManager.Unspawn(gameObject);
	}
	
	/// <summary>
	/// Releases only the move target before pooling the hero and its stun effect.
	/// </summary>
	public void UnSpawnSimple(){
		if(PS!=null){
			if(PS.moveTargetObj!=null)	PS.UnSpawnTargetObj();
		}
		ObjectPoolManager.Unspawn(gameObject);
		
		if(stunEffectObj!=null)	{
			ObjectPoolManager.Unspawn(stunEffectObj);
			stunEffectObj=null;
		}
	}
	
	
	
	
	/// <summary>
	/// Tells whether the creep's attack AI can target this hero. Hybrid targets anything, Air only
	/// flying heroes and Ground only non-flying ones; a null creep or AI gives false.
	/// </summary>
	public bool TargetModeAvalible(UnitCreep creep){
		if(creep==null)	return false;
		if(creep.atkAi==null)	return false;
		
		if(creep.atkAi.targetMode==_TargetMode.Hybrid)	return true;
		
		if(creep.atkAi.targetMode==_TargetMode.Air && flying)	return true;
		if(creep.atkAi.targetMode==_TargetMode.Ground && !flying)	return true;
		
		return false;
	}
}
