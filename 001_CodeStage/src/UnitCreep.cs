/*
 * An enemy creep: it walks the waypoints of its path at its move speed (flyers above them), costs
 * the player lifeCost lives when it reaches the end and goes back to the pool. Killed, it plays its
 * death, pays its value to the player (and the technic kill bonus when a tower killed it) and goes
 * back to the pool once the death has played. Bosses shrug off ordinary stuns; ForceStun stuns them.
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
	
	private int unitID;
	public int GetUnitID(){	return unitID;	}
	
	public GameObject animationBody;
	public AnimationClip animationMove;
	public AnimationClip animationDead;
	private Animation anim;
	
	public override void Awake(){
		base.Awake();
		
		SetSubClassInt(this);
		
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
}
