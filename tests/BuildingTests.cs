/*
 * Drives building in Level1_1 through screen clicks. Tap turns a world point into screen
 * coordinates, clicks it and waits 0.3 seconds for a ring to open, and Press clicks the center of
 * a ring button's rectangle. Most ring actions take two presses, the first selecting and the
 * second acting; a few tests call AfterRefresh first so the selecting press lands after the ring
 * has redrawn. Results are read from the ring's button names, labels and textures,
 * ResourceManager's money, the active towers and soldiers, and the newest notification. Each
 * Battle starts from Host.Reset, and Dispose clears the static rally and page state and restores
 * the persistent path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// Building in battle: the build and tower rings opened by taps, towers bought, upgraded, branched
// and sold, locked upgrades, barracks and their soldiers, reinforcements, the tutorial's own
// building, the shop's tower unlocks and the new-tower popup. Each test keeps its save in a
// persistent folder of its own.
public class BuildingTests : IDisposable
{
	/// <summary>
	/// The tapped point sits half a unit above the platform's center; towers built there stand at
	/// (10, 0, 4).
	/// </summary>
	static readonly Vector3 platformTop = new Vector3(10, 0.5f, 4);
	/// <summary>
	/// Each xUnit test instance gets its own folder; no save is written up front here, so Dispose
	/// checks that the folder exists before deleting it.
	/// </summary>
	readonly string folder = Path.Combine(Path.GetTempPath(), "building-tests-" + Guid.NewGuid().ToString("N"));
	readonly string oldFolder = Environment.GetEnvironmentVariable("GAME_PERSISTENT_PATH");

	public BuildingTests()
	{
		Environment.SetEnvironmentVariable("GAME_PERSISTENT_PATH", folder);
	}

	public void Dispose()
	{
		// The rally flag and the clicked tower are static, so a test stopped mid-rally would carry
		// them into the next one; BigMapUI.version and the shop's page index go back to 0 and 1.
		UnitHeroTower.isSettingRallyPoint = false;
		UnitHeroTower.clickedTowerInGame = null;
		BigMapUI.version = 0;
		ShopUI.defaultPanelIndex = 1;
		Environment.SetEnvironmentVariable("GAME_PERSISTENT_PATH", oldFolder);
		Host.Reset();
		if(Directory.Exists(folder))
			Directory.Delete(folder, true);
	}

	// The battle as the start builds it, one frame in.
	static void Battle()
	{
		Host.Reset();
		Example.AddScenes();
		Application.LoadLevel("Level1_1");
		Host.Frame();
	}

	static Vector2 OnScreen(Vector3 world)
	{
		// World to viewport and viewport to screen gives pixels measured from the bottom left, the
		// coordinates Host.Click takes; depth is dropped.
		Vector3 s = Camera.main.ViewportToScreenPoint(Camera.main.WorldToViewportPoint(world));
		return new Vector2(s.x, s.y);
	}

	// Taps a point of the battlefield and lets the ring grow open.
	static void Tap(Vector3 world)
	{
		Host.Click(OnScreen(world));
		Host.Run(0.3f);
	}

	static List<CircularMenuButton> Ring()
	{
		return GameCircleMenu.instance.cat.buttonList;
	}

	static void Press(CircularMenuButton button)
	{
		// viewRectangle is in GUI coordinates measured from the top, so the center's y is flipped
		// against Screen.height: a 40-high rectangle at y 100 on a 600-high screen is clicked at y
		// 480.
		Rect r = button.viewRectangle;
		Host.Click(new Vector2(r.x + r.width / 2, Screen.height - (r.y + r.height / 2)));
	}

	// Waits for the ring's twice-a-second refresh, which rewrites the buttons' labels, so that the
	// presses that follow see the money as the ring last showed it.
	static void AfterRefresh()
	{
		Ring().ForEach(b => b.btLabel = null);
		while(Ring()[0].btLabel == null)
			Host.Frame();
	}

	static string Notified()
	{
		NGUINotify notify = NGUINotify.instance;
		// labels is used as a ring and index is the slot written next, so the newest text is one
		// slot behind it, wrapped: with three labels and index 0 it is labels[2].
		return notify.labels[(notify.index + notify.labels.Length - 1) % notify.labels.Length].text;
	}

	static List<UnitTower> Towers()
	{
		List<UnitTower> towers = new List<UnitTower>();
		// Only towers whose object is active in the hierarchy count, so a sold tower no longer
		// appears.
		foreach(UnitTower tower in Object.FindObjectsOfType(typeof(UnitTower)))
			if(tower.gameObject.activeInHierarchy)
				towers.Add(tower);
		return towers;
	}

	// Builds the tower of the given ID on the platform through the build ring.
	static UnitTower BuildOnPlatform(int id)
	{
		Tap(platformTop);
		// The build ring lists towers in reverse of their IDs: with two buttons, ID 0, the arrow
		// tower, is last and ID 1, the barracks, is first. The first press selects and the second
		// builds, and Assert.Single fails unless exactly one tower stands.
		CircularMenuButton button = Ring()[Ring().Count - 1 - id];
		Press(button);
		Press(button);
		Host.Frame();
		return Assert.Single(Towers());
	}

	// The tower ring's button of that name ("U", "U+n", "R", "S").
	static CircularMenuButton Named(string name)
	{
		return Ring().Find(b => b.name == name);
	}

	// Presses a button that asks to be pressed twice.
	static void Confirm(CircularMenuButton button)
	{
		Press(button);
		Press(button);
	}

	static List<UnitHeroAttack> Soldiers()
	{
		List<UnitHeroAttack> soldiers = new List<UnitHeroAttack>();
		foreach(UnitHeroAttack soldier in Object.FindObjectsOfType(typeof(UnitHeroAttack)))
			if(soldier.gameObject.activeInHierarchy)
				soldiers.Add(soldier);
		return soldiers;
	}

	static UnitCreep SpawnCreep()
	{
		// Creeps are taken from the pool and started on the example path, apart from the wave
		// spawner.
		UnitCreep creep = ObjectPoolManager.Spawn(Example.BattleCreep.gameObject).GetComponent<UnitCreep>();
		creep.Init(Example.BattlePath, 0);
		return creep;
	}

	static void Learn(string technic, int level)
	{
		PlayerData.instance.plTechnic[technic].m_index = level;
		// The technic data is reread at once, so Learn has to come before the building it should
		// affect.
		TechnicManager.instance.ReadTechData();
	}

	[Fact]
	public void TappingAnEmptyPlatformOpensTheBuildRingAndBuildsThePressedTowerForItsCost()
	{
		Battle();
		// Barracks slot 0 is locked, so the barracks button shows the "locked" texture while the
		// arrow tower offers itself for 70.
		LevelConfiger.Instance.BarrackLock[0] = 1;
		Tap(platformTop);
		Assert.True(CircularMenu.instance.enabled);
		Assert.Equal(2, Ring().Count);
		CircularMenuButton barracks = Ring()[0], arrow = Ring()[1];
		Assert.Equal("locked", barracks.buttonStyle.normal.background.name);
		Assert.Equal("Arrow", arrow.buttonStyle.normal.background.name);
		Assert.Equal("70", arrow.btLabel);

		// The first press comes after the ring's refresh and selects the arrow tower, showing its
		// range; taking 250 leaves 50, short of 70, so the second press builds nothing.
		AfterRefresh();
		Press(arrow);
		Assert.Equal("selected", arrow.buttonStyle.normal.background.name);
		Assert.True(GameControl.instance.rangeIndicator.activeSelf);
		GameControl.GainResource(-250);
		Press(arrow);
		Assert.Equal("Not enough money", Notified());
		Assert.Empty(Towers());
		Assert.Equal(50, ResourceManager.GetMoney());

		// With 300 again the arrow tower is built for 70, leaving 230, and the ring closes 0.3
		// seconds later.
		GameControl.GainResource(250);
		Tap(platformTop);
		Press(Ring()[1]);
		Press(Ring()[1]);
		UnitTower built = Assert.Single(Towers());
		Assert.Equal(new Vector3(10, 0, 4), built.transform.position);
		Assert.True(built.IsBuilt());
		Assert.Equal(230, ResourceManager.GetMoney());
		Host.Run(0.3f);
		Assert.False(CircularMenu.instance.enabled);
	}

	[Fact]
	public void TappingABuiltTowerOpensItsRingToUpgradeBranchAndSellIt()
	{
		Battle();
		// A level-1 arrow tower offers an upgrade for 50 and a sale for 35; upgrading takes the
		// money from 230 to 180.
		UnitTower tower = BuildOnPlatform(0);
		Tap(platformTop);
		Assert.Same(tower, UI.instance.currentSelectedTower);
		Assert.Equal(new[] { "U", "S" }, Ring().ConvertAll(b => b.name));
		Assert.Equal("50", Named("U").btLabel);
		Assert.Equal("35", Named("S").btLabel);
		Confirm(Named("U"));
		Assert.Equal(2, tower.GetLevel());
		Assert.Equal(180, ResourceManager.GetMoney());

		Tap(platformTop);
		// At level 2 the tower branches: U+3 and U+4 replace the plain upgrade, and U+4 for 120
		// raises it straight to level 4 with a 0.5 cooldown, leaving 60.
		Assert.Equal(new[] { "U+3", "U+4", "S" }, Ring().ConvertAll(b => b.name));
		Assert.Equal("level4", Named("U+4").buttonStyle.normal.background.name);
		Assert.Equal("120", Named("U+4").btLabel);
		Confirm(Named("U+4"));
		Assert.Equal(4, tower.GetLevel());
		Assert.Equal(0.5f, tower.GetCooldown());
		Assert.Equal(60, ResourceManager.GetMoney());

		Tap(platformTop);
		// The sale pays back half of the 70 + 50 + 120 = 240 spent, so 120, just as the first sale
		// label was 35 of 70; the money ends at 180, and the platform offers building again.
		Assert.Equal("120", Named("S").btLabel);
		Confirm(Named("S"));
		Assert.Equal(180, ResourceManager.GetMoney());
		Assert.Empty(Towers());
		Assert.Null(UI.instance.currentSelectedTower);
		Host.Run(0.3f);
		Tap(platformTop);
		Assert.Equal(2, Ring().Count);
		Assert.Equal("BuildTower", Ring()[0].functionToCall);
	}

	[Fact]
	public void ALockedUpgradeCallsTheUnlockShopOnceThePlayerIsFarEnough()
	{
		Battle();
		// currentLevel is saved and the scene reloaded so the battle reads it, and the arrow
		// upgrade is locked after the load and before building.
		PlayerData.instance.currentLevel = 2;
		PlayerData.instance.SavePlayerData();
		Application.LoadLevel("Level1_1");
		Host.Frame();
		LevelConfiger.Instance.ArrowLock[1] = 1;
		BuildOnPlatform(0);
		Tap(platformTop);
		Assert.Equal("locked", Named("U").buttonStyle.normal.background.name);
		// With currentLevel 2 the locked upgrade only notifies. With 3 it opens the small shop
		// with time stopped, and the tower and the money stay as they were.
		Press(Named("U"));
		Assert.Equal("Tower upgrades open later.", Notified());
		Assert.False(GameMainUI2.Instance.smallShop.activeSelf);

		PlayerData.instance.currentLevel = 3;
		PlayerData.instance.SavePlayerData();
		Application.LoadLevel("Level1_1");
		Host.Frame();
		LevelConfiger.Instance.ArrowLock[1] = 1;
		UnitTower tower = BuildOnPlatform(0);
		Tap(platformTop);
		Press(Named("U"));
		Assert.True(GameMainUI2.Instance.smallShop.activeSelf);
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal(1, tower.GetLevel());
		Assert.Equal(230, ResourceManager.GetMoney());
	}

	[Fact]
	public void BarracksSendOutSoldiersThatFightCreepsAtTheRallyPointAndReplaceTheDead()
	{
		Battle();
		// Barracks are tower ID 1; after two seconds three soldiers stand by them, near z 0 to
		// 0.5.
		UnitHeroTower barracks = (UnitHeroTower)BuildOnPlatform(1);
		Host.Run(2f);
		List<UnitHeroAttack> soldiers = Soldiers();
		Assert.Equal(3, soldiers.Count);
		Assert.All(soldiers, s => Assert.Same(barracks, s.holdPosTarget));
		Assert.All(soldiers, s => Assert.InRange(s.transform.position.z, 0f, 0.5f));

		// The soldiers engage the creep within 4.5 seconds and kill it 1.5 seconds later, after
		// which the money reads 250.
		UnitCreep creep = SpawnCreep();
		Host.Run(4.5f);
		Assert.Contains(soldiers, s => s.target == creep);
		Assert.True(creep.HPAttribute.current < 50);
		Host.Run(1.5f);
		Assert.True(creep.IsDead());
		Assert.Equal(250, ResourceManager.GetMoney());

		// A killed soldier comes back between 2.9 and 3.1 seconds later.
		soldiers[0].thisUnit.ApplyDamage(100);
		Host.Run(2.9f);
		Assert.Equal(2, Soldiers().Count);
		Host.Run(0.2f);
		Assert.Equal(3, Soldiers().Count);
	}

	[Fact]
	public void TheRallyButtonAndATapMoveTheSoldiersThereOrAsFarAsTheBarracksReaches()
	{
		Battle();
		BuildOnPlatform(1);
		Host.Run(2f);
		// The barracks ring adds R between upgrade and sale; after R, the next click sets the
		// rally point.
		Tap(platformTop);
		Assert.Equal(new[] { "U", "R", "S" }, Ring().ConvertAll(b => b.name));
		Press(Named("R"));
		Host.Frame();
		Assert.True(GameControl.instance.rallyIndicator.activeSelf);
		Assert.Equal("Tap where the soldiers should stand.", Notified());
		Host.Click(OnScreen(new Vector3(12, 0, 6)));
		Host.Run(2f);
		Assert.All(Soldiers(), s => Assert.InRange(s.transform.position.z, 5.5f, 6.5f));
		Assert.Equal("The soldiers are on their way.", Notified());
		Assert.False(GameControl.instance.rallyIndicator.activeSelf);
		Assert.True(GameMainUI2.Instance.globalArrow.gameObject.activeSelf);

		Tap(platformTop);
		Press(Named("R"));
		// A point far beyond the barracks' reach moves the soldiers only to about z 10.
		Host.Click(OnScreen(new Vector3(10, 0, 20)));
		Host.Run(2f);
		Assert.All(Soldiers(), s => Assert.InRange(s.transform.position.z, 9.5f, 10.5f));
	}

	[Fact]
	public void ABarracksBuiltAgainAfterOneWasSoldSendsItsSoldiersToItsOwnRallyPoint()
	{
		// The first barracks' rally point at z 6 does not carry over: the rebuilt barracks keeps
		// its soldiers near z 0, and they still engage a creep.
		Battle();
		BuildOnPlatform(1);
		Host.Run(2f);
		Tap(platformTop);
		Press(Named("R"));
		Host.Click(OnScreen(new Vector3(12, 0, 6)));
		Host.Run(2f);
		Tap(platformTop);
		Confirm(Named("S"));
		Host.Run(0.3f);
		BuildOnPlatform(1);
		Host.Run(2f);
		Assert.All(Soldiers(), s => Assert.InRange(s.transform.position.z, 0f, 0.5f));
		UnitCreep creep = SpawnCreep();
		Host.Run(4.5f);
		Assert.Contains(Soldiers(), s => s.target == creep);
	}

	[Fact]
	public void BarracksTechnicsGiveSoldiersMoreHitPointsAndBringTheDeadBackSoonerAlsoWhenRebuilt()
	{
		Battle();
		// Technic bingying at level 3 gives 31.5 full hit points and brings a killed soldier back
		// between 1.4 and 1.6 seconds; a barracks rebuilt after a sale keeps that quicker return.
		Learn("bingying", 3);
		BuildOnPlatform(1);
		Host.Run(2f);
		Assert.All(Soldiers(), s => Assert.Equal(31.5f, s.thisUnit.HPAttribute.full, 3));
		Soldiers()[0].thisUnit.ApplyDamage(100);
		Host.Run(1.4f);
		Assert.Equal(2, Soldiers().Count);
		Host.Run(0.2f);
		Assert.Equal(3, Soldiers().Count);

		Tap(platformTop);
		Confirm(Named("S"));
		Host.Run(0.3f);
		Assert.Empty(Soldiers());
		BuildOnPlatform(1);
		Host.Run(2f);
		Soldiers()[0].thisUnit.ApplyDamage(100);
		Host.Run(1.4f);
		Assert.Equal(2, Soldiers().Count);
		Host.Run(0.2f);
		Assert.Equal(3, Soldiers().Count);
	}

	[Fact]
	public void UpgradingABarracksSendsOutTheSoldiersOfItsNewLevel()
	{
		Battle();
		BuildOnPlatform(1);
		Host.Run(2f);
		Tap(platformTop);
		// Within one frame the upgraded barracks replaces its soldiers with three Soldier2 at 60
		// hit points.
		Confirm(Named("U"));
		Host.Frame();
		List<UnitHeroAttack> soldiers = Soldiers();
		Assert.Equal(3, soldiers.Count);
		Assert.All(soldiers, s => Assert.Equal("Soldier2(Clone)", s.name));
		Assert.All(soldiers, s => Assert.Equal(60f, s.thisUnit.HPAttribute.current));
	}

	[Fact]
	public void MovingTheRallyPointWhileSoldiersFightACreepThatDoesNotFightBack()
	{
		Battle();
		BuildOnPlatform(1);
		// The prefab's 400 hit points keep the creep alive, so the soldiers are still fighting
		// when the rally point moves, and the move is accepted at once.
		Example.BattleCreep.HPAttribute.fullHPDefault = 400;
		UnitCreep creep = SpawnCreep();
		Host.Run(5f);
		Assert.Contains(Soldiers(), s => s.target == creep);
		Tap(platformTop);
		Press(Named("R"));
		Host.Click(OnScreen(new Vector3(12, 0, 6)));
		Assert.False(UnitHeroTower.isSettingRallyPoint);
		Assert.Equal("The soldiers are on their way.", Notified());
	}

	[Fact]
	public void TheTutorialBuildsItsTowerOnItsSpotForNothingAndRaisesItToItsLevel()
	{
		Battle();
		// The tutorial builder gets the platform, tower ID 0 and a 2-second delay; while it waits
		// the platform's collider is off, so a tap opens no ring.
		AutoBuildTower auto = new GameObject("AutoBuild").AddComponent<AutoBuildTower>();
		auto.buildPos = Example.BattlePlatform.transform;
		auto.towerID = 0;
		auto.delay = 2;
		Host.Run(0.1f);
		Tap(platformTop);
		Assert.False(CircularMenu.instance.enabled);
		Assert.False(Example.BattlePlatform.GetComponent<Collider>().enabled);
		// The tower appears at level 1 after the delay and reaches level 4 about a second later,
		// without spending any of the 300; being free, it sells for 0.
		Host.Run(2f);
		UnitTower tower = Assert.Single(Towers());
		Assert.Equal(new Vector3(10, 0, 4), tower.transform.position);
		Assert.Equal(1, tower.GetLevel());
		Host.Run(1.1f);
		Assert.Equal(4, tower.GetLevel());
		Assert.Equal(300, ResourceManager.GetMoney());
		Assert.True(Example.BattlePlatform.GetComponent<Collider>().enabled);
		Tap(platformTop);
		Assert.Same(tower, UI.instance.currentSelectedTower);
		Assert.Equal("0", Named("S").btLabel);
	}

	[Fact]
	public void TheNewTowerPopupSlowsTheGamePagesForthAndBackAndClosesFromItsLastPage()
	{
		Battle();
		// With version 1 the popup opens; while it shows, time runs at a tenth, the ring is shut
		// and empty, and the close button appears only on page 2.
		BigMapUI.version = 1;
		Host.Run(1f);
		Tap(platformTop);
		EnableTowerUI popup = Example.NewTowerPopup;
		popup.gameObject.SetActive(true);
		Assert.False(CircularMenu.instance.enabled);
		Assert.Empty(Ring());
		Assert.True(popup.levelToActive.activeSelf);
		Assert.Equal(0.1f, Time.timeScale);
		Assert.False(popup.clostBt.activeSelf);

		// Next and previous swap the pages and the close button along with them; closing from page
		// 2 hides the popup and gives time back.
		popup.nextBt.SendMessage("OnClick");
		Assert.True(popup.page2.activeSelf);
		Assert.False(popup.page1.activeSelf);
		Assert.True(popup.prevBt.activeSelf);
		Assert.True(popup.clostBt.activeSelf);
		popup.prevBt.SendMessage("OnClick");
		Assert.True(popup.page1.activeSelf);
		Assert.False(popup.page2.activeSelf);
		Assert.False(popup.clostBt.activeSelf);
		Assert.True(popup.nextBt.activeSelf);

		popup.nextBt.SendMessage("OnClick");
		popup.clostBt.SendMessage("OnClick");
		Assert.False(popup.gameObject.activeSelf);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void TowersTheSaveMarksUnlockedOpenTheirSlotsOfTheLevelsLocks()
	{
		Battle();
		// The save marks five towers unlocked and the scene is reloaded; the lock arrays are set
		// before the first frame so the battle reads these values.
		foreach(string tower in new[] { "CNT", "SST", "LP", "WWFT", "ZKBY" })
			PlayerData.instance.plTower[tower] = true;
		PlayerData.instance.SavePlayerData();
		Application.LoadLevel("Level1_1");
		LevelConfiger config = LevelConfiger.Instance;
		config.ArrowLock = new[] { 0, 0, 0, 1, 1, 1, 2 };
		config.PaoLock = new[] { 0, 0, 0, 1, 1, 1, 1 };
		config.MagicLock = new[] { 0, 0, 0, 1, 1, 1, 1 };
		config.BarrackLock = new[] { 0, 0, 0, 2, 1, 1, 1 };
		Host.Frame();
		// Three slots go from 1 to 0: ArrowLock[3], PaoLock[3] and MagicLock[6]; slots holding 2
		// and the whole BarrackLock keep their values.
		Assert.Equal(new[] { 0, 0, 0, 0, 1, 1, 2 }, config.ArrowLock);
		Assert.Equal(new[] { 0, 0, 0, 0, 1, 1, 1 }, config.PaoLock);
		Assert.Equal(new[] { 0, 0, 0, 1, 1, 1, 0 }, config.MagicLock);
		Assert.Equal(new[] { 0, 0, 0, 2, 1, 1, 1 }, config.BarrackLock);
	}

	[Fact]
	public void AReinforcementSquadFightsTheCreepsAroundItAndLeavesAfterItsTime()
	{
		Battle();
		UnitCreep creep = SpawnCreep();
		Host.Run(1f);
		// The squad's point is placed at (6, 0, 1) after the creep has walked for a second.
		ReinForcePoint point = ObjectPoolManager.Spawn(Example.BattleReinforcement.gameObject, new Vector3(6, 0, 1), Quaternion.identity).GetComponent<ReinForcePoint>();
		Host.Run(0.2f);
		List<UnitHeroAttack> squad = Soldiers();
		Assert.Equal(3, squad.Count);
		Assert.All(squad, s => Assert.Same(point, s.holdSupport));
		// Within 0.2 seconds three soldiers belong to the point and stand within about a unit of
		// it.
		Assert.All(squad, s => Assert.InRange(Vector3.Distance(s.transform.position, point.transform.position), 0f, 1.01f));
		Host.Run(1.5f);
		Assert.Contains(squad, s => s.target == creep);
		Host.Run(2f);
		Assert.True(creep.IsDead());
		// The squad outlasts the creep: it is still there 4.7 seconds after the point appeared and
		// gone, along with the point, by 5.2 seconds.
		Host.Run(1f);
		Assert.Equal(3, Soldiers().Count);
		Assert.True(point.gameObject.activeSelf);
		Host.Run(0.5f);
		Assert.Empty(Soldiers());
		Assert.False(point.gameObject.activeSelf);
	}

	[Fact]
	public void TappingTheSameSpotAgainOrTheGroundClosesTheRingsAndADragOpensNothing()
	{
		Battle();
		// A second tap on the same spot closes the ring, and a press held 0.3 seconds before
		// release opens none.
		Tap(platformTop);
		Tap(platformTop);
		Assert.False(CircularMenu.instance.enabled);
		Host.MouseDown(OnScreen(platformTop));
		Host.Run(0.3f);
		Host.MouseUp(OnScreen(platformTop));
		Host.Run(0.3f);
		Assert.False(CircularMenu.instance.enabled);

		BuildOnPlatform(0);
		Host.Run(0.3f);
		Tap(platformTop);
		Assert.True(CircularMenu.instance.enabled);
		// A tap on the ground closes a tower's ring and clears the selected tower; tapping the
		// tower twice also leaves the ring closed and the selection clear.
		Tap(new Vector3(4, 0, 8));
		Assert.False(CircularMenu.instance.enabled);
		Assert.Null(UI.instance.currentSelectedTower);
		Tap(platformTop);
		Tap(platformTop);
		Assert.False(CircularMenu.instance.enabled);
		Assert.Null(UI.instance.currentSelectedTower);
	}

	[Fact]
	public void AnUpgradeNeedsTheMoneyAtThePressAndATowerAtItsTopHasNone()
	{
		Battle();
		UnitTower tower = BuildOnPlatform(0);
		Tap(platformTop);
		// The first press after the refresh selects U; taking 200 leaves 30, short of the 50
		// upgrade, so the second press is refused and the ring stays open.
		AfterRefresh();
		Press(Named("U"));
		GameControl.GainResource(-200);
		Press(Named("U"));
		Assert.Equal("Not enough money to upgrade.", Notified());
		Assert.Equal(1, tower.GetLevel());
		Assert.Equal(30, ResourceManager.GetMoney());
		Assert.True(CircularMenu.instance.enabled);

		GameControl.GainResource(500);
		// A free upgrade to level 3 leaves the money at 530; the reopened ring shows U as
		// "upgradeW" and not pressable, so pressing it twice changes nothing.
		tower.UpgradeToSpecifyLevelFree(3);
		Tap(new Vector3(4, 0, 8));
		Tap(platformTop);
		Assert.Equal("upgradeW", Named("U").buttonStyle.normal.background.name);
		Assert.False(Named("U").canPress);
		Confirm(Named("U"));
		Assert.Equal(3, tower.GetLevel());
		Assert.Equal(530, ResourceManager.GetMoney());
	}
}
