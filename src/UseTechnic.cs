/*
 * Sets TechnicItem unlock flags from four entries of PlayerData.ࢽ.bvx, one entry for each of the
 * Arrow, Cannon, Magic and Barrack arrays, and answers tower bonus queries from those flags. Each
 * query checks the tower's class and fixed item indices up to 4, so each array needs at least five
 * items. Every query returns its neutral value, which is 0, false, or 1.0 for the discount
 * methods, when GameControl.ࡡ is _GameMode.EAG.
 */
using System;
using UnityEngine;

public class TechnicManager : MonoBehaviour
{
    public static TechnicManager instance;

    public TechnicItem[] ArrowTech;
    public TechnicItem[] CannonTech;
    public TechnicItem[] MagicTech;
    public TechnicItem[] BarrackTech;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        ReadTechData();
    }

    /// <summary>
    /// An item unlocks when its entry's ࠅ is above 0 and at least the item's level, so ࠅ 3 unlocks
    /// items of level 1, 2 and 3 but not 4. This method only ever sets UnLocked to true.
    /// </summary>
    public void ReadTechData()
    {
        TechnicAttr arrowAttr = PlayerData.ࢽ.bvx["jianta"];
        TechnicAttr cannonAttr = PlayerData.ࢽ.bvx["pao"];
        TechnicAttr magicAttr = PlayerData.ࢽ.bvx["mofata"];
        TechnicAttr barrackAttr = PlayerData.ࢽ.bvx["bingying"];

        for (int i = 0; i < ArrowTech.Length; i++)
        {
            if (arrowAttr.ࠅ > 0 && arrowAttr.ࠅ >= ArrowTech[i].level)
            {
                ArrowTech[i].UnLocked = true;
            }
        }

        for (int i = 0; i < CannonTech.Length; i++)
        {
            if (cannonAttr.ࠅ > 0 && cannonAttr.ࠅ >= CannonTech[i].level)
            {
                CannonTech[i].UnLocked = true;
            }
        }

        for (int i = 0; i < MagicTech.Length; i++)
        {
            if (magicAttr.ࠅ > 0 && magicAttr.ࠅ >= MagicTech[i].level)
            {
                MagicTech[i].UnLocked = true;
            }
        }

        for (int i = 0; i < BarrackTech.Length; i++)
        {
            if (barrackAttr.ࠅ > 0 && barrackAttr.ࠅ >= BarrackTech[i].level)
            {
                BarrackTech[i].UnLocked = true;
            }
        }
    }

    #region TowerAffected
    public float GetTowerSellRatioByTechnic(UnitTower tower)
    {
        if (GameControl.ࡡ == _GameMode.EAG)
            return 0;

        if (tower.towerClass == _TowerClass.Arrow && ArrowTech[0].UnLocked)
        {
            return 0.15f;
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// Returns extra damage, not a multiplier. The higher tier is tested first so the tiers do not
    /// stack: 100 simple damage on a Cannon gives 19 with CannonTech[4], or 10 with only
    /// CannonTech[0].
    /// </summary>
    public float GetTowerDamageByTechnic(UnitTower tower)
    {
        if (GameControl.ࡡ == _GameMode.EAG)
            return 0;

        if (tower.towerClass == _TowerClass.Arrow && ArrowTech[1].UnLocked)
        {
            return tower.GetSimpleDamage() * 0.17f;
        }
        else if (tower.towerClass == _TowerClass.Cannon)
        {
            if (CannonTech[4].UnLocked)
                return tower.GetSimpleDamage() * 0.19f;
            else if (CannonTech[0].UnLocked)
                return tower.GetSimpleDamage() * 0.1f;
        }
        else if (tower.towerClass == _TowerClass.Magic)
        {
            if (MagicTech[4].UnLocked)
                return tower.GetSimpleDamage() * 0.17f;
            else if (MagicTech[3].UnLocked)
                return tower.GetSimpleDamage() * 0.1f;
        }
        return 0;
    }

    public float GetTowerRangeByTechnic(UnitTower tower)
    {
        if (GameControl.ࡡ == _GameMode.EAG)
            return 0;

        // An Arrow tower with neither ArrowTech[3] nor ArrowTech[2] unlocked falls through to 0
        // without testing the other classes.
        if (tower.towerClass == _TowerClass.Arrow)
        {
            if (ArrowTech[3].UnLocked)
                return 1.3f;
            else if (ArrowTech[2].UnLocked)
                return 0.5f;
        }
        else if (tower.towerClass == _TowerClass.Cannon && CannonTech[2].UnLocked)
        {
            return 1.6f;
        }
        else if (tower.towerClass == _TowerClass.Magic && MagicTech[1].UnLocked)
        {
            return 1.3f;
        }
        else if (tower.towerClass == _TowerClass.Barrack && BarrackTech[0].UnLocked)
        {
            return 1f;
        }

        return 0;
    }

    public float GetTowerBuildDiscountByTechnic(UnitTower tower)
    {
        if (GameControl.ࡡ == _GameMode.EAG)
            return 1.0f;

        if (tower.towerClass == _TowerClass.Magic && MagicTech[0].UnLocked)
        {
            return 0.9f;
        }
        else
        {
            return 1.0f;
        }
    }

    public float GetTowerUpgradeDiscountByTechnic(UnitTower tower)
    {
        if (GameControl.ࡡ == _GameMode.EAG)
            return 1.0f;

        // The tower classes are distinct, so at most one branch matches. For example, a Cannon
        // with CannonTech[4] gets 0.75.
        if (tower.towerClass == _TowerClass.Arrow && ArrowTech[4].UnLocked)
        {
            return 0.85f;
        }
        else if (tower.towerClass == _TowerClass.Magic && MagicTech[0].UnLocked)
        {
            return 0.9f;
        }
        else if (tower.towerClass == _TowerClass.Cannon && CannonTech[4].UnLocked)
        {
            return 0.75f;
        }
        else
        {
            return 1.0f;
        }
    }

    public float GetTowerCDTimeReduceByTechnic(UnitTower tower)
    {
        if (GameControl.ࡡ == _GameMode.EAG)
            return 0;

        if (tower.towerClass == _TowerClass.Cannon && CannonTech[1].UnLocked)
        {
            return 0.1f;
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// A Magic tower with MagicTech[2] unlocked grants a flat 1 resource per call.
    /// </summary>
    public void TowerKilledCreepGainResource(UnitTower tower)
    {
        if (GameControl.ࡡ == _GameMode.EAG)
            return;

        if (tower.towerClass == _TowerClass.Magic && MagicTech[2].UnLocked)
        {
            GameControl.GainResource(1);
        }
    }
    #endregion

    #region WarriorAffected
    public float AddWarriorHPPercent(UnitTower tower)
    {
        if (GameControl.ࡡ == _GameMode.EAG)
            return 0;

        // BarrackTech[3] gives 0.25 and takes precedence over the 0.05 from BarrackTech[1]; the
        // two values are never added.
        if (tower.towerClass == _TowerClass.Barrack)
        {
            if (BarrackTech[3].UnLocked)
                return 0.25f;
            else if (BarrackTech[1].UnLocked)
                return 0.05f;
        }
        return 0;
    }

    public float ReduceWarriorSpawnTime(UnitTower tower)
    {
        if (GameControl.ࡡ == _GameMode.EAG)
            return 0;

        if (tower.towerClass == _TowerClass.Barrack && BarrackTech[2].UnLocked)
            return 1.5f;
        return 0;
    }

    public bool BarrackCanUnion(UnitTower tower)
    {
        if (GameControl.ࡡ == _GameMode.EAG)
            return false;

        if (tower.towerClass == _TowerClass.Barrack && BarrackTech[4].UnLocked)
        {
            return true;
        }

        return false;
    }
    #endregion

    /// <summary>
    /// Grants a flat 1 resource regardless of amount, unless GameControl.ࡡ is _GameMode.EAG.
    /// </summary>
    void GainMoneyPlus1(int amount)
    {
        if (GameControl.ࡡ == _GameMode.EAG)
            return;

        GameControl.GainResource(1);
    }

}

/// <summary>
/// In ReadTechData, level is compared with the ࠅ value of the matching bvx entry.
/// </summary>
[System.Serializable]
public class TechnicItem
{
    public string name = string.Empty;
    public int level;
    public int starCost = 1;
    public bool UnLocked;
}
