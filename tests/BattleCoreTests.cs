using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class BattleCoreTests
{
	static int gameOvers;
	static bool lastWin;
	static readonly List<string> waveEvents = new List<string>();

	/// <summary>
	/// Subscribes once for the whole class, not once per test, so the counters and the list keep
	/// what earlier tests added. Tests therefore read gameOvers before acting, and the wave test
	/// clears waveEvents first.
	/// </summary>
	static BattleCoreTests()
	{
		GameControl.onGameOverE += win => { gameOvers++; lastWin = win; };
		SpawnManager.onWaveStartSpawnE += id => waveEvents.Add("start " + id);
		SpawnManager.onWaveClearedE += id => waveEvents.Add("cleared " + id);
	}

	static int Creeps()
	{
		return GameObject.FindGameObjectsWithTag("Enemy").Length;
	}

	// The battle as the start builds it, one frame in (the save and the technics read).
	static void Battle()
	{
		Host.Reset();
		Example.AddScenes();
		Application.LoadLevel("Level1_1");
		Host.Frame();
	}

	static UnitCreep SpawnCreep()
	{
		// Takes the creep from the pool, so a creep that has gone back to the pool is handed out
		// again, as the walk test checks with Assert.Same.
		UnitCreep creep = ObjectPoolManager.Spawn(Example.BattleCreep.gameObject).GetComponent<UnitCreep>();
		creep.Init(Example.BattlePath, 0);
		return creep;
	}

	static UnitTower BuildTower(UnitTower prefab)
	{
		UnitTower tower = ObjectPoolManager.Spawn(prefab.gameObject, Example.BattlePlatform.transform.position, Quaternion.identity).GetComponent<UnitTower>();
		tower.InitTower(0, true);
		return tower;
	}

	static void Learn(string technic, int level)
	{
		// Writes the technic's level into the player data, then has TechnicManager read it again
		// so the values asserted next come from it.
		PlayerData.instance.plTechnic[technic].m_index = level;
		TechnicManager.instance.ReadTechData();
	}

	[Fact]
	public void AChildMadeFromATemplateComponentIsItsCopy()
	{
		Host.Reset();
		Transform parent = new GameObject("Parent").transform;
		BoxCollider template = new GameObject("Template").AddComponent<BoxCollider>();
		template.size = new Vector3(1, 2, 3);
		BoxCollider child = EnergyBarToolkit.MadTransform.CreateChild(parent, "Child", template);
		Assert.Same(parent, child.transform.parent);
		Assert.Equal(new Vector3(1, 2, 3), child.size);
		Assert.Single(child.GetComponents<BoxCollider>());
	}

	[Fact]
	public void CreepsWalkTheirPathAndCostLifeAtTheEnd()
	{
		Battle();
		UnitCreep creep = SpawnCreep();
		Host.Run(2f);
		// Two seconds in, x is about 4, because the creep moves at 2 units a second (the speed the
		// slow test asserts).
		Assert.InRange(creep.transform.position.x, 3.8f, 4.1f);
		Assert.Equal(0f, creep.transform.position.z);
		Host.Run(17.5f);
		// The creep is still at full life just before the end of the path; the next second takes
		// one life and returns the creep to the pool.
		Assert.Equal(20, GameControl.GetPlayerLife());
		Assert.True(creep.gameObject.activeSelf);
		Host.Run(1f);
		Assert.Equal(19, GameControl.GetPlayerLife());
		Assert.False(creep.gameObject.activeSelf);
		Assert.Same(creep, SpawnCreep());
	}

	[Fact]
	public void TowerTurnsShootsAndKillsACreepInRangeForItsMoney()
	{
		Battle();
		UnitTower tower = BuildTower(Example.BattleTower);
		UnitCreep creep = SpawnCreep();
		Host.Run(1.6f);
		ShootObject arrow = (ShootObject)Object.FindObjectOfType(typeof(ShootObject));
		Assert.NotNull(arrow);
		// The arrow is in flight but has not hit yet, so HP is still the full 50.
		Assert.Equal(50f, creep.HPAttribute.current);
		Host.Run(0.5f);
		// One hit takes the tower's damage of 10, and the arrow goes back to the pool inactive.
		Assert.Equal(40f, creep.HPAttribute.current);
		Assert.False(arrow.gameObject.activeSelf);
		Vector3 toCreep = (creep.transform.position - tower.turretObject.position).normalized;
		Assert.True(Vector3.Dot(tower.turretObject.forward, toCreep) > 0.9f);
		// Steps one frame at a time, at most 300, and stops at the kill so later frames cannot run
		// past it.
		for(int i = 0; i < 300 && !creep.IsDead(); i++)
			Host.Frame();
		Assert.True(creep.IsDead());
		// 300 at the start plus 10 for the kill.
		Assert.Equal(310, ResourceManager.GetMoney());
		// The creep is dead but stays active while its die animation plays; 0.6 s later it is back
		// in the pool.
		Assert.True(creep.gameObject.activeSelf);
		Assert.True(creep.GetComponent<Animation>().IsPlaying("die"));
		Host.Run(0.6f);
		Assert.False(creep.gameObject.activeSelf);
	}

	[Fact]
	public void LosingTheLastLifeEndsTheGameOnce()
	{
		Battle();
		// Two creeps will reach the end; the second must not end the game again, and life stays at
		// 0.
		GameControl.instance.playerLife = 1;
		int before = gameOvers;
		SpawnCreep();
		Host.Run(2f);
		SpawnCreep();
		Host.Run(22f);
		Assert.Equal(0, GameControl.GetPlayerLife());
		Assert.Equal(before + 1, gameOvers);
		Assert.False(lastWin);
		Assert.Equal(_GameState.Ended, GameControl.gameState);
	}

	[Fact]
	public void GroundTrapHitsEnteringCreepsRestsAndGoesBackToThePoolAfterItsUses()
	{
		Battle();
		GroundTrap trap = ObjectPoolManager.Spawn(Example.BattleTrap.gameObject, new Vector3(6, 0, 0), Quaternion.identity).GetComponent<GroundTrap>();
		trap.useTimes = 2;
		Example.BattleCreep.HPAttribute.fullHPDefault = 400;
		UnitCreep first = SpawnCreep();
		UnitCreep second = SpawnCreep();
		Host.Run(3.5f);
		// The trap took 150 from the first creep. The second creep, entering while the trap plays
		// its open animation, is untouched.
		Assert.Equal(250f, first.HPAttribute.current);
		Assert.Equal(400f, second.HPAttribute.current);
		Assert.True(trap.GetComponent<Animation>().IsPlaying("open"));
		UnitCreep third = SpawnCreep();
		Host.Run(3.5f);
		Assert.Equal(250f, third.HPAttribute.current);
		// The third creep used the trap's second and last use; one more frame sends the trap back
		// to the pool.
		Host.Frame();
		Assert.False(trap.gameObject.activeSelf);
	}

	[Fact]
	public void SlowStunDotAndHitsChangeAUnitAndWearOff()
	{
		Battle();
		UnitCreep creep = SpawnCreep();
		Host.Run(1f);
		float x = creep.transform.position.x;
		creep.ApplySlow(new Slow { slowFactor = 0.75f, duration = 2f });
		creep.ApplySlow(new Slow { slowFactor = 0.25f, duration = 5f });
		// 2 × 0.25 = 0.5, so the 0.25 slow is the one applied; a second at 0.5 then covers about
		// 0.5 along x.
		Assert.Equal(0.5f, creep.GetMoveSpeed());
		Host.Run(1f);
		Assert.InRange(creep.transform.position.x - x, 0.45f, 0.55f);
		Host.Run(1.1f);
		Assert.Equal(2f, creep.GetMoveSpeed());

		creep.ApplyStun(1f);
		x = creep.transform.position.x;
		Host.Run(0.9f);
		Assert.True(creep.stunned);
		Assert.Equal(x, creep.transform.position.x);
		Host.Run(0.2f);
		Assert.False(creep.stunned);

		creep.ApplyDot(new Dot { damage = 5, interval = 0.5f, duration = 1.5f }, 0);
		Host.Run(2f);
		// Three ticks of 5, at 0.5 s intervals over 1.5 s, take HP from 50 to 35.
		Assert.Equal(35f, creep.HPAttribute.current);

		Unit source = SpawnCreep();
		x = creep.transform.position.x;
		creep.ApplyHitBack(0.5f, source, false);
		Host.Run(0.5f);
		Assert.True(creep.transform.position.x > x + 1.5f);
		creep.ApplyHitFly(1f, source);
		Host.Run(0.5f);
		Assert.True(creep.transform.position.y > 1.5f);
		Assert.True(creep.InUnNormalState());
		Host.Run(0.6f);
		Assert.Equal(0f, creep.transform.position.y);
		Assert.False(creep.InUnNormalState());
	}

	[Fact]
	public void BossesShrugOffStunsButNotForcedOnesAndArmourTurnsAwayItsKind()
	{
		Battle();
		UnitCreep boss = SpawnCreep();
		boss.isBoss = true;
		boss.ApplyStun(1f);
		Assert.False(boss.stunned);
		boss.ForceStun(1f);
		Assert.True(boss.stunned);

		boss.armorType = 2;
		boss.ApplyDamage(10, 0);
		// Starting from 50 with armorType 2, a type 0 hit takes 6 of the 10 and a type 1 hit takes
		// all 10; armorReductionPoint 1 raises the next type 0 hit to 8.
		Assert.Equal(44f, boss.HPAttribute.current);
		boss.ApplyDamage(10, 1);
		Assert.Equal(34f, boss.HPAttribute.current);
		boss.armorReductionPoint = 1;
		boss.ApplyDamage(10, 0);
		Assert.Equal(26f, boss.HPAttribute.current);
	}

	[Fact]
	public void LearnedTechnicsChangeTheValuesTheyName()
	{
		Battle();
		UnitTower tower = BuildTower(Example.BattleTower);
		Assert.Equal(10f, tower.GetDamage());
		Assert.Equal(8f, tower.GetRange());
		Assert.Equal(35, tower.GetTowerSellValue()[0]);
		Learn("jianta", 4);
		Assert.Equal(11.7f, tower.GetDamage(), 3);
		Assert.Equal(9.3f, tower.GetRange(), 3);
		Assert.Equal(45, tower.GetTowerSellValue()[0]);

		Example.BattleTower.towerClass = _TowerClass.Magic;
		Assert.Equal(70, Example.BattleTower.GetCost()[0]);
		Learn("mofata", 3);
		// Level 3 of mofata takes a tenth off the magic tower's cost: 70 becomes 63.
		Assert.Equal(63, Example.BattleTower.GetCost()[0]);
		UnitTower magic = BuildTower(Example.BattleTower);
		SpawnCreep().ApplyDamage(100, 0, magic);
		// 300 plus 11 for the magic tower's kill; selling the first tower then adds its sell value
		// of 45, giving 356.
		Assert.Equal(311, ResourceManager.GetMoney());
		tower.Sell();
		Assert.Equal(356, ResourceManager.GetMoney());
		Assert.False(tower.gameObject.activeSelf);
	}

	[Fact]
	public void WavesComeFromThePoolAtTheirIntervalsOneAfterTheOther()
	{
		Battle();
		waveEvents.Clear();
		Assert.Equal(0, SpawnManager.GetCurrentWaveID());
		Assert.Equal(2, SpawnManager.GetTotalWaveCount());
		SpawnManager.Spawn();
		Host.Frame();
		Assert.Equal(1, SpawnManager.GetCurrentWaveID());
		// One Spawn call starts wave 1 with one creep. Three creeps are out 2.1 s later, and wave
		// 2 starts within about 8 s without another call.
		Assert.Equal(new[] { "start 1" }, waveEvents);
		Assert.Equal(1, Creeps());
		Host.Run(2.1f);
		Assert.Equal(3, Creeps());
		Host.Run(3f);
		Assert.InRange(SpawnManager.instance.spawnProgress, 0.3f, 0.8f);
		Host.Run(3f);
		Assert.Equal(2, SpawnManager.GetCurrentWaveID());
		Assert.Equal(new[] { "start 1", "start 2" }, waveEvents);
		Host.Run(1.1f);
		Assert.Equal(5, Creeps());
		Host.Run(15f);
		Assert.Equal("cleared 0", waveEvents[2]);
		Assert.Equal(320, ResourceManager.GetMoney());
	}

	[Fact]
	public void ClearingEveryWaveWithLifeLeftWinsTheGame()
	{
		Battle();
		int before = gameOvers;
		SpawnManager.Spawn();
		SpawnManager.Spawn();
		Host.Run(24f);
		// No towers are built, so creeps reach the end unopposed; life falling from 20 to 15 means
		// five got through.
		Assert.Equal(15, GameControl.GetPlayerLife());
		Assert.Equal(before + 1, gameOvers);
		Assert.True(lastWin);
	}

	[Fact]
	public void TheStartsBattleLevelPlaysItsFirstWaveWithTheHudFollowing()
	{
		Battle();
		GameMainUI2 hud = GameMainUI2.Instance;
		Assert.Equal("20/20", hud.heartLabel.text);
		Assert.Equal("300", hud.moneyLabel.text);
		Assert.Equal("0/2", hud.waveLabel.text);
		// There is no Spawn call here, so the first wave starts by itself within 30.5 s.
		Host.Run(30.5f);
		Assert.Equal("1/2", hud.waveLabel.text);
		Assert.Equal(1, Creeps());
		Host.Run(22f);
		Assert.Equal("17/20", hud.heartLabel.text);
		Assert.Equal("320", hud.moneyLabel.text);
		Assert.Equal("2/2", hud.waveLabel.text);
	}
}
