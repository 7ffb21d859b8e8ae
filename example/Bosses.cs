// The boss of the boss level "Level6_1", as its prefab would hold it: a creep that fights heroes,
// casts its skills on their cooldowns, may strike with special attacks, and carries an HP bar under
// the HUD.
using UnityEngine;

public static partial class Example
{
	/// <summary>Adds to the built battle a boss prefab (inactive): 1000 HP, speed 1, aggressive, hits
	/// heroes for 10 a second within 2 (looks 5 around), with a "Hand" and a "Mouth" to hold and cast
	/// from, and an HP bar prefab that goes under the HUD's "Center/UnitsBar". Each skill named casts a
	/// one-second clip of its name (its effect half-way) every 5 s, those aimed at its target only
	/// while it has one; a tower stun (HXStunTower) spawns a seal that stuns the tower for 5 s, the
	/// others a spark. The special attacks catch into the hand.</summary>
	static UnitCreep BuildBoss(SpecialAttackItem[] attacks, params string[] skills)
	{
		GameObject boss = Prefab("Boss");
		boss.tag = "Enemy";
		boss.AddComponent<SphereCollider>();
		UnitCreep unit = boss.AddComponent<UnitCreep>();
		unit.isBoss = unit.Aggressive = true;
		unit.moveSpeed = 1;
		unit.HPAttribute.fullHPDefault = 1000;
		unit.value = new[] { 100 };
		unit.animationBody = boss;
		unit.animationMove = new AnimationClip { name = "bossWalk", length = 1f, wrapMode = WrapMode.Loop };
		UnitCreepAttack attack = boss.AddComponent<UnitCreepAttack>();
		attack.damage = 10;

		Transform hand = Child("Hand", boss, true).transform;
		hand.localPosition = new Vector3(0, 2, 1);
		Transform mouth = Child("Mouth", boss, true).transform;
		mouth.localPosition = new Vector3(0, 1, 1);
		GameObject spark = Prefab("BossSpark");
		GameObject seal = Prefab("BossSeal");
		seal.AddComponent<ForbiddenLogic>();
		UnitEnemySkill skill = boss.AddComponent<UnitEnemySkill>();
		skill.attachObjs = new[] { hand.gameObject, mouth.gameObject };
		skill.skills = System.Array.ConvertAll(skills, name => new EnemySkillItem
		{
			name = name, SkillFunc = name, OnlyInBattle = System.Array.IndexOf(TargetSkills, name) >= 0, cooldown = 5, magicAnimOffset = 0.5f, animSpeed = new[] { 1f },
			heroAnims = new[] { new AnimationClip { name = name, length = 1f } },
			effectPrefab = name == "HXStunTower" ? seal : spark
		});

		UnitSpecialAttack special = boss.AddComponent<UnitSpecialAttack>();
		special.catk = attack;
		special.ATKs = attacks;
		foreach(SpecialAttackItem item in attacks)
			item.catchFX.hands = new[] { hand };

		GameObject hud = GameObject.Find("UI Root");
		Transform bars = hud.transform.Find("Center/UnitsBar") ?? Child("UnitsBar", Child("Center", hud, true), true).transform;
		GameObject bar = Prefab("HPBar");
		bar.AddComponent<UIFillProgressBar>();
		Widget<UISprite>("bar", bar);
		Widget<UISprite>("background", bar);
		bar.transform.parent = bars;
		boss.AddComponent<UnitBar>().barPrefab = bar;
		return unit;
	}

	// The skills aimed at the boss's target, cast only while it has one.
	static readonly string[] TargetSkills = { "YBEleck", "WindMagic", "XYAtk1", "XYFire" };

	/// <summary>A hero standing still (500 HP) for the boss to fight: one the player moves (userControl)
	/// stands on that layer, another on the heroes' layer.</summary>
	public static UnitHero BossFoe(Vector3 position, bool userControl = true)
	{
		UnitHero hero = HazardHero("Foe", position);
		hero.userControl = userControl;
		return hero;
	}

	/// <summary>A special attack that is always rolled: a one-second clip of its name that lands at
	/// 0.5 s, no damage, sounds or effects until the caller sets them.</summary>
	static SpecialAttackItem BossAttack(string name)
	{
		return new SpecialAttackItem
		{
			atkName = name, chance = 1, atkClip = new AnimationClip { name = name, length = 1f }, attackTimeOffsets = new[] { 0.5f },
			atkEffects = new GameObject[0], atkEffectPos = new Transform[0], atkSfx = new AudioClip[2], atkSfxTime = new float[0]
		};
	}
}
