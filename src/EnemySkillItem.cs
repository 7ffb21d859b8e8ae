/*
 * Holds one serializable enemy skill's settings and tracks its cooldown. Callers poll
 * WaitCoolDown, which returns this item once the cooldown plus any reserved extra time has passed
 * and EnemySkill is not firing; otherwise it returns null. ResetCoolDown restarts the wait after a
 * use.
 */
using System;
using UnityEngine;

[Serializable]
public class EnemySkillItem
{
    public bool OnlyInBattle = false;
    public string name = "magic";
    public string SkillFunc = String.Empty;

    public bool useDeadHitBack = false;

    public int skillLevel = 0;
    public int target;
    public UnitEnemySkill EnemySkill;

    public bool ActiveInList = true;
    public bool canFireNow = true;

    public float[] animSpeed;
    public AnimationClip[] heroAnims;
    public float cooldown = 1f;
    public AudioClip effectSound;
    public AudioClip heroSound;

    public GameObject effectPrefab;
    public GameObject effectPrefab2;
    public float magicAnimOffset;
    public float applyEffectTime;
    public float lastFireTime;

    /// <summary>
    /// Added to cooldown in WaitCoolDown and set to 2 when the cooldown ends while EnemySkill is
    /// still firing; both reset methods clear it.
    /// </summary>
    private float reservedExtraTime = 0;
    public int damageType = 0;

    public void ResetCoolDown()
    {
        canFireNow = false;
        lastFireTime = Time.time;
        reservedExtraTime = 0;
    }

    public EnemySkillItem WaitCoolDown()
    {
        // With cooldown 1 and lastFireTime 10, the check passes at time 11; if EnemySkill is
        // firing then, the threshold becomes 3, so the next try succeeds at 13.
        if (Time.time - lastFireTime >= cooldown + reservedExtraTime)
        {
            if (!EnemySkill.IsFiring())
            {
                canFireNow = true;
                lastFireTime = Time.time;

                return this;
            }
            else reservedExtraTime = 2;
        }

        return null;
    }

    public void ResetItem()
    {
        // After this, elapsed time is measured from game start, so the skill is ready once
        // Time.time reaches cooldown.
        lastFireTime = 0;
        canFireNow = false;
        reservedExtraTime = 0;
    }

    public void InitItem()
    {
    }
}
