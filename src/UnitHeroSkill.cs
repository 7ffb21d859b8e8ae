/*
 * Runs a hero's active skills. Each frame, Update polls the cooldown of every learned, active
 * SkillItem and latches the first ready one into currItem. FireMagic, called from outside, then
 * starts that item's coroutine by its SkillFunc name, as long as the hero is not already casting.
 * Every skill coroutine follows one pattern: set atk.FiringSkill, play the animation and sound,
 * wait the animation offset and applyEffectTime, apply an effect scaled by skillLevel through
 * four-entry tables, wait out the rest of the animation, then clear FiringSkill and currItem and
 * reset the cooldown. Timed buffs are undone by restore coroutines started on
 * GameControl.instance, so StopAllCoroutines in OnDisable does not stop them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;  

public class UnitHeroSkill : MonoBehaviour {
	
	/// <summary>
	/// Key into PlayerData.instance.plHero, whose array supplies one learned level per entry of
	/// skills, matched by index.
	/// </summary>
	public string heroDataKey = string.Empty;
	/// <summary>
	/// Order matters: Start pairs each entry with the same index of the player's level array, and
	/// PassiveDamageDown always reads skills[3].
	/// </summary>
	public SkillItem[] skills;
	/// <summary>
	/// Replaced in Awake by the UnitHeroAttack on the same object, so an Inspector value does not
	/// survive.
	/// </summary>
	public UnitHeroAttack atk;
	/// <summary>
	/// Only element 0 is used: DevilCry, ShieldUp and DamageUpOnce show its renderer while casting,
	/// and OnDisable hides it.
	/// </summary>
	public GameObject[] attachObjs;
	
	private Queue<SkillItem> magicQueue = new Queue<SkillItem>();
	/// <summary>
	/// The skill waiting to be fired. Update sets it only while it is null, and each coroutine
	/// clears it when it ends or aborts.
	/// </summary>
	private SkillItem currItem;
	/// <summary>
	/// Per-frame scratch for the result of WaitCoolDown.
	/// </summary>
	private SkillItem checkItem;
	/// <summary>
	/// Snapshot of atk.target and its position taken when a targeted skill starts. Area skills use
	/// this point even if the target moves during the cast.
	/// </summary>
	private Unit currUnit;
	private Vector3 position;
	/// <summary>
	/// Holds a healed ally in RestoreHP, and in PassiveDamageDown the last target it processed; the
	/// two methods overwrite each other's value.
	/// </summary>
	private Unit currAlly;
	/// <summary>
	/// Full cast time, heroAnim.length / animSpeed, set by FireMagic. For example, a 2 s clip at
	/// speed 1 gives 2 s.
	/// </summary>
	public float magicDur = 0f;
	
	void Awake () {
		// Awake runs before Start, so atk is ready when Start registers animation clips on
		// atk.thisUnit.
		atk = GetComponent<UnitHeroAttack>();	
		ReadFromConfig();
	}
	
	// Use this for initialization
	void Start () {	
		
		// Needs at least skills.Length entries for heroDataKey; a missing key or a shorter array
		// throws here.
		ObscuredInt[] skill2level = PlayerData.instance.plHero[heroDataKey];
	
		for (int i = 0; i < skills.Length; i++) {
			// Stored levels start at 1 for a learned skill, so skillLevel = stored - 1 indexes the
			// four-entry tables as 0..3. Example: stored 3 gives skillLevel 2. An unlearned 0 is
			// clamped to 0 and not -1.
			if(skill2level[i] >= 1f) {
				skills[i].skillLevel = skill2level[i] - 1;
			} else {
				skills[i].skillLevel = 0;
			}
			// learnedLevel keeps the raw value; Update skips any skill whose learnedLevel is 0.
			skills[i].learnedLevel = skill2level[i];
		}
		
		foreach (SkillItem item in skills) {
			item.owner = this;
			if(item.heroAnim != null) {
				// The clip is registered under the item's name, which is why the coroutines call
				// PlayAnim(item.name).
				atk.thisUnit.AddAnimClip(item.heroAnim, item.name, 10);
				atk.thisUnit.SetAnimSpeed(item.name, item.animSpeed);
			}
			
			if(item.effectPrefab != null) {
				// Pre-creates one pooled instance so the later Spawn calls can draw from the pool.
				ObjectPoolManager.New(item.effectPrefab, 1);	
			}
			item.InitItem();
		}
	}
	
	void OnEnable() {
		if(atk) {
			// Re-enabling starts from a clean state: no cast in progress and every cooldown
			// restarted.
			atk.FiringSkill = false;		
		}
		for (int i = 0; i < skills.Length; i++) {
			skills[i].ResetCoolDown();
		}
	}
	
	// Update is called once per frame
	void Update () {
		// Skills are frozen while the game is paused or slowed below normal speed.
		if(Time.timeScale < 1) {
			return;
		}
		
		// No skill is chosen while the hero is stunned or otherwise abnormal, being force-moved,
		// or dead.
		if(atk.thisUnit.InUnNormalState() || atk.thisUnit.ForceMoving || atk.thisUnit.IsDead()) {
			return;
		}
		
		for (int i = 0; i < skills.Length; i++) {
			if(skills[i].ActiveInList && skills[i].learnedLevel > 0) {
				checkItem = skills[i].WaitCoolDown();	
				// When several skills become ready in the same frame, the lowest index wins. Later
				// ones stay unlatched until currItem is cleared.
				if(checkItem != null && currItem == null) {
					currItem = checkItem;
				}
			}
		}
	}
	
	void OnDisable() {
		// Stops any skill coroutine midway, so its closing lines never run. FiringSkill is
		// therefore reset here, and the attach object hidden.
		StopAllCoroutines();	
		if(atk) {
			atk.FiringSkill = false;
		}
		if(attachObjs.Length > 0) {
			attachObjs[0].renderer.enabled = false;	
		}
	}
	
	public void FireMagic() {
		if(currItem != null && currItem.canFireNow && !atk.FiringSkill) {
			// magicDur is computed before the OnlyInBattle check, so an aborted attempt still
			// overwrites it.
			magicDur = currItem.heroAnim.length / currItem.animSpeed;
			
			// A battle-only skill with no target is dropped instead of kept pending; it is only
			// chosen again once Update latches it anew.
			if(currItem.OnlyInBattle && atk.target == null) {
				currItem = null;
				return;
			}
			
			// The string overload starts the coroutine method of that name on this component.
			// SkillFunc must therefore match one of the IEnumerator methods below and take a
			// SkillItem.
			StartCoroutine(currItem.SkillFunc, currItem);	
		}
	}
	
	public bool IsApplicable() {
		// True if any skill reports canFireNow, whether or not it has been learned.
		foreach (SkillItem item in skills) {
			if(item.canFireNow) {
				return true;
			}
		}
		return false;
	}
	
	public bool UseHitBacked() {
		if(currItem != null) {
			// The pending skill's useDeadHitBack flag; false when nothing is pending.
			return currItem.useDeadHitBack;
		}
		return false;
	}
	
	public bool IsFiring() {
		return atk.FiringSkill;	
	}
	
	public void NullCurrentItem() {
		// Lets outside code drop the pending skill so Update can latch another.
		currItem = null;	
	}
	
	public void ReadFromConfig() {
	}
	
	/// <summary>
	/// Unlike Start, these overloads do not clamp, so each entry is expected to be at least 1.
	/// </summary>
	public void SetSkillLevel(int[] skillLevels) {
		for (int i = 0; i < skills.Length; i++) {
			skills[i].skillLevel = skillLevels[i] - 1;
			skills[i].learnedLevel = skillLevels[i];
		}
	}
	
	/// <summary>
	/// Same as the int[] overload, for the anti-cheat integer array that PlayerData stores.
	/// </summary>
	public void SetSkillLevel(ObscuredInt[] skillLevels) {
		for (int i = 0; i < skills.Length; i++) {
			skills[i].skillLevel = skillLevels[i] - 1;
			skills[i].learnedLevel = skillLevels[i];
		}
	}
	
	
	/// <summary>
	/// Heals every active object tagged Ally by 35, 65, 100 or 135 HP, depending on skillLevel
	/// 0..3.
	/// </summary>
	IEnumerator RestoreHP(SkillItem item) {
		atk.FiringSkill = true;
		NGUINotify.instance.AddNotify(ScreenSkillManager.instance.messageItems[9]);
		
		atk.thisUnit.PlayAnim(item.name);
						
		if(item.heroSound != null) {
			AudioManager.PlaySound(item.heroSound, atk.thisUnit.cachedTransform.position);	
		}
		// Real time is used so that the later remainder calculation measures what has actually
		// elapsed.
		float startTime = Time.realtimeSinceStartup;
		// Delay until the effect moment in the animation. For example, offset 0.5 with a 2 s clip
		// at speed 1 waits 1 s.
		yield return new WaitForSeconds(item.magicAnimOffset * item.heroAnim.length / item.animSpeed);
		
		if(item.effectPrefab) {
			GameObject inst = ObjectPoolManager.Spawn(item.effectPrefab,
				atk.thisUnit.cachedTransform.position + Vector3.up * 1.5f, Quaternion.identity);
		}
		if(item.effectSound != null) {
			AudioManager.PlaySound(item.effectSound, atk.thisUnit.cachedTransform.position);	
		}
		
		yield return new WaitForSeconds(item.applyEffectTime);
		
		int[] hpPoints = new int[4]{35, 65, 100, 135};
		GameObject[] allies = GameObject.FindGameObjectsWithTag("Ally");
		for (int i = 0; i < allies.Length; i++) {
			if(allies[i].activeInHierarchy) {
					// Each Ally-tagged object is expected to carry a Unit component.
					currAlly = allies[i].GetComponent<Unit>();
					currAlly.HPAttribute.GainHP(hpPoints[item.skillLevel]);
			}	
		}
		
		// Waits for whatever is left of the animation, less 0.6 s, before the hero may act again.
		// Example: magicDur 2, 1.1 s elapsed gives 2 - 1.1 - 0.6 = 0.3 s; a negative value skips
		// the wait.
		float ex = magicDur - (Time.realtimeSinceStartup - startTime) - 0.6f;
		if(ex > 0) {
			yield return new WaitForSeconds(ex);			
		}	
		atk.FiringSkill = false;
		currItem = null;
		item.ResetCoolDown();
	}
	
	/// <summary>
	/// Brings every active flying enemy tagged EnemyFly to the ground.
	/// </summary>
	IEnumerator FlyerDown(SkillItem item) {
		atk.FiringSkill = true;
		NGUINotify.instance.AddNotify(ScreenSkillManager.instance.messageItems[10]);
		
		atk.thisUnit.PlayAnim(item.name);
						
		if(item.heroSound != null) {
			AudioManager.PlaySound(item.heroSound, atk.thisUnit.cachedTransform.position);	
		}
		float startTime = Time.realtimeSinceStartup;
		yield return new WaitForSeconds(item.magicAnimOffset * item.heroAnim.length / item.animSpeed);
		
		if(item.effectPrefab) {
			GameObject inst = ObjectPoolManager.Spawn(item.effectPrefab,
				atk.thisUnit.cachedTransform.position + Vector3.up * 1.5f, Quaternion.identity);
		}
		if(item.effectSound != null) {
			AudioManager.PlaySound(item.effectSound, atk.thisUnit.cachedTransform.position);	
		}
		
		yield return new WaitForSeconds(item.applyEffectTime);
		
		GameObject[] enemies = GameObject.FindGameObjectsWithTag("EnemyFly");
		for (int i = 0; i < enemies.Length; i++) {
			if(enemies[i].activeInHierarchy) {
					UnitCreep enemy = enemies[i].GetComponent<UnitCreep>();
					// Only creeps still flying are lowered, so running the skill twice does not
					// subtract the height offset twice.
					if(enemy.flying) {
						enemy.transform.position -= Vector3.up * enemy.flightHeightOffset;
						enemy.flying = false;
						// After landing, the creep sits on the plain Creep layer instead of its
						// flying layer.
						enemy.gameObject.layer = LayerManager.LayerCreep();
					}			
			}	
		}
		
		float ex = magicDur - (Time.realtimeSinceStartup - startTime) - 0.6f;
		if(ex > 0) {
			yield return new WaitForSeconds(ex);			
		}	
		atk.FiringSkill = false;
		currItem = null;
		item.ResetCoolDown();
	}
	
	IEnumerator StunSong(SkillItem item) {
		// This skill needs a boss on the field. Without one, it releases the hero and restarts its
		// cooldown before playing any animation.
		GameObject boss = GameObject.FindGameObjectWithTag("EnemyBoss");
		UnitCreep bossUnit = null;
		if(boss == null) {
			atk.FiringSkill = false;
			currItem = null;
			item.ResetCoolDown();
			
			yield break;
		} else {
			bossUnit = boss.GetComponent<UnitCreep>();	
			// Turns the hero to face the boss before casting.
			atk.thisUnit.cachedTransform.LookAt(bossUnit.cachedTransform);
		}
		
		atk.FiringSkill = true;
		atk.thisUnit.PlayAnim(item.name);
		
		if(item.heroSound != null) {
			AudioManager.PlaySound(item.heroSound, atk.thisUnit.cachedTransform.position);	
		}
		float startTime = Time.realtimeSinceStartup;
		yield return new WaitForSeconds(item.magicAnimOffset * item.heroAnim.length / item.animSpeed);
		
		// The boss may have died or been disabled during the wait, so both the effect and the stun
		// check again that it is active.
		if(item.effectPrefab && bossUnit && bossUnit.gameObject.activeInHierarchy) {
			GameObject inst = ObjectPoolManager.Spawn(item.effectPrefab,
				atk.thisUnit.cachedTransform.position + Vector3.up * 1.5f, Quaternion.identity);
		}
		if(item.effectSound != null) {
			AudioManager.PlaySound(item.effectSound, atk.thisUnit.cachedTransform.position);	
		}
		
		yield return new WaitForSeconds(item.applyEffectTime);
		

		if(bossUnit && bossUnit.gameObject.activeInHierarchy) {
			float[] eff = new float[] {1f, 2f, 3f, 5f};
			// The stun lands only a quarter of the time. It passes 1, 2, 3 or 5 to ForceStun by
			// skillLevel, and shows the notice only on success.
			if(Random.Range(0f, 1f) < 0.25f) {
				bossUnit.ForceStun(eff[item.skillLevel]);
				NGUINotify.instance.AddNotify(ScreenSkillManager.instance.messageItems[11]);
			}
		}
		
		float ex = magicDur - (Time.realtimeSinceStartup - startTime) - 0.6f;
		if(ex > 0) {
			yield return new WaitForSeconds(ex);			
		}	
		atk.FiringSkill = false;
		currItem = null;
		item.ResetCoolDown();
	}
	
	/// <summary>
	/// Rolls first and aborts quietly on failure. Success chances by skillLevel are 3%, 10%, 15%
	/// and 45%; for example, at level 1 a roll of 0.4 exceeds 0.1 and cancels.
	/// </summary>
	IEnumerator Kill3Meter(SkillItem item) {
		float[] bossChance = new float[] {0.03f, 0.1f, 0.15f, 0.45f};
		if(Random.Range(0f, 1f) > bossChance[item.skillLevel]) {
			atk.FiringSkill = false;
			currItem = null;
			item.ResetCoolDown();
			
			yield break;
		}
		
		// Assumes a current target; a null atk.target throws here.
		currUnit = atk.target;
		position = currUnit.cachedTransform.position;
		
		atk.FiringSkill = true;
		NGUINotify.instance.AddNotify(ScreenSkillManager.instance.messageItems[12]);
		
		atk.thisUnit.PlayAnim(item.name);
						
		if(item.heroSound != null) {
			AudioManager.PlaySound(item.heroSound, atk.thisUnit.cachedTransform.position);	
		}
		float startTime = Time.realtimeSinceStartup;
		yield return new WaitForSeconds(item.magicAnimOffset * item.heroAnim.length / item.animSpeed);
		
		if(item.effectPrefab) {
			GameObject inst = ObjectPoolManager.Spawn(item.effectPrefab,
				atk.thisUnit.cachedTransform.position + Vector3.up * 1.5f, Quaternion.identity);
		}
		if(item.effectSound != null) {
			AudioManager.PlaySound(item.effectSound, atk.thisUnit.cachedTransform.position);	
		}
		
		yield return new WaitForSeconds(item.applyEffectTime);
		

		// damage 
		Collider[] hitColliders = Physics.OverlapSphere(atk.thisUnit.cachedTransform.position, 3.0f, (1 << LayerManager.LayerCreep()) | (1 << LayerManager.LayerCreepF()));
		if (hitColliders != null && hitColliders.Length > 0) {
            for (int i = 0; i < hitColliders.Length; i++) {
            	UnitCreep creep = hitColliders[i].GetComponent<UnitCreep>();
				// Boss-tagged creeps are skipped. Every other creep within 3 m of the hero takes
				// 10000 damage of type 0.
				if(creep.transform.gameObject.tag != "EnemyBoss") {
					// damn it's boss resist ALL
					creep.ApplyDamage(10000f,  0, atk.thisUnit);
				}
             } 
        }
		
		float ex = magicDur - (Time.realtimeSinceStartup - startTime) - 0.6f;
		if(ex > 0) {
			yield return new WaitForSeconds(ex);			
		}	
		atk.FiringSkill = false;
		currItem = null;
		item.ResetCoolDown();
	}
	
	IEnumerator DevilCry(SkillItem item) {
		// Needs a current target, whose position is where the effect appears.
		currUnit = atk.target;
		position = currUnit.cachedTransform.position;
		
		atk.FiringSkill = true;
		NGUINotify.instance.AddNotify(ScreenSkillManager.instance.messageItems[13]);
		atk.thisUnit.PlayAnim(item.name);
		// Short pause into the animation before the attach object is shown.
		yield return new WaitForSeconds(0.3f);
		
		attachObjs[0].renderer.enabled = true;		
		if(item.heroSound != null) {
			AudioManager.PlaySound(item.heroSound, atk.thisUnit.cachedTransform.position);	
		}
		float startTime = Time.realtimeSinceStartup;
		yield return new WaitForSeconds(item.magicAnimOffset * item.heroAnim.length / item.animSpeed);
		
		if(item.effectPrefab) {
			GameObject inst = ObjectPoolManager.Spawn(item.effectPrefab,
				position, Quaternion.identity);
		}
		yield return new WaitForSeconds(item.applyEffectTime);
		
		

		float[] slowDurs = new float[4] {0.1f, 0.25f, 0.35f, 0.8f};
		// One Slow object is built and handed to every creep hit. It has a duration of 3 and a
		// slowFactor of 0.1, 0.25, 0.35 or 0.8 by skillLevel.
		Slow s = new Slow();
		s.duration = 3;
		s.slowFactor = slowDurs[item.skillLevel];
		// Slows creeps within 3 m of the hero, not around the target.
		Collider[] hitColliders = Physics.OverlapSphere(atk.thisUnit.cachedTransform.position, 3.0f, (1 << LayerManager.LayerCreep()) | (1 << LayerManager.LayerCreepF()));
		if (hitColliders != null && hitColliders.Length > 0) {
            for (int i = 0; i < hitColliders.Length; i++) {
            	UnitCreep creep = hitColliders[i].GetComponent<UnitCreep>();
				creep.ApplySlow(s);
				UnitHUDText unitHUD = creep.GetComponent<UnitHUDText>();
				if(unitHUD) {
					unitHUD.SetRedText("!!!");	
				}
             } 
        }
		
		float ex = magicDur - (Time.realtimeSinceStartup - startTime) - 0.6f;
		if(ex > 0) {
			yield return new WaitForSeconds(ex);			
		}	
		// Hides the attach object again; if the coroutine is stopped early, OnDisable does this
		// instead.
		attachObjs[0].renderer.enabled = false;
		atk.FiringSkill = false;
		currItem = null;
		item.ResetCoolDown();
	}	
	
	/// <summary>
	/// Splash damage around the hero rather than the target; the target is only read at start and
	/// must not be null.
	/// </summary>
	IEnumerator Damage3Meter(SkillItem item) {
		currUnit = atk.target;
		position = currUnit.cachedTransform.position;
		atk.FiringSkill = true;
		
		NGUINotify.instance.AddNotify(ScreenSkillManager.instance.messageItems[14]);
		atk.thisUnit.PlayAnim(item.name);
						
		if(item.heroSound != null) {
			AudioManager.PlaySound(item.heroSound, atk.thisUnit.cachedTransform.position);	
		}
		// Unlike most skills here, the effect sound plays at cast start together with the hero
		// sound.
		if(item.effectSound != null) {
			AudioManager.PlaySound(item.effectSound, atk.thisUnit.cachedTransform.position);	
		}
		
		float startTime = Time.realtimeSinceStartup;
		yield return new WaitForSeconds(item.magicAnimOffset * item.heroAnim.length / item.animSpeed);
		if(item.effectPrefab) {
			GameObject inst = ObjectPoolManager.Spawn(item.effectPrefab,
				atk.thisUnit.cachedTransform.position + Vector3.up * 1.5f, Quaternion.identity);
		}
		yield return new WaitForSeconds(item.applyEffectTime);
		

		// Damage by skillLevel: 15, 35, 55 or 100, using the hero's own damage type.
		int[] dmgs = new int[] {15, 35, 55, 100};
		
		// splash damage	
		Collider[] hitColliders = Physics.OverlapSphere(atk.thisUnit.cachedTransform.position, 3.0f, (1 << LayerManager.LayerCreep()) | (1 << LayerManager.LayerCreepF()));
		if (hitColliders != null && hitColliders.Length > 0) {
            for (int i = 0; i < hitColliders.Length; i++) {
            	UnitCreep creep = hitColliders[i].GetComponent<UnitCreep>();
				creep.ApplyDamage(dmgs[item.skillLevel],  atk.thisUnit.damageType, atk.thisUnit);
             } 
        }
		
		
		float ex = magicDur - (Time.realtimeSinceStartup - startTime) - 0.6f;
		if(ex > 0) {
			yield return new WaitForSeconds(ex);			
		}	
		atk.FiringSkill = false;
		currItem = null;
		item.ResetCoolDown();
	}
	
	/// <summary>
	/// Raises the armorType of nearby heroes by one for 5 s, with a radius of 1.5, 2, 3.5 or 4 m by
	/// skillLevel.
	/// </summary>
	IEnumerator ShieldUp(SkillItem item) {
		atk.FiringSkill = true;
		atk.thisUnit.PlayAnim(item.name);
		yield return new WaitForSeconds(0.4f);
		
		attachObjs[0].renderer.enabled = true;
		if(item.heroSound != null) {
			AudioManager.PlaySound(item.heroSound, atk.thisUnit.cachedTransform.position);	
		}
		float startTime = Time.realtimeSinceStartup;
		yield return new WaitForSeconds(item.magicAnimOffset * item.heroAnim.length / item.animSpeed);
		
		if(item.effectPrefab) {
			GameObject inst = ObjectPoolManager.Spawn(item.effectPrefab,
				atk.thisUnit.cachedTransform.position + Vector3.up * 1.5f, Quaternion.identity);
			if(item.effectSound != null) {
				AudioManager.PlaySound(item.effectSound, inst.transform.position);	
			}
		}
		yield return new WaitForSeconds(item.applyEffectTime);
		
		float[] ranges = new float[] {1.5f, 2f, 3.5f, 4f};
		Collider[] hitColliders = Physics.OverlapSphere(atk.thisUnit.cachedTransform.position, ranges[item.skillLevel], (1 << LayerManager.LayerHero()) | (1 << LayerManager.LayerHeroUserControl()));
		List<int> oldArmors = new List<int>();
		List<Unit> shieldedUnits = new List<Unit>();
		if (hitColliders != null && hitColliders.Length > 0) {
			for (int i = 0; i < hitColliders.Length; i++) {
				if(hitColliders[i].gameObject.activeInHierarchy) {
					Unit unit = hitColliders[i].GetComponent<Unit>();
					// Only armor types 0..2 are raised, so the result stays within 1..3. The old
					// value is stored at the same index as the unit.
					if(unit.armorType >= 0 && unit.armorType <= 2) {
						shieldedUnits.Add(unit);
						oldArmors.Add(unit.armorType);
						unit.armorType++;
						// Each shielded hero must have a child named shieldUp with a renderer.
						unit.transform.Find("shieldUp").renderer.enabled = true;
					}
				}
			}
		}
		if(shieldedUnits.Count > 0) {
			// Runs on GameControl, so the restore still happens if this hero is disabled before
			// the 5 s are up.
			GameControl.instance.StartCoroutine(ShieldRestore(shieldedUnits.ToArray(), oldArmors.ToArray()));
			NGUINotify.instance.AddNotify(ScreenSkillManager.instance.messageItems[15]);
		}
		
		float ex = magicDur - (Time.realtimeSinceStartup - startTime) - 0.6f;
		if(ex > 0) {
			yield return new WaitForSeconds(ex);			
		}	
		attachObjs[0].renderer.enabled = false;
		atk.FiringSkill = false;
		currItem = null;
		item.ResetCoolDown();
	}
	
	/// <summary>
	/// Writes the saved armor value back rather than subtracting. Any other change to armorType
	/// during the 5 s is overwritten. units and armors are parallel arrays.
	/// </summary>
	IEnumerator ShieldRestore(Unit[] units, int[] armors) {
		yield return new WaitForSeconds(5f);
		
		for (int i = 0; i < units.Length; i++) {
			units[i].armorType = armors[i];
			units[i].transform.Find("shieldUp").renderer.enabled = false;
		}
	}
	
	/// <summary>
	/// Adds 5, 10, 25 or 50 to the hero's damage until the end of its next attack.
	/// </summary>
	IEnumerator DamageUpOnce(SkillItem item) {
		atk.FiringSkill = true;
		atk.thisUnit.PlayAnim(item.name);
		yield return new WaitForSeconds(0.4f);
		
		attachObjs[0].renderer.enabled = true;
		if(item.heroSound != null) {
			AudioManager.PlaySound(item.heroSound, atk.thisUnit.cachedTransform.position);	
		}
		float startTime = Time.realtimeSinceStartup;
		yield return new WaitForSeconds(item.magicAnimOffset * item.heroAnim.length / item.animSpeed);
		
		if(item.effectPrefab) {
			GameObject inst = ObjectPoolManager.Spawn(item.effectPrefab,
				atk.thisUnit.cachedTransform.position + Vector3.up * 1.5f, Quaternion.identity);
			if(item.effectSound != null) {
				AudioManager.PlaySound(item.effectSound, inst.transform.position);	
			}
		}
		yield return new WaitForSeconds(item.applyEffectTime);
		
		int[] dmgs = new int[] {5, 10, 25, 50};
		atk.damage += dmgs[item.skillLevel];
		// Needs a child named dmgUp whose renderer marks the buff.
		atk.thisUnit.transform.Find("dmgUp").renderer.enabled = true;
		// The bonus is removed by CheckDamageUpFinish, which runs on GameControl so it outlives
		// this component's coroutines.
		GameControl.instance.StartCoroutine(CheckDamageUpFinish(item));
		NGUINotify.instance.AddNotify(ScreenSkillManager.instance.messageItems[16]);
		
		float ex = magicDur - (Time.realtimeSinceStartup - startTime) - 0.6f;
		if(ex > 0) {
			yield return new WaitForSeconds(ex);			
		}	
		atk.FiringSkill = false;
		attachObjs[0].renderer.enabled = false;
		currItem = null;
		item.ResetCoolDown();
	}
	
	IEnumerator CheckDamageUpFinish(SkillItem item) {
		// the bonus lasts for one attack
		while(!atk.thisUnit.attacking) {
			yield return null;
		}
		while(atk.thisUnit.attacking) {
			yield return null;
		}
		
		// Subtracts the table value for the skill's current level. The bonus only cancels out
		// exactly if skillLevel has not changed in the meantime.
		int[] dmgs = new int[] {5, 10, 25, 50};
		atk.damage -= dmgs[item.skillLevel];
		atk.thisUnit.transform.Find("dmgUp").renderer.enabled = false;
	}
	
	/// <summary>
	/// Lowers creep armor by one step for 6.5 s, with a radius of 1, 2, 3.5 or 5.5 m by skillLevel.
	/// </summary>
	IEnumerator ShieldDown(SkillItem item) {
		atk.FiringSkill = true;
		atk.thisUnit.PlayAnim(item.name);
		
		if(item.heroSound != null) {
			AudioManager.PlaySound(item.heroSound, atk.thisUnit.cachedTransform.position);	
		}
		float startTime = Time.realtimeSinceStartup;
		yield return new WaitForSeconds(item.magicAnimOffset * item.heroAnim.length / item.animSpeed);
		
		if(item.effectPrefab) {
			GameObject inst = ObjectPoolManager.Spawn(item.effectPrefab,
				atk.thisUnit.cachedTransform.position + Vector3.up * 1.5f, Quaternion.identity);
			if(item.effectSound != null) {
				AudioManager.PlaySound(item.effectSound, inst.transform.position);	
			}
		}
		yield return new WaitForSeconds(item.applyEffectTime);
		
		float[] ranges = new float[] {1f, 2f, 3.5f, 5.5f};
		Collider[] hitColliders = Physics.OverlapSphere(atk.thisUnit.cachedTransform.position, ranges[item.skillLevel], (1 << LayerManager.LayerCreep()) | (1 << LayerManager.LayerCreepF()));
		List<int> oldArmors = new List<int>();
		List<Unit> weakenedUnits = new List<Unit>();
		if (hitColliders != null && hitColliders.Length > 0) {
			for (int i = 0; i < hitColliders.Length; i++) {
				Unit unit = hitColliders[i].GetComponent<Unit>();
				// Each band is lowered by one. The bands are checked in rising order and a
				// decrement always leaves the current band, so no unit matches a later check and
				// each unit is weakened at most once. Example: 6 becomes 5, which fails the 12..13
				// and 15..16 tests.
				if(unit.armorType >= 1 && unit.armorType <= 3) {
					weakenedUnits.Add(unit);
					oldArmors.Add(unit.armorType);
					unit.armorType -= 1;
				}
				if(unit.armorType >= 5 && unit.armorType <= 7) {
					weakenedUnits.Add(unit);
					oldArmors.Add(unit.armorType);
					unit.armorType -= 1;
				}
				if(unit.armorType >= 12 && unit.armorType <= 13) {
					weakenedUnits.Add(unit);
					oldArmors.Add(unit.armorType);
					unit.armorType -= 1;
				}
				if(unit.armorType >= 15 && unit.armorType <= 16) {
					weakenedUnits.Add(unit);
					oldArmors.Add(unit.armorType);
					unit.armorType -= 1;
				}
			}
		}
		if(weakenedUnits.Count > 0) {
			GameControl.instance.StartCoroutine(ShieldRestore2(weakenedUnits.ToArray(), oldArmors.ToArray()));
		}
		// Unlike ShieldUp, this notice is shown even when no creep was weakened.
		NGUINotify.instance.AddNotify(ScreenSkillManager.instance.messageItems[17]);
		
		float ex = magicDur - (Time.realtimeSinceStartup - startTime) - 0.6f;
		if(ex > 0) {
			yield return new WaitForSeconds(ex);			
		}	
		atk.FiringSkill = false;
		currItem = null;
		item.ResetCoolDown();
	}
	
	IEnumerator ShieldRestore2(Unit[] units, int[] armors) {
		yield return new WaitForSeconds(6.5f);
		
		for (int i = 0; i < units.Length; i++) {
			// A creep destroyed in the meantime compares equal to null under Unity's rules and is
			// skipped.
			if(units[i] != null) {
				units[i].armorType = armors[i];
			}
		}
	}
	
	/// <summary>
	/// Boosts towers within 10 m of the hero for 15 s, with a separate bonus table for each of the
	/// Arrow, Magic and Cannon classes.
	/// </summary>
	IEnumerator TowerDamageUp(SkillItem item) {
		atk.FiringSkill = true;
		atk.thisUnit.PlayAnim(item.name);
		
		if(item.heroSound != null) {
			AudioManager.PlaySound(item.heroSound, atk.thisUnit.cachedTransform.position);	
		}
		float startTime = Time.realtimeSinceStartup;
		yield return new WaitForSeconds(item.magicAnimOffset * item.heroAnim.length / item.animSpeed);
		
		if(item.effectPrefab) {
			GameObject inst = ObjectPoolManager.Spawn(item.effectPrefab,
				atk.thisUnit.cachedTransform.position + Vector3.up * 1.5f, Quaternion.identity);
			if(item.effectSound != null) {
				AudioManager.PlaySound(item.effectSound, inst.transform.position);	
			}
		}
		yield return new WaitForSeconds(item.applyEffectTime);
		
		float[] archerDmgs = new float[] {1f, 3f, 5f, 7f};
		float[] magicDmgs = new float[] {1f, 5f, 6f, 9f};
		float[] cannonDmgs = new float[] {1f, 5f, 9f, 12f};
		Collider[] hitColliders = Physics.OverlapSphere(atk.thisUnit.cachedTransform.position, 10f, 1 << LayerManager.LayerTower());
		List<float> oldDamages = new List<float>();
		List<int> towerLevels = new List<int>();
		List<UnitTower> towers = new List<UnitTower>();
		if (hitColliders != null && hitColliders.Length > 0) {
			for (int i = 0; i < hitColliders.Length; i++) {
				UnitTower tower = hitColliders[i].GetComponent<UnitTower>();
				towers.Add(tower);
				oldDamages.Add(tower.GetDamage());
				// The level is recorded so the restore can tell whether the tower was upgraded in
				// the meantime.
				towerLevels.Add(tower.GetLevel());
				if(tower.towerClass == _TowerClass.Arrow) {
					tower.AddDamage(archerDmgs[item.skillLevel]);
				}
				if(tower.towerClass == _TowerClass.Magic) {
					tower.AddDamage(magicDmgs[item.skillLevel]);
				}
				if(tower.towerClass == _TowerClass.Cannon) {
					tower.AddDamage(cannonDmgs[item.skillLevel]);
				}
			}
		}
		if(towers.Count > 0) {
			// skillLevel is passed by value, so the restore subtracts the same bonus that was
			// added even if the skill levels up later.
			GameControl.instance.StartCoroutine(TowerDmgRestore(towers.ToArray(), towerLevels.ToArray(), oldDamages.ToArray(), item.skillLevel));
		}
		NGUINotify.instance.AddNotify(ScreenSkillManager.instance.messageItems[18]);
		
		float ex = magicDur - (Time.realtimeSinceStartup - startTime) - 0.6f;
		if(ex > 0) {
			yield return new WaitForSeconds(ex);			
		}	
		atk.FiringSkill = false;
		currItem = null;
		item.ResetCoolDown();
	}
	
	IEnumerator TowerDmgRestore(UnitTower[] towers, int[] towerLevels, float[] oldDamages, int skillLevel) {
		yield return new WaitForSeconds(15f);
		
		float[] archerDmgs = new float[] {1f, 3f, 5f, 7f};
		float[] magicDmgs = new float[] {1f, 5f, 6f, 9f};
		float[] cannonDmgs = new float[] {1f, 5f, 9f, 12f};
		for (int i = 0; i < towers.Length; i++) {
			// an upgraded tower has already lost the bonus
			if(towers[i] != null && towerLevels[i] == towers[i].GetLevel()) {
				if(towers[i].towerClass == _TowerClass.Arrow) {
					towers[i].AddDamage(-archerDmgs[skillLevel]);
				}
				if(towers[i].towerClass == _TowerClass.Magic) {
					towers[i].AddDamage(-magicDmgs[skillLevel]);
				}
				if(towers[i].towerClass == _TowerClass.Cannon) {
					towers[i].AddDamage(-cannonDmgs[skillLevel]);
				}
			}
		}
	}
	
	/// <summary>
	/// Splash damage of 25, 50, 80 or 125 within 4 m of where the target stood when the cast began.
	/// </summary>
	IEnumerator FireBlast(SkillItem item) {
		currUnit = atk.target;
		position = currUnit.cachedTransform.position;
		atk.FiringSkill = true;
		
		NGUINotify.instance.AddNotify(ScreenSkillManager.instance.messageItems[19]);
		atk.thisUnit.PlayAnim(item.name);
						
		if(item.heroSound != null) {
			AudioManager.PlaySound(item.heroSound, atk.thisUnit.cachedTransform.position);	
		}
		
		float startTime = Time.realtimeSinceStartup;
		yield return new WaitForSeconds(item.magicAnimOffset * item.heroAnim.length / item.animSpeed);
		if(item.effectPrefab) {
			GameObject inst = ObjectPoolManager.Spawn(item.effectPrefab,
				position, Quaternion.Euler(-90f, 0f, 0f));
			if(item.effectSound != null) {
				AudioManager.PlaySound(item.effectSound, position);	
			}
		}
		yield return new WaitForSeconds(item.applyEffectTime);
		

		int[] dmgs = new int[] {25, 50, 80, 125};
		
		// splash damage	
		Collider[] hitColliders = Physics.OverlapSphere(position, 4.0f, (1 << LayerManager.LayerCreep()) | (1 << LayerManager.LayerCreepF()));
		if (hitColliders != null && hitColliders.Length > 0) {
            for (int i = 0; i < hitColliders.Length; i++) {
            	UnitCreep creep = hitColliders[i].GetComponent<UnitCreep>();
				creep.ApplyDamage(dmgs[item.skillLevel],  atk.thisUnit.damageType, atk.thisUnit);
             } 
        }
		
		
		float ex = magicDur - (Time.realtimeSinceStartup - startTime) - 0.6f;
		if(ex > 0) {
			yield return new WaitForSeconds(ex);			
		}	
		atk.FiringSkill = false;
		currItem = null;
		item.ResetCoolDown();
	}
	
	/// <summary>
	/// Public hook: each time the hero switches to a new target, it lowers that creep's damage to
	/// 95, 90, 85 or 80 percent, taking skillLevel from skills[3].
	/// </summary>
	public void PassiveDamageDown() {
		// Acting only on a change of target means the same creep is not debuffed again on every
		// call.
		if(atk.target != null && currAlly != atk.target) {
			currAlly = atk.target;
			SkillItem item = skills[3];
			float[] eff = new float[] {0.95f, 0.9f, 0.85f, 0.8f};
			UnitCreep tp = currAlly as UnitCreep;
			if(tp != null) {
				tp.atkAi.SetDamgePercent(eff[item.skillLevel]);
				// Shows the reduction as a whole percent. Example: eff 0.85 gives (1 - 0.85) * 100
				// rounded to 15, shown as the message text followed by 15%. It expects a
				// UnitHUDText on the creep.
				tp.GetComponent<UnitHUDText>().SetRedText(ScreenSkillManager.instance.messageItems[36] + (int)Mathf.Round((1f - eff[item.skillLevel]) * 100) + "%");
			}
		}
	}
	
	/// <summary>
	/// Splash damage of 35, 50, 80 or 130 within 5 m of the target's position when the cast began.
	/// </summary>
	IEnumerator ArrowRain(SkillItem item) {
		currUnit = atk.target;
		position = currUnit.cachedTransform.position;
		
		atk.FiringSkill = true;
		NGUINotify.instance.AddNotify(ScreenSkillManager.instance.messageItems[20]);
		
		atk.thisUnit.PlayAnim(item.name);
						
		if(item.heroSound != null) {
			AudioManager.PlaySound(item.heroSound, atk.thisUnit.cachedTransform.position);	
		}
		float startTime = Time.realtimeSinceStartup;
		yield return new WaitForSeconds(item.magicAnimOffset * item.heroAnim.length / item.animSpeed);
		
		if(item.effectPrefab) {
			GameObject inst = ObjectPoolManager.Spawn(item.effectPrefab,
				position, Quaternion.identity);
			if(item.effectSound != null) {
				AudioManager.PlaySound(item.effectSound, position);	
			}
		}
		yield return new WaitForSeconds(item.applyEffectTime);
		

		int[] dmgs = new int[] {35, 50, 80, 130};
		
		// damage portion
		// splash damage	
		
		Collider[] hitColliders = Physics.OverlapSphere(position, 5.0f, (1 << LayerManager.LayerCreep()) | (1 << LayerManager.LayerCreepF()));
		if (hitColliders != null && hitColliders.Length > 0) {
            for (int i = 0; i < hitColliders.Length; i++) {
            	UnitCreep creep = hitColliders[i].GetComponent<UnitCreep>();
				creep.ApplyDamage(dmgs[item.skillLevel],  atk.thisUnit.damageType, atk.thisUnit);
             } 
        }

		float ex = magicDur - (Time.realtimeSinceStartup - startTime) - 0.6f;
		if(ex > 0) {
			yield return new WaitForSeconds(ex);			
		}	
		atk.FiringSkill = false;
		currItem = null;
		item.ResetCoolDown();
	}
	
	/// <summary>
	/// Single-target damage of 45, 60, 100 or 150. The effect spawns 10 m above the stored target
	/// position.
	/// </summary>
	IEnumerator FallStone(SkillItem item) {
		currUnit = atk.target;
		position = currUnit.cachedTransform.position;
		
		atk.FiringSkill = true;
		NGUINotify.instance.AddNotify(ScreenSkillManager.instance.messageItems[21]);
		
		atk.thisUnit.PlayAnim(item.name);
						
		if(item.heroSound != null) {
			AudioManager.PlaySound(item.heroSound, atk.thisUnit.cachedTransform.position);	
		}
		float startTime = Time.realtimeSinceStartup;
		yield return new WaitForSeconds(item.magicAnimOffset * item.heroAnim.length / item.animSpeed);
		
		if(item.effectPrefab) {
			GameObject inst = ObjectPoolManager.Spawn(item.effectPrefab,
				position + Vector3.up * 10.0f, Quaternion.identity);
			if(item.effectSound != null) {
				AudioManager.PlaySound(item.effectSound, position);	
			}
		}
		yield return new WaitForSeconds(item.applyEffectTime);
		
		// damage here
		if(currUnit != null && currUnit.gameObject.activeInHierarchy) {
			int[] dmgs = new int[4] {45, 60, 100, 150};
			currUnit.ApplyDamage(dmgs[item.skillLevel], atk.thisUnit.damageType, atk.thisUnit);
		}
		float ex = magicDur - (Time.realtimeSinceStartup - startTime) - 0.6f;
		if(ex > 0) {
			yield return new WaitForSeconds(ex);			
		}	
		atk.FiringSkill = false;
		currItem = null;
		item.ResetCoolDown();
	}	
	
	
	/// <summary>
	/// Aborts on a boss target. Otherwise it sets the target creep's lifeCost to 0.
	/// </summary>
	IEnumerator NoThreat(SkillItem item) {
		if(atk.target != null && atk.target.tag == "EnemyBoss") {
			atk.FiringSkill = false;
			currItem = null;
			item.ResetCoolDown();			
			yield break;
		}
		
		atk.FiringSkill = true;
		atk.thisUnit.PlayAnim(item.name);
		
		if(item.heroSound != null) {
			AudioManager.PlaySound(item.heroSound, atk.thisUnit.cachedTransform.position);	
		}
		float startTime = Time.realtimeSinceStartup;
		yield return new WaitForSeconds(item.magicAnimOffset * item.heroAnim.length / item.animSpeed);
		
		if(item.effectPrefab && atk.target) {
			GameObject inst = ObjectPoolManager.Spawn(item.effectPrefab,
				atk.target.cachedTransform.position + Vector3.up * 1.5f, Quaternion.identity);
			if(item.effectSound != null) {
				AudioManager.PlaySound(item.effectSound, inst.transform.position);	
			}
		}
		
		yield return new WaitForSeconds(item.applyEffectTime);
		
		if(atk.target) {
			UnitCreep targetCreep = atk.target as UnitCreep;
			if(targetCreep != null) {
				targetCreep.lifeCost = 0;
				UnitHUDText unitHUD = atk.target.GetComponent<UnitHUDText>();
				if(unitHUD) {
					unitHUD.SetYellowText(ScreenSkillManager.instance.messageItems[37]);
					// The success notice is shown only when the creep has a UnitHUDText; a target
					// that is not a creep, or no target at all, gets the other notice.
					NGUINotify.instance.AddNotify(ScreenSkillManager.instance.messageItems[22]);
				}
			} else {
				NGUINotify.instance.AddNotify(ScreenSkillManager.instance.messageItems[23]);
			}
		} else {
			NGUINotify.instance.AddNotify(ScreenSkillManager.instance.messageItems[23]);
		}
		
		float ex = magicDur - (Time.realtimeSinceStartup - startTime) - 0.6f;
		if(ex > 0) {
			yield return new WaitForSeconds(ex);			
		}	
		atk.FiringSkill = false;
		currItem = null;
		item.ResetCoolDown();
	}
	
	/// <summary>
	/// Aborts on a boss target. Otherwise it applies 10000 damage of type 0 to whatever target
	/// remains after the waits.
	/// </summary>
	IEnumerator MoveFromBattle(SkillItem item) {
		if(atk.target != null && atk.target.tag == "EnemyBoss") {
			atk.FiringSkill = false;
			currItem = null;
			item.ResetCoolDown();
			
			yield break;
		}
		atk.FiringSkill = true;
		atk.thisUnit.PlayAnim(item.name);
		
		if(item.heroSound != null) {
			AudioManager.PlaySound(item.heroSound, atk.thisUnit.cachedTransform.position);	
		}
		float startTime = Time.realtimeSinceStartup;
		yield return new WaitForSeconds(item.magicAnimOffset * item.heroAnim.length / item.animSpeed);
		
		if(item.effectPrefab && atk.target) {
			GameObject inst = ObjectPoolManager.Spawn(item.effectPrefab,
				atk.target.cachedTransform.position + Vector3.up * 1.5f, Quaternion.identity);
			if(item.effectSound != null) {
				AudioManager.PlaySound(item.effectSound, inst.transform.position);	
			}
		}
		
		yield return new WaitForSeconds(item.applyEffectTime);
		
		// damage 
		if(atk.target) {
			atk.target.ApplyDamage(10000f, 0, atk.thisUnit);
			NGUINotify.instance.AddNotify(ScreenSkillManager.instance.messageItems[24]);
		} else {
			NGUINotify.instance.AddNotify(ScreenSkillManager.instance.messageItems[25]);	
		}
		
		float ex = magicDur - (Time.realtimeSinceStartup - startTime) - 0.6f;
		if(ex > 0) {
			yield return new WaitForSeconds(ex);			
		}	
		atk.FiringSkill = false;
		currItem = null;
		item.ResetCoolDown();
	}
}
