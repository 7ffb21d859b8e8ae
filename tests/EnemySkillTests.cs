/*
 * Sets the boss of Level6_1 against heroes and towers, and checks its skills and special attacks
 * by their timing, damage and where they leave each unit. Boss edits the prefab of the fifth
 * wave's first sub-wave before spawning it, so each test faces only the abilities it names. Heroes
 * from Example.BossFoe read 500 HP before any hit. Each loss can be read off from that: 150 for a
 * skill that lands, 20 for a special-attack hit and 10 more for the stomp's burn.
 */
using System;
using UnityEngine;
using Xunit;

public class EnemySkillTests
{
	// The boss level "Level6_1", one frame in, with the boss of its last wave standing at (10, 0, 0)
	// without its entrance, keeping only these special attacks (always rolled) and skills.
	static UnitCreep Boss(string[] attacks, params string[] skills)
	{
		Host.Reset();
		Example.AddScenes();
		Application.LoadLevel("Level6_1");
		Host.Frame();
		// Index 4 is the fifth wave. Editing its prefab before spawning gives the spawned boss
		// these changes.
		GameObject prefab = SpawnManager.instance.waves[4].subWaves[0].unit;
		prefab.GetComponent<BossShowCamera>().enabled = false;
		UnitEnemySkill cast = prefab.GetComponent<UnitEnemySkill>();
		// Array.IndexOf returns -1 for a name not passed in, so an empty list strips every skill
		// or attack.
		cast.skills = Array.FindAll(cast.skills, s => Array.IndexOf(skills, s.name) >= 0);
		UnitSpecialAttack special = prefab.GetComponent<UnitSpecialAttack>();
		special.ATKs = Array.FindAll(special.ATKs, a => Array.IndexOf(attacks, a.atkName) >= 0);
		foreach(SpecialAttackItem attack in special.ATKs)
			attack.chance = 1;
		return ObjectPoolManager.Spawn(prefab, new Vector3(10, 0, 0), Quaternion.identity).GetComponent<UnitCreep>();
	}

	static UnitTower Tower()
	{
		UnitTower tower = ObjectPoolManager.Spawn(Example.BattleTower.gameObject, Example.BattlePlatform.transform.position, Quaternion.identity).GetComponent<UnitTower>();
		tower.InitTower(0, true);
		return tower;
	}

	[Fact]
	public void BossCastsLightningOnItsTargetAndStunsATowerOnTheirCooldowns()
	{
		UnitCreep boss = Boss(new string[0], "YBEleck", "HXStunTower");
		UnitHero hero = Example.BossFoe(new Vector3(10, 0, -4));
		UnitTower tower = Tower();
		// The hero stands 4 units from the boss. Its HP is still 500 at 5.4 s and 350 by 5.7 s, so
		// the first lightning lands in that window.
		Host.Run(5.4f);
		Assert.Equal(500f, hero.HPAttribute.current);
		Host.Run(0.3f);
		Assert.Equal(350f, hero.HPAttribute.current);
		Host.Run(5f);
		Assert.True(tower.stunned);
		ForbiddenLogic seal = (ForbiddenLogic)UnityEngine.Object.FindObjectOfType(typeof(ForbiddenLogic));
		// The stun leaves a seal 2.5 units above the tower.
		Assert.Equal(tower.transform.position + Vector3.up * 2.5f, seal.transform.position);
		Host.Run(5.1f);
		Assert.False(tower.stunned);
		Assert.False(seal.gameObject.activeSelf);
		// By 15.8 s the stun has worn off, and a second strike has taken the hero to 500 − 2 × 150
		// = 200.
		Assert.Equal(200f, hero.HPAttribute.current);
	}

	[Fact]
	public void BossKnockedBackMidCastCastsAgainOnceItRecovers()
	{
		UnitCreep boss = Boss(new string[0], "YBEleck");
		UnitHero hero = Example.BossFoe(new Vector3(10, 0, -4));
		Host.Run(5.2f);
		// The knockback comes at 5.2 s, just before the strike would land. 1.2 s later exactly one
		// strike of 150 has hit, so the cast comes again after recovery, neither lost nor doubled.
		boss.ApplyHitBack(0.3f, hero);
		Host.Run(1.2f);
		Assert.Equal(350f, hero.HPAttribute.current);
	}

	[Fact]
	public void BossDashesAtAFarHeroAndGrabsAnotherIntoItsHand()
	{
		UnitCreep boss = Boss(new string[0], "YBCatchHero", "HXCatchHero");
		UnitHero far = Example.BossFoe(new Vector3(10, 0, -10));
		UnitHero held = Example.BossFoe(new Vector3(30, 0, 0), false);
		Host.Run(5.8f);
		Assert.Equal(350f, far.HPAttribute.current);
		// At 5.8 s the dash has hit the far hero for 150 and pushed it from z = -10 to -9. It has
		// also left the boss at z = -6, 6 units toward that hero.
		Assert.Equal(-9f, far.transform.position.z, 2);
		Assert.Equal(-6f, boss.transform.position.z, 2);
		Host.Run(0.7f);
		// 0.7 s later the boss is back on its start point.
		Assert.Equal(new Vector3(10, 0, 0), boss.transform.position);
		Host.Run(4.2f);
		Assert.Same(boss.transform.Find("Hand"), held.transform.parent);
		Assert.True(held.catched);
		// While held in the hand the hero is 2 units up. 0.9 s later it is back on the ground with
		// 150 taken.
		Assert.Equal(2f, held.transform.position.y, 3);
		Host.Run(0.9f);
		Assert.Null(held.transform.parent);
		Assert.False(held.catched);
		Assert.Equal(0f, held.transform.position.y);
		Assert.Equal(350f, held.HPAttribute.current);
	}

	[Fact]
	public void BossKnockedBackOrKilledWhileHoldingAHeroLetsItGo()
	{
		UnitCreep boss = Boss(new string[0], "HXCatchHero");
		UnitHero held = Example.BossFoe(new Vector3(30, 0, 0), false);
		Host.Run(5.6f);
		Assert.Same(boss.transform.Find("Hand"), held.transform.parent);
		boss.ApplyHitBack(0.3f, held);
		Host.Frame();
		// A knockback frees the held hero by the next frame.
		Assert.Null(held.transform.parent);
		Assert.False(held.catched);
		Assert.Equal(0f, held.transform.position.y);

		Host.Run(0.9f);
		Assert.Same(boss.transform.Find("Hand"), held.transform.parent);
		// 2000 is twice the boss's 1000 HP, so this kills it while it holds the hero. The hero
		// must come free and stay active.
		boss.ApplyDamage(2000);
		Host.Run(0.2f);
		Assert.Null(held.transform.parent);
		Assert.True(held.gameObject.activeInHierarchy);
		Assert.False(held.catched);
	}

	[Fact]
	public void SpecialAttackHitsBackThrowsUpAndBurnsTheHeroItStrikes()
	{
		UnitCreep boss = Boss(new[] { "stomp" });
		UnitHero hero = Example.BossFoe(new Vector3(10, 0, -1.5f));
		Host.Run(0.8f);
		// From 1.5 units away the stomp lands within 0.8 s for 20 and throws the hero above y = 1.
		Assert.Equal(480f, hero.HPAttribute.current);
		Assert.True(hero.transform.position.y > 1);
		Host.Run(0.9f);
		Assert.Equal(470f, hero.HPAttribute.current);
		Assert.Equal(0f, hero.transform.position.y);
		// By 1.7 s the burn has taken 10 more, and the hero has landed. It has also been pushed
		// about 2 units back, from z = -1.5 to between -3.5 and -3.3.
		Assert.InRange(hero.transform.position.z, -3.5f, -3.3f);
	}

	[Fact]
	public void SpecialAttackGrabsTheHeroItStrikesAndDropsIt()
	{
		UnitCreep boss = Boss(new[] { "grab" });
		UnitHero hero = Example.BossFoe(new Vector3(10, 0, -1.5f));
		Host.Run(0.4f);
		Assert.Same(boss.transform.Find("Hand"), hero.transform.parent);
		Assert.Same(boss, hero.catchCaster);
		Assert.Equal(2f, hero.transform.position.y, 3);
		Host.Run(0.5f);
		Assert.Null(hero.transform.parent);
		Assert.Equal(0f, hero.transform.position.y);
		Assert.Equal(480f, hero.HPAttribute.current);
	}

	[Fact]
	public void ATwoHandedGrabThatMeetsAHeroAnotherBossHoldsDropsTheOneItTook()
	{
		UnitCreep first = Boss(new[] { "grab" });
		UnitHero taken = Example.BossFoe(new Vector3(20, 0, -1.5f));
		UnitHero held = Example.BossFoe(new Vector3(10, 0, -1.5f));
		GameObject prefab = SpawnManager.instance.waves[4].subWaves[0].unit;
		SpecialAttackCatch grab = prefab.GetComponent<UnitSpecialAttack>().ATKs[0].catchFX;
		// The second boss, spawned from this edited prefab at (20, 0, 0), grabs with Hand and
		// Mouth for 0.4 s over a radius of 20. That radius reaches both heroes: taken is 1.5 away
		// and held about √(10² + 1.5²) ≈ 10.1.
		grab.hands = new[] { prefab.transform.Find("Hand"), prefab.transform.Find("Mouth") };
		grab.catchTime = 0.4f;
		grab.catchRadius = 20;
		ObjectPoolManager.Spawn(prefab, new Vector3(20, 0, 0), Quaternion.identity);
		Host.Run(0.5f);
		// The hero the first boss holds stays in its hand, and the second boss lets go of the one
		// it took, which is back on the ground.
		Assert.Same(first.transform.Find("Hand"), held.transform.parent);
		Assert.Null(taken.transform.parent);
		Assert.Equal(0f, taken.transform.position.y);
	}

	[Fact]
	public void HPBarShowsTheHurtBossesHPAndHidesWhenItIsFull()
	{
		UnitCreep boss = Boss(new string[0]);
		boss.Init(Example.BattlePath, 0);
		UnitBar bar = boss.GetComponent<UnitBar>();
		// The bar hangs under the UI root's Center/UnitsBar and starts hidden at the full 1000.
		Assert.Same(GameObject.Find("UI Root").transform.Find("Center/UnitsBar"), bar.barObj.transform.parent);
		Assert.False(bar.barObj.activeSelf);
		Assert.Equal(1000, bar.bar.valueMax);
		Tower();
		Host.Run(6f);
		Assert.True(boss.HPAttribute.current < 1000);
		Assert.True(bar.barObj.activeSelf);
		// valueCurrent holds the HP truncated to an int.
		Assert.Equal((int)boss.HPAttribute.current, bar.bar.valueCurrent);
		boss.GainHP(1000);
		// After GainHP(1000) the bar hides again, as it does at full HP.
		Assert.False(bar.barObj.activeSelf);
	}
}
