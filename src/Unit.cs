/*
 * The base of every unit in battle (creeps, towers, heroes and soldiers): hit points, armour, move
 * speed and what slows it, the states that stop a unit (stunned, hit back, hit up into the air,
 * held in a hand), damage and its effects, and death. A subclass registers itself with SetSubClassInt so that the
 * base can hand on what only that kind of unit does, such as a creep's death and its reward, or a
 * hero's being hit, stunned, unstunned and killed, which it shows with its own clips and effects.
 * Timed states keep the game time at which they end, so a frame that runs Update twice (as the
 * barracks do) does not wear them off faster.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Unit : MonoBehaviour{
	
	public delegate void DeadHandler(int unitID);
	public static event DeadHandler onDeadE;
	
	//the unit's name as the player reads it, as on the button that calls a wave
	public string unitCName=string.Empty;
	
	public HPAttribute HPAttribute=new HPAttribute();
	
	//armour types 0-3 are physical armour and 4-7 magic armour of rising level, as the encyclopedia sorts them
	public int armorType=-1;
	//0 physical, 1 magic
	public int damageType;
	public float armorReductionPercentage;
	public float armorReductionPoint;
	
	public float turnSpeed=10f;
	public float currentMoveSpeed;
	protected float mSM=1f;
	
	public PathTD pathTD;
	public int WPCounter;
	//the points walked in turn by a unit that walks a list of points (usePath) instead of pathTD
	public List<Vector3> wayPoints=new List<Vector3>();
	public bool usePath;
	//set while the unit stands where it is (StopMoving) until ResumeMoving
	public bool stopMoving;
	private float stoppedMoveSpeed;
	
	public bool dead;
	public bool scored;
	public bool stunned;
	//set while the unit plays an attack, while it plays being hit, and while it dashes at a target
	public bool attacking;
	public bool hitting;
	public bool dashing;
	//set while the unit is held in the hand of catchCaster, which drops it again; an immuneToCatched
	//unit is never caught
	public bool catched;
	public Unit catchCaster;
	public bool immuneToCatched;
	//the bubble ShowBob pops up over the unit
	public BobShow bob;
	//the death clip played, -1 for one picked at random
	public int deathAniID=-1;
	
	//the unit that hit this one and that it fights first; a hit from a unit of higher
	//beenAttackedPrio takes that place over
	public Unit prioUnit;
	public int beenAttackedPrio;
	//how far the unit's body reaches from its centre: those that fight it stand at least that far off
	public float beenAttackedRadious;
	
	public Transform cachedTransform;
	//the animation a creep or hero plays its clips on, set up by that kind of unit
	protected Animation anim;
	
	private UnitCreep unitC;
	private UnitHero unitH;
	
	private float stunnedUntil;
	private float slowFactor;
	private float slowUntil;
	private float hitBackUntil;
	private Vector3 hitBackDir;
	private float hitFlyStart;
	private float hitFlyUntil;
	private float hitFlyBaseY;
	private float catchUntil;
	
	//speed of a hit back, and height of a hit up into the air
	private const float hitMoveSpeed=4f;
	private const float hitFlyHeight=2f;
	
	public virtual void Awake(){
		cachedTransform=transform;
		HPAttribute.full=HPAttribute.fullHPDefault;
		HPAttribute.current=HPAttribute.full;
	}
	
	public virtual void Start(){
	}
	
	public virtual void Update(){
		if(stunned && Time.time>=stunnedUntil){
			stunned=false;
			if(unitH!=null && !dead) unitH.Unstunned();
		}
		
		if(catchUntil>0 && Time.time>=catchUntil){
			catched=false;
			catchCaster=null;
			catchUntil=0;
		}
		
		if(Time.time<hitBackUntil){
			cachedTransform.Translate(hitBackDir*hitMoveSpeed*Time.deltaTime, Space.World);
		}
		
		if(hitFlyUntil>0){
			Vector3 pos=cachedTransform.position;
			if(Time.time<hitFlyUntil){
				float t=(Time.time-hitFlyStart)/(hitFlyUntil-hitFlyStart);
				pos.y=hitFlyBaseY+4*hitFlyHeight*t*(1-t);
			}
			else{
				pos.y=hitFlyBaseY;
				hitFlyUntil=0;
			}
			cachedTransform.position=pos;
		}
	}
	
	public void SetSubClassInt(UnitCreep unit){ unitC=unit; }
	public void SetSubClassInt(UnitHero unit){ unitH=unit; }
	
	public void Init(){
		dead=false;
		scored=false;
		stunned=false;
		catched=false;
		catchCaster=null;
		stopMoving=false;
		attacking=hitting=dashing=false;
		prioUnit=null;
		HPAttribute.current=HPAttribute.full;
		stunnedUntil=slowUntil=hitBackUntil=hitFlyUntil=catchUntil=0;
		WPCounter=0;
		if(HPAttribute.bar!=null) HPAttribute.bar.ResetBarValue((int)HPAttribute.full);
	}
	
	public void SetWPCounter(int i){
		WPCounter=i;
	}
	
	public bool IsDead(){
		return dead;
	}
	
	public void GainHP(float val){
		HPAttribute.GainHP(val);
	}
	
	public virtual bool MoveToPoint(Vector3 nextPoint){
		float distance=Vector3.Distance(nextPoint, cachedTransform.position);
		if(distance<0.15f) return true;
		
		if(GetMoveSpeed()>0){
			Quaternion rotation=Quaternion.LookRotation(nextPoint-cachedTransform.position);
			cachedTransform.rotation=Quaternion.Slerp(cachedTransform.rotation, rotation, turnSpeed*Time.deltaTime);
		}
		
		Vector3 heading=(nextPoint-cachedTransform.position).normalized;
		cachedTransform.Translate(heading*Mathf.Min(distance, GetMoveSpeed()*Time.deltaTime*mSM), Space.World);
		return false;
	}
	
	//the speed the unit walks at now: nothing while it is stunned or thrown, less while it is slowed
	public float GetMoveSpeed(){
		if(InUnNormalState()) return 0;
		if(Time.time<slowUntil) return currentMoveSpeed*(1-slowFactor);
		return currentMoveSpeed;
	}
	
	public bool InUnNormalState(){
		return stunned || catched || Time.time<hitBackUntil || hitFlyUntil>0;
	}
	
	//the share of its move speed that the unit keeps under the slow in force, 1 when it is not slowed
	public float GetSlowModifier(){
		return Time.time<slowUntil ? 1-slowFactor : 1;
	}
	
	//stands the unit where it is: it keeps its move speed aside until ResumeMoving gives it back
	public void StopMoving(){
		if(stopMoving) return;
		stopMoving=true;
		stoppedMoveSpeed=currentMoveSpeed;
		currentMoveSpeed=0;
	}
	
	public void ResumeMoving(){
		if(!stopMoving) return;
		stopMoving=false;
		currentMoveSpeed=stoppedMoveSpeed;
	}
	
	//how far a unit has come along its path, used to pick the creep that is furthest on
	public float GetDistanceMovedCreep(){
		if(pathTD==null || WPCounter==0) return 0;
		Transform[] wps=pathTD.ࡉ;
		float distance=0;
		for(int i=1; i<WPCounter && i<wps.Length; i++){
			distance+=Vector3.Distance(wps[i-1].position, wps[i].position);
		}
		return distance+Vector3.Distance(wps[Mathf.Min(WPCounter, wps.Length)-1].position, cachedTransform.position);
	}
	
	public void ApplyDamage(float dmg, int dmgType=0, Unit src=null){
		if(dead) return;
		
		HPAttribute.current-=GetDamageTaken(dmg, dmgType);
		if(HPAttribute.bar!=null) HPAttribute.bar.SetBarValue((int)HPAttribute.current);
		if(HPAttribute.current<=0){
			HPAttribute.current=0;
			//a hero marks itself dead as it plays its death
			if(unitH!=null){
				unitH.Dead();
				return;
			}
			dead=true;
			if(unitC!=null){
				unitC.Dead(src);
				if(onDeadE!=null) onDeadE(unitC.GetUnitID());
			}
		}
		else if(unitH!=null){
			unitH.PlayHit();
		}
	}
	
	//takes the given share of the unit's full hit points away as damage, 0.5 being half of them
	public void ApplyDamagePercentage(float share){
		ApplyDamage(HPAttribute.full*share);
	}
	
	//armour turns away a fifth of the damage of its own kind a level; a reduction lowers the level by
	//points, or the share it turns away by a percentage
	public float GetDamageTaken(float dmg, int dmgType){
		if(armorType<0 || armorType>7 || armorType/4!=dmgType) return dmg;
		float level=Mathf.Max(0, armorType%4-armorReductionPoint);
		return dmg*(1-0.2f*level*(1-armorReductionPercentage));
	}
	
	public virtual void ApplyStun(float duration){
		stunnedUntil=Mathf.Max(stunnedUntil, Time.time+duration);
		if(!stunned && !dead && unitH!=null) unitH.Stunned();
		stunned=true;
	}
	
	//a slow as strong as the one in force, or stronger, replaces it; a weaker one waits for it to wear off
	public void ApplySlow(Slow slow){
		if(Time.time<slowUntil && slow.slowFactor<slowFactor) return;
		slowFactor=slow.slowFactor;
		slowUntil=Time.time+slow.duration;
	}
	
	public void ApplyDot(Dot dot, int dmgType){
		StartCoroutine(DotRoutine(dot.damage, dot.interval, dot.duration, dmgType));
	}
	
	IEnumerator DotRoutine(float damage, float interval, float duration, int dmgType){
		int ticks=(int)(duration/interval+0.0001f);
		for(int i=0; i<ticks && !dead; i++){
			yield return new WaitForSeconds(interval);
			ApplyDamage(damage, dmgType);
		}
	}
	
	//pushes the unit straight away from the source for the duration; turnToSource turns it to face the source
	public void ApplyHitBack(float duration, Unit source, bool turnToSource=true){
		if(dead || source==null) return;
		hitBackDir=cachedTransform.position-source.transform.position;
		hitBackDir.y=0;
		hitBackDir=hitBackDir.normalized;
		if(turnToSource && hitBackDir!=Vector3.zero) cachedTransform.rotation=Quaternion.LookRotation(-hitBackDir);
		hitBackUntil=Time.time+duration;
	}
	
	//throws the unit up into the air; it lands where it was when the duration is over
	public void ApplyHitFly(float duration, Unit source){
		if(dead) return;
		if(hitFlyUntil==0) hitFlyBaseY=cachedTransform.position.y;
		hitFlyStart=Time.time;
		hitFlyUntil=Time.time+duration;
	}
	
	//the caster holds the unit for the duration: it can do nothing meanwhile and no other caster takes it
	public void ApplyCatch(float duration, Unit caster){
		catched=true;
		catchCaster=caster;
		catchUntil=Time.time+duration;
	}
	
	public void ShowBob(int index){
		if(bob!=null) bob.ShowBob(index);
	}
	
	//the clips of a unit's skills and special attacks, each played once on its layer over the walk
	public void AddAnimClip(AnimationClip clip, string name, int layer=0){
		if(anim!=null){
			anim.AddClip( clip, name );
			anim[name].layer=layer;
			anim[name].wrapMode=WrapMode.Once;
		}
	}
	
	public void SetAnimSpeed(string aniName, float v){
		if(anim!=null)	anim[aniName].speed=v;
	}
	
	public void PlayAnim(string name){
		if(anim!=null)	anim.CrossFade( name );
	}
}

[System.Serializable]
public class HPAttribute{
	public float fullHPDefault=10;
	public float full=10;
	public float current=10;
	//the bar over the unit that shows current out of full
	public UnitBar bar;
	
	public void GainHP(float val){
		current=Mathf.Min(full, current+val);
		if(bar!=null) bar.SetBarValue((int)current);
	}
}

[System.Serializable]
public class Slow{
	//the share of the move speed taken away, 0.25 walks at three quarters
	public float slowFactor;
	public float duration;
}

[System.Serializable]
public class Dot{
	public float damage;
	public float interval=1;
	public float duration;
	
	public float GetTotalDamage(){
		if(interval<=0) return 0;
		return damage*(int)(duration/interval+0.0001f);
	}
}

[System.Serializable]
public class HitBack{
	public float duration;
	public bool AOE;
	public float aoeRadius;
	
	public bool IsApplicable(){
		return duration>0;
	}
}

//a hit up into the air takes the same settings as a hit back
[System.Serializable]
public class HitFly : HitBack{
}

[System.Serializable]
public class BuffStat{
	public int ID;
	public float damageBuff;
	public float rangeBuff;
	public float cooldownBuff;
	public float regenHP;
}
