/*
 * Drives an enemy unit's special skills. Update polls each active EnemySkillItem and keeps the
 * first one WaitCoolDown hands back as currentItem. FireMagic then starts the coroutine named by
 * that item's SkillFunc string, passing the item as its argument. Each private coroutine plays
 * animations, moves the unit or effects with LeanTween, spawns pooled effects or applies damage.
 * At its end it clears isFiring, drops currentItem and resets the skill's cooldown so Update can
 * pick the next skill. The coroutines share targetUnit and targetPosition with Update, which uses
 * them to abort a running skill and release a caught unit when this unit dies or enters an
 * abnormal state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UnitEnemySkill : MonoBehaviour
{
    /// <summary>
    /// Skill definitions. Each item's heroAnims and animSpeed are read as parallel arrays, and its
    /// SkillFunc must name one of the coroutine methods below.
    /// </summary>
    public EnemySkillItem[] skills;

    /// <summary>
    /// Always replaced in Awake by the UnitCreepAttack on the same GameObject. Every method reaches
    /// the unit, its target and its animation state through it.
    /// </summary>
    public UnitCreepAttack atk;
    /// <summary>
    /// Attach points used by the coroutines. Index 0 is the anchor for caught units and for several
    /// effects. XYFire uses index 1, so that skill needs at least two entries.
    /// </summary>
    public GameObject[] attachObjs;
    public string heroDataKey = string.Empty;

    public float bfi;

    /// <summary>
    /// The selected skill. Update sets it only while it is null. It is cleared when a coroutine
    /// finishes, when FireMagic drops an out-of-battle skill, or through NullCurrentItem.
    /// </summary>
    private EnemySkillItem currentItem = null;
    /// <summary>
    /// Scratch slot for Update's per-frame WaitCoolDown result. It only matters through the copy
    /// into currentItem.
    /// </summary>
    private EnemySkillItem nextItem = null;
    /// <summary>
    /// Unit the running coroutine acts on. Update reads it to unparent a caught unit if the skill
    /// is aborted.
    /// </summary>
    private Unit targetUnit;
    /// <summary>
    /// Position captured by the running coroutine. Its y value restores a released unit's height in
    /// Update's abort path.
    /// </summary>
    private Vector3 targetPosition;
    private Queue<EnemySkillItem> skillQueue = new Queue<EnemySkillItem>();

    void Awake()
    {
        // Runs before OnEnable, so OnEnable's null check on atk passes from the first enable on.
        this.atk = this.GetComponent<UnitCreepAttack>();
        ReadFromConfig();
    }

    void Start()
    {
        // Every item gets a back-reference to this component, and its animation clips are
        // registered on the unit before any coroutine plays them by name.
        foreach (EnemySkillItem skill in this.skills)
        {
            skill.EnemySkill = this;

            #region AddAnimClip
            if (skill.heroAnims.Length > 0)
            {
                int index = 0;
                foreach (AnimationClip clip in skill.heroAnims)
                {
                    // Clips are registered under their own names because the coroutines later call
                    // PlayAnim and SetAnimSpeed with heroAnims[i].name.
                    this.atk.thisUnit.AddAnimClip(clip, clip.name, 10);
                    // animSpeed is indexed in step with heroAnims, so animSpeed needs at least as
                    // many entries as heroAnims has clips.
                    this.atk.thisUnit.SetAnimSpeed(clip.name, skill.animSpeed[index]);
                    index++;
                }
            }
            #endregion

            if (skill.effectPrefab != null)
            {
                // The effect prefab is handed to ObjectPoolManager here, ahead of the coroutines'
                // Spawn calls for the same prefab.
                ObjectPoolManager.New(skill.effectPrefab, 1);
            }

            skill.InitItem();
        }
    }

    /// <summary>
    /// Runs on every enable. It clears the unit's firing flag and restarts every skill's cooldown,
    /// so a re-enabled unit does not begin mid-skill.
    /// </summary>
    void OnEnable()
    {
        #region AnimatorState
        if (this.atk)
        {
            this.atk.thisUnit.isFiring = false;
        }
        #endregion

        for (int i = 0; i < this.skills.Length; i++)
        {
            this.skills[i].ResetCoolDown();
        }
    }

    void Update()
    {
        // Skill selection and the abort check are skipped entirely while the game runs slowed or
        // paused. For example, timeScale 0 or 0.5 returns here.
        if (Time.timeScale < 1)
            return;

        // An abnormal state or death cancels the running skill. The coroutine is stopped by the
        // same name string FireMagic used to start it, and all LeanTween moves on this GameObject
        // are cancelled.
        if (atk.thisUnit.InUnNormalState() || atk.thisUnit.IsDead())
        {
            if (this.currentItem != null)
            {
                StopCoroutine(this.currentItem.SkillFunc);
                LeanTween.cancel(gameObject);
                this.atk.thisUnit.isFiring = false;
                this.atk.thisUnit.attacking = false;
                // A caught unit is recognised by being parented under attachObjs[0], which is
                // where HXCatchHero puts it. It is unparented, keeps its current x and z, and
                // drops back to the stored targetPosition height.
                if (this.targetUnit != null && this.attachObjs.Length > 0 && this.targetUnit.transform.parent == this.attachObjs[0].transform)
                {
                    this.targetUnit.transform.parent = null;
                    this.targetUnit.transform.position = new Vector3(this.targetUnit.transform.position.x, this.targetPosition.y, this.targetUnit.transform.position.z);
                    this.targetUnit.catched = false;
                }
            }
            return;
        }

        // Each active skill's WaitCoolDown is called every frame. Once currentItem is set, later
        // results in the same or following frames are ignored until it is cleared. So when two
        // skills return items in one frame, the lower array index wins.
        for (int k = 0; k < this.skills.Length; k++)
        {
            if (this.skills[k].ActiveInList)
            {
                this.nextItem = this.skills[k].WaitCoolDown();
                if (this.nextItem != null && this.currentItem == null)
                {
                    this.currentItem = this.nextItem;
                }
            }
        }
    }

    void OnDisable()
    {
        // Stopping all coroutines also ends any running skill midway. That coroutine's own
        // end-of-skill cleanup (currentItem, cooldown reset) then never runs.
        this.StopAllCoroutines();

        #region AnimatorState
        if (this.atk)
        {
            this.atk.thisUnit.isFiring = false;
        }
        #endregion
    }

    /// <summary>
    /// Fire magic immediately
    /// </summary>
    public void FireMagic()
    {
        // A skill starts only when one is selected, its item reports it can fire, nothing is
        // already firing, and the unit is in a normal state. Otherwise the call does nothing and
        // currentItem stays set for a later call.
        if (this.currentItem != null && this.currentItem.canFireNow && !this.atk.thisUnit.isFiring && !this.atk.thisUnit.InUnNormalState())
        {
            // A battle-only skill with no current target is dropped instead of started, which
            // frees Update to select again on the next frame.
            if (this.currentItem.OnlyInBattle && this.atk.target == null)
            {
                this.currentItem = null;
                return;
            }

            // Uses the string overload of StartCoroutine. SkillFunc is a method name on this
            // component, and the item becomes the coroutine's skill parameter.
            StartCoroutine(this.currentItem.SkillFunc, this.currentItem);
        }
    }

    /// <summary>
    /// Test magic is applicable or not now.
    /// </summary>
    public bool IsApplicable()
    {
        // Checks every skill, regardless of ActiveInList or the current selection. An empty skills
        // array returns false.
        foreach (EnemySkillItem skill in this.skills)
        {
            if (skill.canFireNow)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// If use dead hit back magic.
    /// </summary>
    public bool UseHitBacked()
    {
        // Reports the flag of the selected or running skill only. With nothing selected the answer
        // is false.
        if (this.currentItem != null)
            return this.currentItem.useDeadHitBack;
        return false;
    }

    /// <summary>
    /// Test is firing now.
    /// </summary>
    public bool IsFiring()
    {
        return this.atk.thisUnit.isFiring;
    }

    /// <summary>
    /// Lets callers discard the selected skill so Update picks afresh on its next frame.
    /// </summary>
    public void NullCurrentItem()
    {
        this.currentItem = null;
    }

    public void ReadFromConfig()
    {
    }

    /// <summary>
    /// Needs at least two clips. heroAnims[0] covers the approach and the return, and heroAnims[1]
    /// is the strike. Only the first GameObject tagged "Ally" is targeted.
    /// </summary>
    private IEnumerator XZDestroyTower(EnemySkillItem skill)
    {
        // Here targetPosition is this unit's own start position. Update's abort path reads only
        // its height.
        this.targetPosition = this.atk.thisUnit.cachedTransform.position;
        this.atk.thisUnit.isFiring = true;
        Vector3 startPosition = this.atk.thisUnit.cachedTransform.position;
        GameObject[] objectsWithTag = GameObject.FindGameObjectsWithTag("Ally");

        if (objectsWithTag != null && objectsWithTag.Length > 0)
        {
            this.atk.thisUnit.attacking = true;
            if (skill.heroSound != null) AudioManager.PlaySound(skill.heroSound, this.atk.thisUnit.cachedTransform.position);
            this.atk.thisUnit.cachedTransform.LookAt(objectsWithTag[0].transform);
            this.atk.thisUnit.PlayAnim(skill.heroAnims[0].name);
            // Fixed wind-up wait before the dash, independent of the clip's length.
            yield return new WaitForSeconds(0.6f);

            // The unit moves to a point 2 units along world +x from the target over 0.5 s. The
            // next wait matches that tween.
            LeanTween.move(this.gameObject, objectsWithTag[0].transform.position + Vector3.right * 2f, 0.5f);
            yield return new WaitForSeconds(0.5f);
            this.atk.thisUnit.cachedTransform.LookAt(objectsWithTag[0].transform);
            this.atk.thisUnit.PlayAnim(skill.heroAnims[1].name);
            // The hit lands part-way through the strike clip. For example, a 1.2 s clip with
            // magicAnimOffset 0.5 deals damage after 0.6 s and waits the other 0.6 s afterwards.
            // animSpeed is not applied here.
            float time = skill.heroAnims[1].length * skill.magicAnimOffset;
            yield return new WaitForSeconds(time);
            // Damage is dealt with no source unit and damage type 0.
            objectsWithTag[0].GetComponent<Unit>().ApplyDamage(80f, 0, null);
            yield return new WaitForSeconds(skill.heroAnims[1].length - time);

            // The walk back and the end-of-skill cleanup run only if the unit is still able to
            // act. Otherwise the flags are left as they are.
            if (!this.atk.thisUnit.InUnNormalState() && !this.atk.thisUnit.IsDead())
            {
                this.atk.thisUnit.cachedTransform.LookAt(startPosition);
                this.atk.thisUnit.PlayAnim(skill.heroAnims[0].name);
                yield return new WaitForSeconds(0.6f);
                LeanTween.move(this.gameObject, startPosition, 0.5f);
                yield return new WaitForSeconds(0.5f);
                this.atk.thisUnit.attacking = false;
                this.atk.thisUnit.isFiring = false;
                this.currentItem = null;
                skill.ResetCoolDown();
            }
        }
        else
        {
            // With no tagged object the skill ends at once without animating, but its cooldown
            // still restarts.
            this.atk.thisUnit.isFiring = false;
            this.currentItem = null;
            skill.ResetCoolDown();
        }
    }

    private IEnumerator YBEleck(EnemySkillItem skill)
    {
        // Takes the attack component's current target. targetPosition is fixed now, so the effect
        // lands where the target stood when the cast began.
        this.targetUnit = this.atk.target;
        this.targetPosition = this.targetUnit.cachedTransform.position;
        this.atk.thisUnit.isFiring = true;
        this.atk.thisUnit.SetAnimSpeed(skill.heroAnims[0].name, skill.animSpeed[0]);
        this.atk.thisUnit.PlayAnim(skill.heroAnims[0].name);
        if (skill.heroSound != null) AudioManager.PlaySound(skill.heroSound, this.atk.thisUnit.cachedTransform.position);
        // The clip's real duration is length / animSpeed, and the hit comes at the magicAnimOffset
        // fraction of it. For example, length 2, speed 2 and offset 0.5 give 0.5 s, and the tail
        // wait below is 1 - 0.5 + 0.1 = 0.6 s.
        float fireDelay = skill.heroAnims[0].length / skill.animSpeed[0] * skill.magicAnimOffset;
        yield return new WaitForSeconds(fireDelay);
        ObjectPoolManager.Spawn(skill.effectPrefab, this.targetPosition, Quaternion.Euler(270, 0, 0));
        if (skill.effectSound != null) AudioManager.PlaySound(skill.effectSound, this.targetPosition);

        // Damage is applied only if the target still exists and is active in the hierarchy. Both
        // branches then wait out the clip and end the skill the same way.
        if (this.targetUnit != null && this.targetUnit.gameObject.activeInHierarchy)
        {

            this.targetUnit.ApplyDamage(150f, this.atk.thisUnit.damageType, this.atk.thisUnit);
            yield return new WaitForSeconds(skill.heroAnims[0].length / skill.animSpeed[0] - fireDelay + 0.1f);
            this.atk.thisUnit.isFiring = false;
            this.currentItem = null;
            skill.ResetCoolDown();
        }
        else
        {
            yield return new WaitForSeconds(skill.heroAnims[0].length / skill.animSpeed[0] - fireDelay + 0.1f);
            this.atk.thisUnit.isFiring = false;
            this.currentItem = null;
            skill.ResetCoolDown();
        }
    }

    private IEnumerator YBCatchHero(EnemySkillItem skill)
    {
        // Searches a 50-unit sphere on the user-controlled hero layer and uses the first collider
        // returned. The skill proceeds only if that unit is more than 5 units away.
        Collider[] hits = Physics.OverlapSphere(base.transform.position, 50f, 1 << LayerManager.LayerHeroUserControl());
        if (hits != null && hits.Length > 0 && Vector3.Distance(hits[0].transform.position, base.transform.position) > 5f)
        {
            targetUnit = hits[0].GetComponent<Unit>();
            targetPosition = targetUnit.cachedTransform.position;
            atk.thisUnit.attacking = true;
            Vector3 startPosition = atk.thisUnit.cachedTransform.position;
            this.atk.thisUnit.cachedTransform.LookAt(hits[0].transform);
            atk.thisUnit.isFiring = true;
            atk.thisUnit.PlayAnim(skill.heroAnims[0].name);
            if (skill.heroSound != null) AudioManager.PlaySound(skill.heroSound, this.atk.thisUnit.cachedTransform.position);
            // The windup here ignores animSpeed: length times magicAnimOffset only.
            float delay = skill.heroAnims[0].length * skill.magicAnimOffset;
            yield return new WaitForSeconds(delay);
            this.atk.thisUnit.cachedTransform.LookAt(hits[0].transform);
            this.targetPosition = this.targetUnit.cachedTransform.position;
            // Speed 0 freezes the pose during the dash. It is set back to 1 before the unit
            // returns.
            atk.thisUnit.SetAnimSpeed(skill.heroAnims[0].name, 0);
            Vector3 offset = hits[0].transform.position - base.transform.position;
            // The stopping point is 4 units short of the target along the line between them. For
            // example, from the origin to a target at (10,0,0) the unit dashes to (6,0,0) in 0.2
            // s.
            Vector3 destination = hits[0].transform.position - offset.normalized * 4;
            LeanTween.move(base.gameObject, destination, 0.2f);
            yield return new WaitForSeconds(0.2f);
            // Shifts the target by the unit vector that points from it back to this unit.
            // Translate's default Space.Self means the vector is applied along the target's local
            // axes.
            hits[0].gameObject.transform.Translate(-(hits[0].transform.position - base.transform.position).normalized);

            if (skill.effectSound != null) AudioManager.PlaySound(skill.effectSound, this.atk.thisUnit.cachedTransform.position);

            if (this.targetUnit != null && this.targetUnit.gameObject.activeInHierarchy)
            {
                targetUnit.ApplyDamage(150, atk.thisUnit.damageType, atk.thisUnit);
            }
            yield return new WaitForSeconds(0.2f);

            atk.thisUnit.SetAnimSpeed(skill.heroAnims[0].name, 1);
            atk.transform.LookAt(startPosition);
            LeanTween.move(gameObject, startPosition, 0.2f);
            // The wait is 0.1 s longer than the 0.2 s return tween, so the move completes before
            // the flags clear.
            yield return new WaitForSeconds(0.3f);
            atk.thisUnit.isFiring = false;
            atk.thisUnit.attacking = false;
            this.currentItem = null;
            skill.ResetCoolDown();
            yield break;
        }
        atk.thisUnit.isFiring = false;
        atk.thisUnit.attacking = false;
        this.currentItem = null;
        skill.ResetCoolDown();
    }

    private IEnumerator YBEleckTower(EnemySkillItem skill)
    {
        // Looks for towers within 9 units and picks one at random. Random.Range with int bounds
        // excludes the upper bound, so every index from 0 to Length - 1 is possible.
        Collider[] hits = Physics.OverlapSphere(transform.position, 9f, 1 << LayerManager.LayerTower());
        if (hits != null && hits.Length > 0)
        {
            targetUnit = hits[UnityEngine.Random.Range(0, hits.Length)].GetComponent<Unit>();
            targetPosition = targetUnit.cachedTransform.position;
            atk.thisUnit.isFiring = true;
            atk.thisUnit.SetAnimSpeed(skill.heroAnims[0].name, skill.animSpeed[0]);
            atk.thisUnit.PlayAnim(skill.heroAnims[0].name);
            if (skill.heroSound != null) AudioManager.PlaySound(skill.heroSound, this.atk.thisUnit.cachedTransform.position);
            float fireDelay = skill.heroAnims[0].length / skill.animSpeed[0] * skill.magicAnimOffset;
            yield return new WaitForSeconds(fireDelay);

            // The effect spawns at the tower position captured before the windup.
            ObjectPoolManager.Spawn(skill.effectPrefab, targetPosition, Quaternion.Euler(270, 0, 0));
            if (skill.effectSound != null) AudioManager.PlaySound(skill.effectSound, this.targetPosition);

            if (this.targetUnit != null && this.targetUnit.gameObject.activeInHierarchy)
            {
                targetUnit.ApplyDamage(150f, atk.thisUnit.damageType, atk.thisUnit);
                yield return new WaitForSeconds(skill.heroAnims[0].length / skill.animSpeed[0] - fireDelay + 0.1f);
                atk.thisUnit.isFiring = false;
                this.currentItem = null;
                skill.ResetCoolDown();
            }
            else
            {
                yield return new WaitForSeconds(skill.heroAnims[0].length / skill.animSpeed[0] - fireDelay + 0.1f);
                atk.thisUnit.isFiring = false;
                this.currentItem = null;
                skill.ResetCoolDown();
            }
            yield break;
        }

        atk.thisUnit.isFiring = false;
        this.currentItem = null;
        skill.ResetCoolDown();
    }

    /// <summary>
    /// The search uses the hero layer, unlike the user-controlled layer in the other catch skills.
    /// The caught unit is carried on attachObjs[0] for about one second.
    /// </summary>
    private IEnumerator HXCatchHero(EnemySkillItem skill)
    {
        Collider[] hits = Physics.OverlapSphere(transform.position, 50f, 1 << LayerManager.LayerHero());
        if (hits != null && hits.Length > 0)
        {
            targetUnit = hits[0].GetComponent<Unit>();
            targetPosition = targetUnit.cachedTransform.position;
            atk.thisUnit.attacking = true;
            Vector3 position = atk.thisUnit.cachedTransform.position;
            // Copied before the catch so the release can restore the hero's original height even
            // though targetPosition is reused.
            Vector3 heroStartPosition = this.targetPosition;
            atk.thisUnit.cachedTransform.LookAt(hits[0].transform);
            atk.thisUnit.isFiring = true;
            // The clip plays at double speed during the approach and the return, and is frozen at
            // speed 0 while holding the hero.
            atk.thisUnit.SetAnimSpeed(skill.heroAnims[0].name, 2f);
            atk.thisUnit.PlayAnim(skill.heroAnims[0].name);
            if (skill.heroSound != null) AudioManager.PlaySound(skill.heroSound, this.atk.thisUnit.cachedTransform.position);
            float skillAnimTime = skill.heroAnims[0].length * skill.magicAnimOffset;
            yield return new WaitForSeconds(0.2f);
            // The unit moves onto the hero's own position over 0.2 s, with no stand-off distance.
            LeanTween.move(base.gameObject, hits[0].transform.position, 0.2f);
            yield return new WaitForSeconds(0.2f);

            if (skill.effectSound != null) AudioManager.PlaySound(skill.effectSound, this.atk.thisUnit.cachedTransform.position);

            if (this.targetUnit != null && this.targetUnit.gameObject.activeInHierarchy)
            {
                (this.targetUnit as UnitHero).StopAllAnim();
                (this.targetUnit as UnitHero).StopAnimation();
                this.targetUnit.catched = true;
                // Parenting under the attach point at zero local offset makes the caught unit move
                // with that point. Update's abort path detects a catch by this parent.
                this.targetUnit.transform.parent = attachObjs[0].transform;
                this.targetUnit.transform.localPosition = Vector3.zero;
            }
            atk.thisUnit.SetAnimSpeed(skill.heroAnims[0].name, 0f);
            yield return new WaitForSeconds(0.5f);

            ObjectPoolManager.Spawn(skill.effectPrefab, attachObjs[0].transform.position, Quaternion.identity);
            // Damage is dealt with no source unit and damage type 0, after the half-second hold.
            this.targetUnit.ApplyDamage(150, 0, null);
            yield return new WaitForSeconds(0.5f);

            atk.thisUnit.SetAnimSpeed(skill.heroAnims[0].name, 2f);
            if (this.targetUnit != null && this.targetUnit.gameObject.activeInHierarchy)
            {
                this.targetUnit.transform.parent = null;
                // The release keeps the hero's current x and z and restores only the y it had
                // before the catch.
                this.targetUnit.transform.position = new Vector3(this.targetUnit.transform.position.x, heroStartPosition.y, this.targetUnit.transform.position.z);
                this.targetUnit.catched = false;
            }
            this.atk.transform.LookAt(position);
            LeanTween.move(base.gameObject, position, 0.2f);
            yield return new WaitForSeconds(0.3f);

            atk.thisUnit.isFiring = false;
            atk.thisUnit.attacking = false;
            this.currentItem = null;
            skill.ResetCoolDown();
            yield break;
        }
        atk.thisUnit.isFiring = false;
        atk.thisUnit.attacking = false;
        this.currentItem = null;
        skill.ResetCoolDown();
    }

    private IEnumerator WindMagic(EnemySkillItem skill)
    {
        Unit target = atk.target;
        targetUnit = target;
        targetPosition = target.cachedTransform.position;
        atk.thisUnit.isFiring = true;
        atk.thisUnit.PlayAnim(skill.heroAnims[0].name);
        if (skill.heroSound != null) AudioManager.PlaySound(skill.heroSound, atk.thisUnit.cachedTransform.position);
        float fireDelay = skill.heroAnims[0].length / skill.animSpeed[0] * skill.magicAnimOffset;
        yield return new WaitForSeconds(fireDelay);
        // Direction is taken after the windup, from the target's current position, not from the
        // stored targetPosition.
        Vector3 direction = (targetUnit.cachedTransform.position - transform.position).normalized;
        // The effect starts 1 unit from this unit toward the target and is tweened to 10 units out
        // over 5 s.
        GameObject effect = ObjectPoolManager.Spawn(skill.effectPrefab, transform.position + direction, Quaternion.identity);

        if (skill.effectSound != null) AudioManager.PlaySound(skill.effectSound, this.targetPosition);

        LeanTween.move(effect, transform.position + direction * 10, 5f);
        // The skill keeps isFiring set for the full 5 s flight of the effect.
        yield return new WaitForSeconds(5f);
        atk.thisUnit.isFiring = false;
        this.currentItem = null;
        skill.ResetCoolDown();
    }

    private IEnumerator LZMagic(EnemySkillItem skill)
    {
        Collider[] hits = Physics.OverlapSphere(base.transform.position, 50f, 1 << LayerManager.LayerHeroUserControl());
        if (hits != null && hits.Length > 0)
        {
            this.targetPosition = hits[0].transform.position;
            atk.thisUnit.isFiring = true;
            // Turns the component's own transform rather than cachedTransform toward the first
            // hero found within 50 units.
            transform.LookAt(this.targetPosition);
            atk.thisUnit.PlayAnim(skill.heroAnims[0].name);
            if (skill.heroSound != null) AudioManager.PlaySound(skill.heroSound, this.atk.thisUnit.cachedTransform.position);
            float fireDelay = skill.heroAnims[0].length * skill.magicAnimOffset;
            yield return new WaitForSeconds(fireDelay);

            Vector3 direction = (hits[0].transform.position - transform.position).normalized;
            // The effect appears 1 unit from attachObjs[0] toward the target and takes this unit's
            // rotation.
            ObjectPoolManager.Spawn(skill.effectPrefab, attachObjs[0].transform.position + direction, transform.rotation);

            if (skill.effectSound != null) AudioManager.PlaySound(skill.effectSound, this.targetPosition);

            // The tail wait uses the raw clip length, so together with fireDelay the skill lasts
            // exactly heroAnims[0].length seconds.
            yield return new WaitForSeconds(skill.heroAnims[0].length - fireDelay);
            atk.thisUnit.isFiring = false;
            this.currentItem = null;
            skill.ResetCoolDown();
            yield break;
        }
        atk.thisUnit.isFiring = false;
        this.currentItem = null;
        skill.ResetCoolDown();
    }

    private IEnumerator XYAtk1(EnemySkillItem skill)
    {
        this.targetUnit = this.atk.target;
        this.targetPosition = this.targetUnit.cachedTransform.position;
        this.atk.thisUnit.isFiring = true;
        this.atk.thisUnit.SetAnimSpeed(skill.heroAnims[0].name, skill.animSpeed[0]);
        this.atk.thisUnit.PlayAnim(skill.heroAnims[0].name);
        if (skill.heroSound != null) AudioManager.PlaySound(skill.heroSound, this.atk.thisUnit.cachedTransform.position);
        float fireDelay = skill.heroAnims[0].length / skill.animSpeed[0] * skill.magicAnimOffset;
        yield return new WaitForSeconds(fireDelay);

        // The blast is centred on attachObjs[0], not on the target.
        ObjectPoolManager.Spawn(skill.effectPrefab, attachObjs[0].transform.position, Quaternion.Euler(270, 0, 0));
        if (skill.effectSound != null) AudioManager.PlaySound(skill.effectSound, this.targetPosition);

        // Shift binds tighter than |, so the mask has both hero layers set. Every collider within
        // 6 units of the attach point takes 150 damage.
        Collider[] hits = Physics.OverlapSphere(attachObjs[0].transform.position, 6f, 1 << LayerManager.LayerHero() | 1 << LayerManager.LayerHeroUserControl());

        if (hits != null && hits.Length > 0)
        {
            for (int i = 0; i < hits.Length; i++)
            {
                // Each collider found is asked for its Unit component in turn, and damage is
                // applied to each one.
                Unit unit = hits[i].GetComponent<Unit>();
                unit.ApplyDamage(150, 0, null);
            }
        }
        yield return new WaitForSeconds(skill.heroAnims[0].length - fireDelay);
        this.atk.thisUnit.isFiring = false;
        this.atk.thisUnit.attacking = false;
        this.currentItem = null;
        skill.ResetCoolDown();
    }

    private IEnumerator XYFire(EnemySkillItem skill)
    {
        this.targetUnit = this.atk.target;
        this.targetPosition = this.targetUnit.cachedTransform.position;
        this.atk.thisUnit.isFiring = true;
        this.atk.thisUnit.SetAnimSpeed(skill.heroAnims[0].name, skill.animSpeed[0]);
        this.atk.thisUnit.PlayAnim(skill.heroAnims[0].name);
        if (skill.heroSound != null) AudioManager.PlaySound(skill.heroSound, this.atk.thisUnit.cachedTransform.position);
        float fireDelay = skill.heroAnims[0].length / skill.animSpeed[0] * skill.magicAnimOffset;
        yield return new WaitForSeconds(fireDelay);
        // The effect is parented to attachObjs[1], so it follows that attach point after spawning.
        GameObject effect = ObjectPoolManager.Spawn(skill.effectPrefab, attachObjs[1].transform.position, transform.rotation);
        effect.transform.parent = attachObjs[1].transform;

        if (skill.effectSound != null) AudioManager.PlaySound(skill.effectSound, this.targetPosition);

        yield return new WaitForSeconds(skill.heroAnims[0].length / skill.animSpeed[0] - fireDelay);
        this.atk.thisUnit.isFiring = false;
        this.atk.thisUnit.attacking = false;
        this.currentItem = null;
        skill.ResetCoolDown();
    }

    private IEnumerator XYCatchHero(EnemySkillItem skill)
    {
        Collider[] hits = Physics.OverlapSphere(transform.position, 50f, 1 << LayerManager.LayerHeroUserControl());
        // Same pattern as YBCatchHero, but the target must be more than 8 units away and it is not
        // pushed after the strike.
        if (hits != null && hits.Length > 0 && Vector3.Distance(hits[0].transform.position, transform.position) > 8f)
        {
            targetUnit = hits[0].GetComponent<Unit>();
            targetPosition = targetUnit.cachedTransform.position;
            atk.thisUnit.attacking = true;
            Vector3 position = atk.thisUnit.cachedTransform.position;
            atk.thisUnit.cachedTransform.LookAt(hits[0].transform);
            atk.thisUnit.isFiring = true;
            atk.thisUnit.PlayAnim(skill.heroAnims[0].name);
            if (skill.heroSound != null) AudioManager.PlaySound(skill.heroSound, this.atk.thisUnit.cachedTransform.position);
            float delay = skill.heroAnims[0].length * skill.magicAnimOffset;
            yield return new WaitForSeconds(delay);
            atk.thisUnit.cachedTransform.LookAt(hits[0].transform);
            this.targetPosition = this.targetUnit.cachedTransform.position;
            atk.thisUnit.SetAnimSpeed(skill.heroAnims[0].name, 0);
            Vector3 offset = hits[0].transform.position - base.transform.position;
            // Stops 4 units short of the hero along the approach line, reached in 0.2 s.
            Vector3 destination = hits[0].transform.position - offset.normalized * 4;
            LeanTween.move(base.gameObject, destination, 0.2f);
            yield return new WaitForSeconds(0.2f);

            if (skill.effectSound != null) AudioManager.PlaySound(skill.effectSound, this.atk.thisUnit.cachedTransform.position);

            if (this.targetUnit != null && this.targetUnit.gameObject.activeInHierarchy)
            {
                // The hit lands only if the target is still active after the dash.
                targetUnit.ApplyDamage(15000, atk.thisUnit.damageType, atk.thisUnit);
            }
            yield return new WaitForSeconds(0.2f);

            atk.thisUnit.SetAnimSpeed(skill.heroAnims[0].name, 1f);
            atk.transform.LookAt(position);
            LeanTween.move(gameObject, position, 0.2f);
            yield return new WaitForSeconds(0.3f);
            atk.thisUnit.isFiring = false;
            atk.thisUnit.attacking = false;
            this.currentItem = null;
            skill.ResetCoolDown();
            yield break;
        }
        atk.thisUnit.isFiring = false;
        atk.thisUnit.attacking = false;
        this.currentItem = null;
        skill.ResetCoolDown();
        yield break;
    }

    private IEnumerator HXStunTower(EnemySkillItem skill)
    {
        // Towers within 8 units are candidates and one is picked at random. A tower already
        // stunned gets no cast.
        Collider[] hits = Physics.OverlapSphere(transform.position, 8f, 1 << LayerManager.LayerTower());
        if (hits != null && hits.Length > 0)
        {
            UnitTower tower = hits[UnityEngine.Random.Range(0, hits.Length)].GetComponent<UnitTower>();
            this.targetPosition = tower.cachedTransform.position;
            if (tower != null && !tower.stunned)
            {
                atk.thisUnit.isFiring = true;
                atk.thisUnit.SetAnimSpeed(skill.heroAnims[0].name, skill.animSpeed[0]);
                atk.thisUnit.PlayAnim(skill.heroAnims[0].name);
                if (skill.heroSound != null) AudioManager.PlaySound(skill.heroSound, this.atk.thisUnit.cachedTransform.position);
                float delay = skill.heroAnims[0].length / skill.animSpeed[0] * skill.magicAnimOffset;
                yield return new WaitForSeconds(delay);
                // The effect spawns 2.5 units above the tower and its ForbiddenLogic component is
                // started on that tower.
                GameObject effect = ObjectPoolManager.Spawn(skill.effectPrefab, this.targetPosition + Vector3.up * 2.5f, Quaternion.identity);
                if (skill.effectSound != null) AudioManager.PlaySound(skill.effectSound, this.targetPosition);
                effect.GetComponent<ForbiddenLogic>().StartLogic(tower);
                // Waits out the rest of the clip plus 0.1 s. For example, a clip of length 1.5 at
                // speed 1.5 with offset 0.4 fires at 0.4 s and ends 0.7 s later.
                yield return new WaitForSeconds(skill.heroAnims[0].length / skill.animSpeed[0] - delay + 0.1f);
                atk.thisUnit.isFiring = false;
                this.currentItem = null;
                skill.ResetCoolDown();
                yield break;
            }
            // Reached when the picked tower is already stunned. The skill ends without animating,
            // and its cooldown still restarts.
            atk.thisUnit.isFiring = false;
            this.currentItem = null;
            skill.ResetCoolDown();
        }
        else
        {
            atk.thisUnit.isFiring = false;
            this.currentItem = null;
            skill.ResetCoolDown();
            yield break;
        }
    }
}
