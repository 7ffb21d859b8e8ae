/*
 * An enemy creep: it walks the waypoints of its path at its move speed (flyers above them), costs
 * the player lifeCost lives when it reaches the end and goes back to the pool. Killed, it plays its
 * death, pays its value to the player (and the technic kill bonus when a tower killed it) and goes
 * back to the pool once the death has played. Bosses shrug off ordinary stuns; ForceStun stuns them.
 * A creep with a UnitCreepAttack (atkAi) also fights heroes and soldiers: it stands while it fights.
 * Its skills and special attacks add their clips to its animation and play them over its walk.
 */
using System.Collections;
using UnityEngine;

public class UnitCreep : Unit{
	
	public float moveSpeed=3f;
	public bool flying;
	public float flightHeightOffset=3f;
	public bool isBoss;
	public int lifeCost=1;
	public int[] value=new int[1];
	
	//an aggressive creep goes for the heroes it sees by itself; another one fights only the hero or
	//soldier that hits it or is sent at it
	public bool Aggressive;
	//the creep's attack on heroes and soldiers, null for a creep that does not fight them
	[HideInInspector] public UnitCreepAttack atkAi;
	//set while the creep casts one of its skills (UnitEnemySkill)
	[HideInInspector] public bool isFiring;
	
	private int unitID;
	public int GetUnitID(){	return unitID;	}
	
	public GameObject animationBody;
	public AnimationClip animationMove;
	public AnimationClip animationDead;
	
	public override void Awake(){
		base.Awake();
		
		SetSubClassInt(this);
		atkAi=GetComponent<UnitCreepAttack>();
		
		if(animationBody!=null){
			anim=animationBody.GetComponent<Animation>();
			if(anim==null)	anim=animationBody.AddComponent<Animation>();
			if(animationMove!=null)	anim.AddClip(animationMove, animationMove.name);
			if(animationDead!=null)	anim.AddClip(animationDead, animationDead.name);
		}
	}
	
	public override void Start(){
		if(flying)	gameObject.layer=LayerManager.LayerCreepF();
		else		gameObject.layer=LayerManager.LayerCreep();
		
		base.Start();
	}
	
	public void Init(PathTD path, int iD){
		base.Init();
		
		unitID=iD;
		pathTD=path;
		currentMoveSpeed=moveSpeed;
		
		cachedTransform.position=path.ࡉ[0].position;
		if(flying)	cachedTransform.position+=new Vector3(0, flightHeightOffset, 0);
		
		if(anim!=null && animationMove!=null)	anim.CrossFade(animationMove.name);
	}
	
	public override void Update(){
		base.Update();
		
		if(dead || scored || pathTD==null)	return;
		
		if(WPCounter<pathTD.ࡉ.Length){
			Vector3 point=pathTD.ࡉ[WPCounter].position;
			if(flying)	point+=new Vector3(0, flightHeightOffset, 0);
			if(MoveToPoint(point))	WPCounter+=1;
		}
		else{
			Score();
		}
	}
	
	void Score(){
		scored=true;
		GameControl.instance.OnDeductLife(lifeCost);
		GameMainUI2.OperateCount++;
		ObjectPoolManager.Unspawn(gameObject);
	}
	
	public void Dead(Unit killer){
		GameControl.GainResource(value[0]);
		if(killer is UnitTower)	TechnicManager.instance.TowerKilledCreepGainResource((UnitTower)killer);
		
		float duration=0;
		if(anim!=null && animationDead!=null){
			anim.CrossFade(animationDead.name);
			duration=animationDead.length;
		}
		StartCoroutine(Unspawn(duration));
	}
	
	IEnumerator Unspawn(float duration){
		yield return new WaitForSeconds(duration);
		ObjectPoolManager.Unspawn(gameObject);
	}
	
	public override void ApplyStun(float duration){
		if(!isBoss)	base.ApplyStun(duration);
	}
	
	public void ForceStun(float duration){
		base.ApplyStun(duration);
	}
	
	//a special attack is played only by a creep with an animation that is free to move
	public bool PlaySpecialAtkAnim(AnimationClip clip, float speed){
		if(anim==null || InUnNormalState())	return false;
		anim[clip.name].speed=speed;
		anim.CrossFade(clip.name);
		return true;
	}
	
	public void StopSpecialAtkAnim(AnimationClip clip){
		if(anim!=null)	anim.Stop(clip.name);
	}
	
	//whether the hero's attack reaches this creep: ground creeps, flyers or both, as its target mode says
	public bool TargetModeAvalible(UnitHero hero){
		if(hero==null || hero.PS==null)	return false;
		
		if(hero.PS.targetMode==_TargetMode.Hybrid)	return true;
		
		if(hero.PS.targetMode==_TargetMode.Air && flying)	return true;
		if(hero.PS.targetMode==_TargetMode.Ground && !flying)	return true;
		
		return false;
	}
}
