/*
 * The creep side of melee combat, the twin of UnitHeroAttack: a creep with it fights the hero or
 * soldier it is set on (by the barracks or reinforcement that sends a soldier at it, or by the
 * hero that hits it), else the unit that last hit it, else, for an aggressive creep, the nearest
 * hero in range. While its target stands within reach the creep stops on its path, turns to it and
 * hits it every cooldown, and a hero it hits turns on it; once the target dies, goes away, moves
 * out of range or is lost, the creep walks on. It drives the creep's other attacks: its skills
 * (UnitEnemySkill), cast as their cooldowns allow, during which it does not hit, and its special
 * attacks (UnitSpecialAttack), one of which may take the place of a hit, as its chance rolls.
 */
using UnityEngine;

[RequireComponent(typeof(UnitCreep))]
public class UnitCreepAttack : MonoBehaviour{
	
	public UnitCreep thisUnit;
	
	//the heroes it fights: those on the ground, flyers or both
	public _TargetMode targetMode=_TargetMode.Ground;
	
	public Unit target;
	
	public float damage=5f;
	public float cooldown=1f;
	//how near the target must stand to be hit, at least its body's reach
	public float meleeAttackRange=2f;
	//how far the creep looks for a target and follows the one it has
	public float range=5f;
	
	//set while the creep plays a special attack (UnitSpecialAttack), which takes the place of its hits
	public bool bee;
	
	private float damageDefault;
	private float attackReady;
	private UnitSpecialAttack specialAttack;
	private UnitEnemySkill enemySkill;
	
	void Awake(){
		thisUnit=GetComponent<UnitCreep>();
		specialAttack=GetComponent<UnitSpecialAttack>();
		enemySkill=GetComponent<UnitEnemySkill>();
		damageDefault=damage;
	}
	
	//a creep from the pool starts with no target and its own damage
	void OnEnable(){
		target=null;
		bee=false;
		damage=damageDefault;
		attackReady=0;
	}
	
	public bool HasTarget{
		get{ return target!=null; }
	}
	
	//sends the creep at the unit, unless it is still fighting another one
	public void SetTarget(Unit unit){
		if(!IsFightable(target))	target=unit;
	}
	
	public void LoseTarget(){
		target=null;
		thisUnit.attacking=false;
		thisUnit.ResumeMoving();
	}
	
	//the creep deals the given share of its own damage from now on
	public void SetDamgePercent(float percent){
		damage=damageDefault*percent;
	}
	
	public LayerMask GetTargetMask(){
		int mask=0;
		if(targetMode!=_TargetMode.Air)		mask|=1<<LayerManager.LayerHero() | 1<<LayerManager.LayerHeroUserControl();
		if(targetMode!=_TargetMode.Ground)	mask|=1<<LayerManager.LayerHeroF();
		return mask;
	}
	
	void Update(){
		if(thisUnit.dead || thisUnit.scored){
			if(target!=null)	LoseTarget();
			return;
		}
		
		if(target!=null && (!IsFightable(target) || FlatDistance(target)>range))	LoseTarget();
		if(target==null)	target=FindTarget();
		//a skill whose cooldown is over is cast, with or without a target, as the skill allows
		if(enemySkill!=null)	enemySkill.FireMagic();
		if(target==null)	return;
		
		if(FlatDistance(target)>Mathf.Max(meleeAttackRange, target.beenAttackedRadious)){
			thisUnit.attacking=false;
			thisUnit.ResumeMoving();
			return;
		}
		
		thisUnit.StopMoving();
		thisUnit.attacking=true;
		if(thisUnit.InUnNormalState())	return;
		
		Vector3 dir=target.cachedTransform.position-thisUnit.cachedTransform.position;
		dir.y=0;
		if(dir!=Vector3.zero)	thisUnit.cachedTransform.rotation=Quaternion.Slerp(thisUnit.cachedTransform.rotation, Quaternion.LookRotation(dir), thisUnit.turnSpeed*Time.deltaTime);
		
		if(Time.time>=attackReady && !thisUnit.isFiring && !bee){
			Hit(target);
			attackReady=Time.time+cooldown;
		}
	}
	
	//a special attack may take the place of the hit; the hit hero turns on the creep, unless a unit of
	//higher priority holds its attention
	void Hit(Unit unit){
		if(specialAttack!=null){
			specialAttack.GetRandomAtkItem();
			if(specialAttack._ATK!=null && specialAttack._ATK.isApplicable()){
				bee=true;
				specialAttack.StartCoroutine(specialAttack._ATK.DealWithSpecialAttack());
				return;
			}
			specialAttack._ATK=null;
		}
		
		unit.ApplyDamage(damage, thisUnit.damageType, thisUnit);
		
		UnitHero hero=unit as UnitHero;
		if(hero==null || hero.prioUnit==thisUnit)	return;
		if(!IsFightable(hero.prioUnit) || thisUnit.beenAttackedPrio>hero.prioUnit.beenAttackedPrio){
			hero.prioUnit=thisUnit;
			hero.hasPrioTarget=true;
		}
	}
	
	Unit FindTarget(){
		if(IsFightable(thisUnit.prioUnit) && FlatDistance(thisUnit.prioUnit)<=range)	return thisUnit.prioUnit;
		if(!thisUnit.Aggressive)	return null;
		
		Unit nearest=null;
		foreach(Collider col in Physics.OverlapSphere(thisUnit.cachedTransform.position, range, GetTargetMask())){
			Unit unit=col.GetComponent<Unit>();
			if(IsFightable(unit) && (nearest==null || FlatDistance(unit)<FlatDistance(nearest)))	nearest=unit;
		}
		return nearest;
	}
	
	bool IsFightable(Unit unit){
		return unit!=null && !unit.IsDead() && unit.gameObject.activeInHierarchy;
	}
	
	float FlatDistance(Unit unit){
		Vector3 pos=unit.cachedTransform.position;
		pos.y=thisUnit.cachedTransform.position.y;
		return Vector3.Distance(pos, thisUnit.cachedTransform.position);
	}
}
