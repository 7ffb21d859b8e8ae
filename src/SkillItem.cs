/*
 * Holds one hero skill's settings and cooldown state. ResetCoolDown or ResetItem clears readiness,
 * and WaitCoolDown is then polled until it returns the item. InitItem applies level-based changes,
 * picking values from four-entry tables by skillLevel to change the cooldown, the owner's attack
 * stats or HP, or an event subscription.
 */
using UnityEngine;

[System.Serializable]
public class SkillItem{
	public string name = "magic";
	public string SkillFunc = string.Empty;
	public bool ActiveInList = true;
	public float cooldown  = 1.0f;
	public bool canFireNow = true;
	public float animSpeed = 1.0f;
	
	public AnimationClip heroAnim;
    public AudioClip effectSound;
    public AudioClip heroSound;
	public GameObject effectPrefab;
    public GameObject effectPrefab2;
	public float magicAnimOffset;
	
	public float applyEffectTime; // time after sfx appied to target  (treat as Lerp on/off factor)
	
	
	public bool OnlyInBattle;
	
	
	//-temp
	public float cdStartTime;
	private float cdTempTime;
	public bool useDeadHitBack;
	//skillLevel pool
	public int skillLevel;
	//the level the player has learned, from 1; 0 for a skill not learned, which the hero does not
	//cast. skillLevel counts the learned levels from 0.
	public int learnedLevel;
	public int skillBonus;
	public int damageType;
	
	public UnitHeroSkill owner;
	
	
	public void ResetCoolDown(){
		canFireNow = false;
		cdStartTime = Time.time;
		cdTempTime = 0;
	}
	
	
	/// <summary>
	/// Returns this and sets canFireNow once cooldown plus cdTempTime seconds have passed since
	/// cdStartTime and the owner is not firing; otherwise it returns null. If the skill is ready
	/// while the owner fires, the wait stretches by 2 s from the same start: cooldown 1 started at
	/// t=10 and firing at t=11 means the next success comes at t≥13. cdTempTime stays 2 until
	/// ResetCoolDown or ResetItem clears it.
	/// </summary>
	public SkillItem WaitCoolDown(){
		
		if(Time.time - cdStartTime >= cooldown + cdTempTime){
			if(!owner.IsFiring()){
				canFireNow = true;
				cdStartTime = Time.time;
				return this;
			}else{
				cdTempTime = 2.0f;
				return null;
			}
		}
		
		
		return null;
	}
	
	
	public void ResetItem(){
			cdStartTime = 0.0f;
			canFireNow = false;
			cdTempTime = 0;
	}
	
	
	 public void  InitItem (){
		//强化组织技能
	 	if(name == "FlyerDown" && skillLevel > 0){
		 	// Example: FlyerDown at skillLevel 2 gets a 35 s cooldown; entry 0 is never read here,
		 	// since the level must exceed 0.
		 	int [] tempCD = {60, 50, 35, 25};
		 	cooldown = tempCD[skillLevel];
	 	}
	 	//强化商业技能 GetMoney
	 	if(name == "GetMoney" && skillLevel > 0){
	 		float[] chance = {0.1f, 0.33f, 0.45f, 1.0f};
	 		// The roll happens once per InitItem call; on success, each raise of Unit.onDeadE
	 		// grants 1 resource through GainMoneyPlus1.
	 		if(Random.Range(0.0f, 1.0f) <= chance[skillLevel]){
		 		Unit.onDeadE += GainMoneyPlus1;
	 		}
	 	}
	 	
	 	if(name == "FastSpeed" && skillLevel > 0){
	 		float [] addHP = {50f, 150f, 200f, 300f};
	 		owner.atk.thisUnit.AddHP(addHP[skillLevel]);
	 	}
	 	
	 	// 冲刺    Promote   AttackUp
	 	if(name == "AttackUp" && skillLevel > 0){
		 	owner.atk.damage += 6;
		 	
	 	}
	 	
	 	
	 	
	 	if(name == "PassiveDamageDown"){
	 		owner.InvokeRepeating("PassiveDamageDown",0, 0.3f);
	 	}
	 	
	 	//料事如神
	 	if(name =="NoThreat" && skillLevel > 0){
	 		float []tempCoolDownTime1 = {120f, 100f, 80f, 55f};
	 		cooldown = tempCoolDownTime1[skillLevel];
	 	}
	 	
	 	//阳奉阴违
	 	
	 	if(name == "MoveFromBattle" && skillLevel > 0){
	 		float[] tempCooldownTime = {60f, 50f, 40f, 23f};
	 		cooldown = tempCooldownTime[skillLevel];
	 		
	 	
	 	}
	 	
	 	//迅捷攻击 Fast Attack
	 	if(name == "FastAttack" && skillLevel > 0){
	 		float[] cooldownCut = {0.1f, 0.3f, 0.5f, 1.0f};
		 	owner.atk.cooldown -= cooldownCut[skillLevel];
	 	}
	 }
	 
	 
	 
	 //继承技能赚钱 + 1
	 void GainMoneyPlus1(int handle){
	 	GameControl.GainResource(1);
	 }
}
