/** Effect types for abilities typically activated by a player.
  */
public enum _AbilityEffects
{
    /// <summary>
    /// AOEDamage is 0, the default of an unset field, so an ability whose effect is never set holds
    /// area damage.
    /// </summary>
    AOEDamage,
    AOESlow,
    AOEStun,
    AOEDotUnit,
    AOEDotArea,
    AOEArmorReduction,
    AOEBoost,
    AOERepair,
    AOEShield,
    Buff,
}

/** Determines whether to target Units or allied Units.
  */
public enum _AbilityTargetType
{
    AOEHostile,
    AOEFriendly,
    SingleHostile,
    SingleFriendly,
}

/** Attack (or support) creeps?
  * 
  * Defines a creeps' target type.
  */
public enum _AttackCreepType
{
    /// <summary>
    /// Has the same two members as _AttackHeroType, so Attack is 0 and Support 1 in both, but they
    /// are distinct types and converting one to the other needs an explicit cast.
    /// </summary>
    Attack,
    Support,
}

public enum _AttackHeroType
{
    Attack,
    Support,
}

/** Attack methods.
  */
public enum _AttackMethod
{
    Range,
    Melee,
}

/**	Towers in RoundBased mode have 2 attacking style.
  * 
  *		RunNGun : attack without stopping
  *		StopNAttack : stop rotating, attack, then continue rotating after attack.
  */
public enum _AttackMode
{
    RunNGun,
    StopNAttack
}

/** Determines the visual range of casting abilities.
  */
public enum _CDTracking
{
    Easy, // Just shows how far away the target is from the tower from its origin point.
    Precise, // Shows a circular orb indicating a maximum casting range.
}

/** Apply linear or exponential damage/slow relative to distance from EF.
  * 
  * This applies to dot and slow effects.
  */
public enum _DotType
{
    /// <summary>
    /// FlatRate is 0, so an unset falloff field means no change with distance.
    /// </summary>
    FlatRate,   // A flat rate regardless of distance from EF.
    Linear,     // Linear damage relative to distance from the EF position.
    Exponential,// Exponential damage relative to distance from the EF position.
    InverseLinear,     // Inverse linear damage relative to distance from the EF position.
    InverseExponential,// Inverse exponential damage relative to distance from the EF position.
}

public enum _LOSMode
{
    AimOnly,    // Cast only if within aim range.
    Realistic,  // Cast only if within direct line-of-sight, ignoring obstacles in the way.
}

public enum _RotationMode
{
    FullTurret,
    SeparatedBarrel,
}

/** Projectile, Beam or none?
  * 
  * Instantiates the config'd projectile.
  * Beam - follows target.
  * None - strict melee, lol.
  */
public enum _ShootObjectType
{
    /// <summary>
    /// None is last, at 5, not 0, so a field left at its default is Projectile and None has to be
    /// chosen explicitly.
    /// </summary>
    Projectile,
    Missile,
    Beam,
    Effect,
    FPS,
    None,
}

/** These are types of support buffs.
 */
public enum _PerkType
{
    // Tower Buffs
    TowerUnlockNew,
    /// <summary>
    /// Members take implicit values from 0 at TowerUnlockNew, so this one is 1 and the groups start
    /// at 0, 11, 15, 21, 34 and 39; wherever these are stored as integers, as Unity does for
    /// serialized enum fields, inserting a member inside a group renumbers every member after it.
    /// </summary>
    TowerBuildLevelBonus,
    TowerBuffHP,
    TowerBuffAttack,
    TowerBuffDef,
    TowerCritical,
    TowerCriticalChance,
    TowerCriticalDamage,
    TowerAllCostReduction,
    TowerBuildCostReduction,
    TowerUpgradeCostReduction,

    // Life Buffs
    LifeIncreaseCap,
    LifeBonus,
    LifeBonusWaveCleared,
    LifeRegen,

    // Resource Buffs
    ResourceBonus,
    ResourceGeneration,
    ResourceGain,
    ResourceGainCreepKilled,
    ResourceGainWaveCleared,
    ResourceGainResourceTower,

    // Specific Tower Buffs
    SpecificTowerLevelBonus,
    SpecificTowerBuffHP,
    SpecificTowerBuffAttack,
    SpecificTowerBuffDef,
    /// <summary>
    /// The specific-tower group has a range buff and stun and slow entries that the all-towers
    /// group lacks; it runs from 21 to 33.
    /// </summary>
    SpecificTowerBuffRange,
    SpecificTowerCritical,
    SpecificTowerCriticalChance,
    SpecificTowerCriticalDamage,
    SpecificTowerAllCostReduction,
    SpecificTowerBuildCostReduction,
    SpecificTowerUpgradeCostReduction,
    SpecificTowerStun,
    SpecificTowerSlow,

    // Energy Buffs
    EnergyRegenRate,
    EnergyIncreaseCap,
    EnergyCostReduction,
    EnergyGainCreepKilled,
    EnergyGainWaveCleared,

    // Ability Buffs
    AbilityUnlockNew,
    AbilityCost,
    AbililyCooldown,
}

public enum _TargetPriority
{
    /// <summary>
    /// Nearest is 0, so it is the priority an unset field holds.
    /// </summary>
    Nearest,
    Weakest,
    Toughest,
    First,
    Random,
}

public enum _TargetingA
{
    AllAround,
    FrontalCone,
    Obstacle,
}

/** Targeting areas?
  * 
  * Determines the area affected by the AOE effects.
  */
public enum _TargetingArea
{
    AllAround,      // Targets "aoe" range atop target creep.
    DirectionalCone,         // Targets "aoe" from the tower's position skewed from max "Range" to where its aiming. 
    StraightLine,   // More than one target can be hit, based on length and radius width. Basically the mortar from The Battle of Polytopia.
}

/** Defines the targets.
  * 
  * Air, shoots only flyers. Ground shoots only non-flyers. Hybrid shoots both.
  */
public enum _TargetMode
{
    /// <summary>
    /// Hybrid is 0, so targeting both air and ground units is the default.
    /// </summary>
    Hybrid,
    Air,
    Ground,
}

/** Core towers have many configurations.
  * 
  * Spawn limit counts the towers in the round, not the overall tower counts.
  * So if you set 3 max units to be spawned in a round, then 3 of the core towers
  * will be spawned in that round only.
  * Finite = will not follow max round. 
  * Infinite = will follow max round.
  */
public enum _SpawnLimit
{
    /// <summary>
    /// Finite is 0, so an unset limit is Finite.
    /// </summary>
    Finite,
    Infinite,
}

/** The frequency the core tower spawns towers.
  * 
  * Continuous: Every specified interval the tower is spawned.
  * WaveCleared : Every wave cleared will spawn a set number of towers.
  * RoundBased: This is similar to the old core mode, where each wave be assigned a number of 
  * 			towers to spawn, etc.
  * SkippableContinuous
  * SkippableWaveCleared
  */
public enum _SpawnMode
{
    /// <summary>
    /// The two Skippable modes sit after the three base modes at 3 and 4; RoundBased has no
    /// skippable counterpart.
    /// </summary>
    Continuous,
    WaveCleared,
    RoundBased,
    SkippableContinuous,
    SkippableWaveCleared
}

/** Describes all the towers in the game.
  * 
  * TowerType acts as an identifier in automated processes where the specfic classType
  * may not be easily (or possible) of acquiring.
  * 
  * Standard normal towers will best be TurretTower type.
  */
public enum _TowerType
{
    /// <summary>
    /// TurretTower is 0, so an unset type already holds the one the summary recommends for standard
    /// towers.
    /// </summary>
    TurretTower,
    AOETower,
    DirectionalAOETower,
    SupportTower,
    ResourceTower,
    Mine,
    Block,
    MultiStaticBarrel,        
}

/** Assigns specific animations for the Tower.
  */
public enum _TurretAni
{
    /// <summary>
    /// None is last at 2, so a field left at its default plays Full rather than no animation.
    /// </summary>
    Full,
    YAxis,
    None,
}
