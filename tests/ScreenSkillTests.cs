/*
 * Plays the battle's screen skills, the hazards of the "Hazards" scene and the edge alerts through
 * the scenes Example registers, with the host's clock and input standing in for the player. The
 * constructor writes a save with Guide[0] = 1, so the skill bar shows, and then resets the host.
 * Load brings up a scene, sets the creep prefab's default HP to 1000 and runs one frame so
 * ScreenSkillManager.instance exists. Helpers spawn creeps from the pool onto the battle path,
 * send OnClick to named controls, turn world points into screen taps, count pooled "(Clone)"
 * objects and set the three item counts.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The screen skills of the start's battle, the hazards of its "Hazards" scene and the alerts, each
// test with a persistent folder of its own (a cast saves the item counts).
public class ScreenSkillTests : IDisposable
{
	readonly string folder = Path.Combine(Path.GetTempPath(), "skill-tests-" + Guid.NewGuid().ToString("N"));
	readonly string oldFolder = Environment.GetEnvironmentVariable("GAME_PERSISTENT_PATH");

	// A player past the first battle's tutorial, which would hide the skill bar.
	public ScreenSkillTests()
	{
		Environment.SetEnvironmentVariable("GAME_PERSISTENT_PATH", folder);
		// Runs after the variable points at the new folder, so the save lands in this test's
		// folder.
		ScreensTests.Saved(d => d.Guide[0] = 1);
		Host.Reset();
	}

	// The tool-shop call leaves the shop's first tab (a static) on the tools; other tests open the
	// shop as a fresh run does.
	public void Dispose()
	{
		ShopUI.defaultPanelIndex = 1;
		Environment.SetEnvironmentVariable("GAME_PERSISTENT_PATH", oldFolder);
		Host.Reset();
		// Guarded so Dispose does not throw when the folder does not exist.
		if(Directory.Exists(folder))
			Directory.Delete(folder, true);
	}

	// The scene as the start builds it, one frame in (creeps of 1000 HP).
	static ScreenSkillManager Load(string scene)
	{
		Example.AddScenes();
		Application.LoadLevel(scene);
		// Set after the load but before the frame, so creeps spawned from then on start with 1000
		// HP.
		Example.BattleCreep.HPAttribute.fullHPDefault = 1000;
		Host.Frame();
		return ScreenSkillManager.instance;
	}

	static UnitCreep SpawnCreep()
	{
		// The pool may hand back a used copy, so Init puts it on the battle path at index 0.
		UnitCreep creep = ObjectPoolManager.Spawn(Example.BattleCreep.gameObject).GetComponent<UnitCreep>();
		creep.Init(Example.BattlePath, 0);
		return creep;
	}

	static void Click(string control)
	{
		GameObject.Find(control).SendMessage("OnClick");
	}

	static Vector2 ScreenOf(Vector3 world)
	{
		Camera cam = Camera.main;
		// World to viewport to screen pixels; depth is dropped.
		Vector3 s = cam.ViewportToScreenPoint(cam.WorldToViewportPoint(world));
		return new Vector2(s.x, s.y);
	}

	// A short tap on the ground at a world point.
	static void Tap(Vector3 world)
	{
		Host.Click(ScreenOf(world));
	}

	static int Copies(string name)
	{
		// Pool copies carry the "(Clone)" suffix; Copies counts inactive pooled ones too, Shown
		// only active ones.
		return Host.objects.Count(g => g.name == name + "(Clone)");
	}

	static int Shown(string name)
	{
		return Host.objects.Count(g => g.name == name + "(Clone)" && g.activeSelf);
	}

	static void Items(int trap, int eleck, int storm)
	{
		PlayerData.instance.plSkillItem["trap"] = trap;
		PlayerData.instance.plSkillItem["eleck"] = eleck;
		PlayerData.instance.plSkillItem["storm"] = storm;
		// Refreshes the skill counts and labels after the direct writes to PlayerData.
		GameMainUI2.Instance.ReadSkillCount();
	}

	static string Notice()
	{
		// Notices are read from the first label only.
		return NGUINotify.instance.labels[0].text;
	}

	[Fact]
	public void AnArmedMeteorFallsWhereTheGroundIsTappedAndCoolsDown()
	{
		ScreenSkillManager skills = Load("Level1_1");
		UnitCreep near = SpawnCreep();
		Host.Run(3f);
		UnitCreep far = SpawnCreep();
		// The second creep is stunned at the path start for 20 s, so it stays away from the
		// meteor.
		far.ForceStun(20);

		Click("BMagic1");
		Assert.True(skills.isCasting);
		Assert.True(skills.items[0]._Crossed);
		Assert.True(GameObject.Find("BMagic1").transform.Find("cross").gameObject.activeSelf);
		// The armed meteor falls at the tap, disarms, crosses out nothing and starts a full
		// cooldown circle.
		Tap(new Vector3(9, 0, 0));
		Assert.Equal(1, Shown("Meteor"));
		Assert.Equal(skills.messageItems[0], Notice());
		Assert.False(skills.isCasting);
		Assert.False(skills.items[0].avaliable);
		Assert.False(GameObject.Find("BMagic1").transform.Find("cross").gameObject.activeSelf);
		Assert.InRange(skills.cdCircles[0].fillAmount, 0.99f, 1f);

		Host.Run(3.2f);
		// After 3.2 s the near creep has taken 6 hits of 46: 1000 - 276 = 724.
		Assert.Equal(1000f - 6 * 46, near.HPAttribute.current);
		Assert.Equal(1000f, far.HPAttribute.current);
		// The fill left is consistent with a 10 s cooldown: 3.2 s gone leaves about 0.68.
		Assert.InRange(skills.cdCircles[0].fillAmount, 0.66f, 0.7f);

		// A click while cooling does not arm, so the tap on the far creep drops no new meteor.
		Click("BMagic1");
		Assert.False(skills.isCasting);
		Tap(far.transform.position);
		Host.Run(1f);
		Assert.Equal(1, Shown("Meteor"));
		Assert.Equal(1000f, far.HPAttribute.current);

		Host.Run(5.6f);
		GameObject glow = GameObject.Find("BMagic1").transform.Find("glow").gameObject;
		Assert.False(skills.items[0].avaliable);
		// 3.2 + 1 + 5.6 = 9.8 s is still cooling; at 10 s it is ready, the circle empties and the
		// glow shows for under 0.3 s.
		Host.Run(0.2f);
		Assert.True(skills.items[0].avaliable);
		Assert.Equal(0f, skills.cdCircles[0].fillAmount);
		Assert.True(glow.activeSelf);
		Host.Run(0.3f);
		Assert.False(glow.activeSelf);
	}

	[Fact]
	public void ItemSkillsUseUpTheirItemsAndAnEmptySlotCallsTheToolShop()
	{
		ScreenSkillManager skills = Load("Level1_1");
		// A count of 2 shows as "2", while a count of 0 shows "+".
		Items(2, 1, 0);
		Assert.Equal("2", GameMainUI2.Instance.trapLabel.text);
		Assert.Equal("+", GameMainUI2.Instance.stormLabel.text);

		Click("SMagic1");
		Tap(new Vector3(5, 0, 0));
		// The trap lands within 1 unit of the tap and uses one trap.
		GroundTrap trap = Host.objects.Single(g => g.name == "GroundTrap(Clone)" && g.activeSelf).GetComponent<GroundTrap>();
		Assert.InRange(Vector3.Distance(trap.transform.position, new Vector3(5, 0, 0)), 0f, 1f);
		Assert.Equal(1, (int)skills.itemsCount[0]);
		Assert.Equal("1", GameMainUI2.Instance.trapLabel.text);
		Click("SMagic2");
		Tap(new Vector3(5, 0, 0));
		Assert.Equal(0, (int)skills.itemsCount[1]);
		Assert.Equal("+", GameMainUI2.Instance.eleckLabel.text);
		// Building the player data again reads the save back, showing each cast saved the new
		// counts.
		PlayerData saved = Example.BuildPlayerData();
		Host.Frame();
		Assert.Equal(1, (int)saved.plSkillItem["trap"]);
		Assert.Equal(0, (int)saved.plSkillItem["eleck"]);

		// With the item used up at level 3, clicking the slot opens the tool shop and pauses the
		// game instead of arming.
		saved.currentLevel = 3;
		Click("SMagic2");
		Assert.False(skills.isCasting);
		Assert.True(GameMainUI2.Instance.smallShop.activeSelf);
		Assert.Equal(0f, Time.timeScale);
	}

	[Fact]
	public void NoCooldownItemMakesTheMeteorReadyAgain()
	{
		ScreenSkillManager skills = Load("Level1_1");
		Click("BMagic1");
		Tap(new Vector3(5, 0, 0));
		Host.Run(2f);
		// 2 s into the 10 s cooldown the fill is about 0.8.
		Assert.InRange(skills.cdCircles[0].fillAmount, 0.7f, 0.85f);

		skills.NoCDItem(0);
		Assert.True(skills.items[0].avaliable);
		Assert.Equal(0f, skills.cdCircles[0].fillAmount);
		Click("BMagic1");
		Tap(new Vector3(5, 0, 0));
		// The first meteor is still shown when the second falls.
		Assert.Equal(2, Shown("Meteor"));
		Assert.InRange(skills.cdCircles[0].fillAmount, 0.99f, 1f);
	}

	[Fact]
	public void TheCoolingMeteorOffersNoCooldownOnlyPastTheEighthScene()
	{
		ScreenSkillManager skills = Load("Level1_1");
		Click("BMagic1");
		Tap(new Vector3(5, 0, 0));
		// In Level1_1 clicking the cooling meteor neither opens the no-cooldown window nor pauses.
		Click("BMagic1");
		Assert.False(GameMainUI2.Instance.noCDWin.activeSelf);
		Assert.Equal(1f, Time.timeScale);

		// Reset is needed because this test loads a second scene.
		Host.Reset();
		skills = Load("Hazards");
		Assert.True(Application.loadedLevel >= 8);
		Click("BMagic1");
		Tap(new Vector3(5, 0, 0));
		Click("BMagic1");
		Assert.True(GameMainUI2.Instance.noCDWin.activeSelf);
		Assert.Equal(0f, Time.timeScale);
		Assert.False(skills.isCasting);
	}

	[Fact]
	public void ElectricBallStunsAndHurtsAllButBossesAndIceStormSlowsEveryCreep()
	{
		ScreenSkillManager skills = Load("Level1_1");
		Items(0, 1, 1);
		UnitCreep walker = SpawnCreep();
		UnitCreep boss = SpawnCreep();
		boss.isBoss = true;
		// Set on the prefab, so only creeps spawned after this line fly, at height 3.
		Example.BattleCreep.flying = true;
		UnitCreep flyer = SpawnCreep();
		UnitCreep flyingBoss = SpawnCreep();
		flyingBoss.isBoss = true;
		Host.Frame();
		Assert.Equal(3f, flyer.transform.position.y, 3);

		Click("SMagic2");
		Tap(walker.transform.position);
		Host.Frame();
		// The ball deals 75 to every non-boss creep wherever it is, grounds fliers and stuns
		// walkers; bosses take nothing.
		Assert.Equal(925f, walker.HPAttribute.current);
		Assert.Equal(925f, flyer.HPAttribute.current);
		Assert.Equal(1000f, boss.HPAttribute.current);
		Assert.True(walker.stunned);
		Assert.False(boss.stunned);
		Assert.Equal(0f, flyer.transform.position.y, 3);
		Assert.False(flyer.flying);
		// After 3.1 s the stun ends and the flier is back at height 3 and flying; the flying boss
		// was never grounded.
		Host.Run(3.1f);
		Assert.False(walker.stunned);
		Assert.Equal(3f, flyer.transform.position.y, 3);
		Assert.True(flyer.flying);
		Assert.Equal(3f, flyingBoss.transform.position.y, 3);

		Click("SMagic3");
		Tap(new Vector3(30, 0, 30));
		Assert.Equal(1, Shown("IceStorm"));
		// The storm is tapped far from the creeps, yet after a 1.1 s wait every creep, bosses
		// included, drops from speed 2 to 0.5, and it ends by 6.1 s.
		Assert.Equal(2f, walker.GetMoveSpeed());
		Host.Run(1.1f);
		Assert.Equal(0.5f, walker.GetMoveSpeed());
		Assert.Equal(0.5f, boss.GetMoveSpeed());
		Assert.Equal(0.5f, flyer.GetMoveSpeed());
		Host.Run(5f);
		Assert.Equal(2f, walker.GetMoveSpeed());
	}

	[Fact]
	public void AnArmedSkillWaitsForAShortTapOnTheGroundAndASecondClickPutsItAway()
	{
		ScreenSkillManager skills = Load("Level1_1");
		Click("BMagic1");
		Click("BMagic2");
		Assert.Equal(4, skills.castingID);
		Assert.False(skills.items[0]._Crossed);
		Assert.True(skills.items[4]._Crossed);
		Assert.Equal(skills.messageItems[3], Notice());

		// A press held 0.3 s is not a tap, so nothing is cast.
		Host.MouseDown(ScreenOf(new Vector3(5, 0, 0)));
		Host.Run(0.3f);
		Host.MouseUp(ScreenOf(new Vector3(5, 0, 0)));
		Host.Frame();
		Assert.Equal(0, Shown("Freeze"));

		// With the ground hidden the tap hits nothing: the second notice shows and the skill stays
		// armed.
		GameObject.Find("Ground").SetActive(false);
		Tap(new Vector3(5, 0, 0));
		Assert.Equal(skills.messageItems[1], Notice());
		Assert.True(skills.isCasting);

		// A second click on the armed skill disarms it, sets castingID to -1 and shows the third
		// notice.
		Click("BMagic2");
		Assert.False(skills.isCasting);
		Assert.Equal(-1, skills.castingID);
		Assert.False(skills.items[4]._Crossed);
		Assert.Equal(skills.messageItems[2], Notice());
		Assert.Equal(0, Shown("Freeze"));
	}

	[Fact]
	public void TheSkillBarWarmsThePoolWithEachBuffPrefab()
	{
		Example.AddScenes();
		Application.LoadLevel("Level1_1");
		GameObject burn = new GameObject("Burn");
		burn.SetActive(false);
		// Set before the first frame, so the warm-up already sees it.
		ScreenSkillManager.instance.items[0].buffPrefabs = new[] { burn };
		Host.Frame();
		Assert.Equal(1, Copies("Burn"));
		Assert.Equal(1, Copies("Meteor"));
	}

	[Fact]
	public void TheHurricaneHurtsHeroesAndTowersInsideItEachSecondWithinItsCone()
	{
		Load("Hazards");
		UnitHero hero = GameObject.Find("StormHero").GetComponent<UnitHero>();
		// One tower stands inside the storm and one outside it.
		UnitTower beside = ObjectPoolManager.Spawn(Example.BattleTower.gameObject, new Vector3(-8, 0, 10), Quaternion.identity).GetComponent<UnitTower>();
		beside.InitTower(0, true);
		UnitTower away = ObjectPoolManager.Spawn(Example.BattleTower.gameObject, new Vector3(-10, 0, 20), Quaternion.identity).GetComponent<UnitTower>();
		away.InitTower(0, true);
		beside.HPAttribute.current = away.HPAttribute.current = 100;
		// The first 0.5 s does no damage; each later second takes 20 from the hero and the tower
		// beside it.
		Host.Run(0.5f);
		float heroHP = hero.HPAttribute.current;
		Assert.Equal(100f, beside.HPAttribute.current);
		Host.Run(1f);
		Assert.Equal(heroHP - 20, hero.HPAttribute.current);
		Assert.Equal(80f, beside.HPAttribute.current);
		Host.Run(1f);
		Assert.Equal(heroHP - 40, hero.HPAttribute.current);
		Assert.Equal(60f, beside.HPAttribute.current);
		Assert.Equal(100f, away.HPAttribute.current);

		// Narrowing the cone to 45 spares the tower beside it while the hero is still hit.
		GameObject.Find("Hurricane").GetComponent<HurricanLogic>().angleCone = 45;
		Host.Run(1f);
		Assert.Equal(heroHP - 60, hero.HPAttribute.current);
		Assert.Equal(60f, beside.HPAttribute.current);
	}

	[Fact]
	public void SharpIceJumpsWithinItsBoundsAndHurtsTheUnitsBesideIt()
	{
		Load("Hazards");
		GameObject ice = GameObject.Find("SharpIce");
		UnitHero hero = GameObject.Find("IceHero").GetComponent<UnitHero>();
		// Through 5.9 s the ice has not moved and the hero is at 500; by 8.1 s it has jumped once
		// within 1 unit of its start on x and z, hit the hero for 20 and started its crack
		// particles.
		Host.Run(5.9f);
		Assert.Equal(500f, hero.HPAttribute.current);
		Assert.Equal(new Vector3(-10, 0.1f, -10), ice.transform.position);
		Host.Run(2.2f);
		Assert.Equal(480f, hero.HPAttribute.current);
		Assert.NotEqual(new Vector3(-10, 0.1f, -10), ice.transform.position);
		Assert.InRange(ice.transform.position.x, -11f, -9f);
		Assert.InRange(ice.transform.position.z, -11f, -9f);
		Assert.True(ice.GetComponent<SharpIceLogic>().crackPS.isPlaying);
		// 0.4 s after the jump the ice is back at unit scale.
		Host.Run(0.4f);
		Assert.Equal(Vector3.one, ice.transform.localScale);
	}

	[Fact]
	public void TheDesertBugHidesWhenItsHeroIsIdleAndShowsAgainElsewhere()
	{
		Load("Hazards");
		DesertBugLogic logic = GameObject.Find("DesertBug").GetComponent<DesertBugLogic>();
		Assert.False(logic.unit.canAttack);
		Assert.True(logic.par.isPlaying);
		Assert.Equal(logic.bug.transform.position, logic.par.transform.position);
		// After 1 s the bug hides and the unit can attack; with its particles stopped, 9 s later
		// it shows again at one of showPos with particles playing.
		Host.Run(1f);
		Assert.False(logic.bug.activeSelf);
		Assert.True(logic.unit.canAttack);
		logic.par.Stop();
		Host.Run(9f);
		Assert.True(logic.bug.activeSelf);
		Assert.Contains(logic.bug.transform.position, logic.showPos.Select(t => t.position));
		Assert.True(logic.par.isPlaying);

		// While the unit plays walk, 20 s later the bug is shown and the unit can still attack.
		logic.unit.GetComponent<Animation>().Play("walk");
		Host.Run(20f);
		Assert.True(logic.bug.activeSelf);
		Assert.True(logic.unit.canAttack);
	}

	[Fact]
	public void TheFogCloudsInItsFirstColourThenTheSecondThenStopsAndAgain()
	{
		Load("Hazards");
		ParticleSystem fog = GameObject.Find("Fog").GetComponent<ParticleSystem>();
		// Traced: off until 3 s, grey from 3 s, white from 6 s, off at 9 s and grey again by 12 s.
		Host.Run(2.9f);
		Assert.False(fog.isPlaying);
		Host.Run(0.2f);
		Assert.True(fog.isPlaying);
		Assert.Equal(Color.grey, fog.startColor);
		Host.Run(3f);
		Assert.Equal(Color.white, fog.startColor);
		Assert.True(fog.isPlaying);
		Host.Run(3f);
		Assert.False(fog.isPlaying);
		Host.Run(3f);
		Assert.True(fog.isPlaying);
		Assert.Equal(Color.grey, fog.startColor);
	}

	[Fact]
	public void ACreepEnteringTheAlertGetsAnEdgeMarkerUntilItIsGone()
	{
		Load("Hazards");
		AttatchUIToEdge marker = GameObject.Find("Alert0").GetComponent<AttatchUIToEdge>();
		UISprite sprite = marker.GetComponent<UISprite>();
		Host.Frame();
		Assert.False(sprite.enabled);
		UnitCreep creep = SpawnCreep();
		// Within 1 s of entering, the creep becomes the marker's target and the sprite shows.
		Host.Run(1f);
		Assert.Same(creep, marker.target);
		Assert.True(sprite.enabled);
		Vector2 at = ScreenOf(creep.transform.position + Vector3.up * 3);
		// Positions are centred on the screen, so the marker sits within 3 px of the point 3 units
		// above the creep, less half the width.
		Assert.InRange(marker.transform.localPosition.x - (at.x - Screen.width / 2), -3f, 3f);

		// With the camera far away the marker is clamped to the left edge at -width/2 + 18, with y
		// kept 18 px inside the top and bottom.
		Camera.main.GetComponent<MouseOrbit>().SetCameraTargetPos(new Vector3(200, 0, 0));
		Host.Run(0.1f);
		Assert.Equal(-Screen.width / 2 + 18, marker.transform.localPosition.x);
		Assert.InRange(marker.transform.localPosition.y, -Screen.height / 2 + 18, Screen.height / 2 - 18);

		// A killed creep clears the target and hides the sprite; the next creep to enter is taken
		// up.
		creep.ApplyDamage(5000, 0);
		Host.Run(1f);
		Assert.Null(marker.target);
		Assert.False(sprite.enabled);
		UnitCreep next = SpawnCreep();
		Host.Run(1f);
		Assert.Same(next, marker.target);
	}

	[Fact]
	public void TheWaveButtonFollowsItsPathStartAndTurnsToTheEdgeLookOffScreen()
	{
		Load("Level1_1");
		MouseOrbit orbit = Camera.main.GetComponent<MouseOrbit>();
		orbit.SetCameraTargetPos(new Vector3(4, 0, 3));
		Host.Run(0.2f);
		AttatchUITo3D pin = (AttatchUITo3D)UnityEngine.Object.FindObjectOfType(typeof(AttatchUITo3D));
		UISprite look = pin.transform.Find("Button/Background").GetComponent<UISprite>();
		GameObject button = pin.transform.Find("Button").gameObject;
		// The pin sits over the screen point of Example.BattlePath.ࡉ[0], measured from the screen
		// centre.
		Vector2 at = ScreenOf(Example.BattlePath.ࡉ[0].position);
		Assert.Equal(at.x - Screen.width / 2, pin.transform.localPosition.x, 0);
		Assert.Equal(at.y - Screen.height / 2, pin.transform.localPosition.y, 0);
		Assert.Equal("fightBt", look.spriteName);
		Assert.NotNull(button.GetComponent<iTween>());

		// Off screen the pin clamps to -width/2 + 24, switches to the edge sprite, disables the
		// button and removes its iTween.
		orbit.SetCameraTargetPos(new Vector3(100, 0, 0));
		Host.Run(0.1f);
		Assert.Equal("fightBt4", look.spriteName);
		Assert.Equal(-Screen.width / 2 + 24, pin.transform.localPosition.x);
		Assert.False(button.GetComponent<UIButtonMessage>().enabled);
		Assert.False(button.GetComponent<UIButton>().enabled);
		Assert.Null(button.GetComponent<iTween>());

		// Back on screen the normal sprite, the button and its iTween return.
		orbit.SetCameraTargetPos(Vector3.zero);
		Host.Run(0.1f);
		Assert.Equal("fightBt", look.spriteName);
		Assert.True(button.GetComponent<UIButtonMessage>().enabled);
		Assert.NotNull(button.GetComponent<iTween>());
	}
}
