/*
 * Loads level and story scenes through Host and plays their scripted parts. Waves are started with
 * SpawnManager.Spawn, the world and UI are tapped, and the tests check dialog boxes, time scale,
 * the camera's orbit target, guides and saved guide flags. Get, Click and ScreensTests.Saved come
 * from ScreensTests. The constructor and Dispose point the save at a per-test folder and put
 * BigMapUI's static level choice back. Those statics live for the whole process, so a level picked
 * in one test would otherwise carry into the next.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;
using static ScreensTests;

// The story: the level-start dialog, the level scripts' scripted beats, the intro comic, the story
// scene, the first battle's tutorial, the boss guide and the boss's entrance, in the scenes the
// start builds. Each test keeps its save in a persistent folder of its own.
public class StoryTests : IDisposable
{
	/// <summary>
	/// Dispose deletes this folder only when it exists.
	/// </summary>
	readonly string folder = Path.Combine(Path.GetTempPath(), "story-tests-" + Guid.NewGuid().ToString("N"));
	readonly string oldFolder = Environment.GetEnvironmentVariable("GAME_PERSISTENT_PATH");

	public StoryTests()
	{
		Environment.SetEnvironmentVariable("GAME_PERSISTENT_PATH", folder);
		// BigMapUI.version is static and survives between tests, so it is cleared before the scene
		// state is reset.
		BigMapUI.version = 0;
		Host.Reset();
	}

	public void Dispose()
	{
		// PressLevelId, version and CurrentLevel are set by some tests and scenes and are returned
		// to their idle values here.
		BigMapUI.PressLevelId = -1;
		BigMapUI.version = 0;
		BigMapUI.CurrentLevel = string.Empty;
		Environment.SetEnvironmentVariable("GAME_PERSISTENT_PATH", oldFolder);
		Host.Reset();
		if(Directory.Exists(folder))
			Directory.Delete(folder, true);
	}

	/// <summary>
	/// Unlike ScreensTests.Open, no fade is built and only two frames run, so the scene is set up
	/// but its timed beats have not started.
	/// </summary>
	static void Load(string scene)
	{
		Host.Reset();
		Example.AddScenes();
		Application.LoadLevel(scene);
		Host.Frame();
		Host.Frame();
	}

	static string Text(string box)
	{
		// Dialog boxes share one layout, "<box>/Panel/content", so one helper serves both dialog
		// managers.
		return Get(box + "/Panel/content").GetComponent<UILabel>().text;
	}

	static bool Open(string box)
	{
		return Get(box + "/Panel").activeSelf;
	}

	// Presses the box's next button until it closes.
	static void ReadThrough(string box = "DialogUniversal")
	{
		// At most 12 presses, so a dialog that never closes fails the assert instead of looping.
		for(int i = 0; i < 12 && Open(box); i++)
			Click(box + "/Panel/NextButton");
		Assert.False(Open(box));
	}

	// Calls the next waves at once, as the spawn button does.
	static void Waves(int count)
	{
		// Spawns are called back to back, so Waves(5) reaches wave 5's beat in one frame.
		for(int i = 0; i < count; i++)
			SpawnManager.Spawn();
		Host.Frame();
	}

	// Calls the next wave and kills its creep.
	static void ClearWave()
	{
		Waves(1);
		// 10000 damage is applied to every creep on the field. The 1.5 s afterwards lets the
		// wave-cleared beat begin.
		foreach(UnityEngine.Object creep in UnityEngine.Object.FindObjectsOfType(typeof(UnitCreep)))
			((UnitCreep)creep).ApplyDamage(10000);
		Host.Run(1.5f);
	}

	static void Tap(Vector3 world)
	{
		// World to viewport to screen gives the pixel point that Host.Click expects.
		Vector3 s = Camera.main.ViewportToScreenPoint(Camera.main.WorldToViewportPoint(world));
		Host.Click(new Vector2(s.x, s.y));
		Host.Run(0.5f);
	}

	// Taps the platform and builds the ring's tower of that button (1 the arrow tower, 0 the barracks;
	// select, then confirm).
	static UnitTower BuildTower(int button)
	{
		// The world point (10, 0.5, 4) is the platform this helper taps to open the ring menu.
		Tap(new Vector3(10, 0.5f, 4));
		Rect r = GameCircleMenu.instance.cat.buttonList[button].viewRectangle;
		for(int i = 0; i < 2; i++)
			Host.Click(new Vector2(r.x + r.width / 2, Screen.height - (r.y + r.height / 2)));
		Host.Run(0.5f);
		// Returns the first Ally-tagged object carrying a UnitTower. If none was built, Array.Find
		// gives null and GetComponent throws.
		return Array.Find(GameObject.FindGameObjectsWithTag("Ally"), g => g.GetComponent<UnitTower>() != null).GetComponent<UnitTower>();
	}

	// The save as the next run reads it.
	static PlayerData Saved()
	{
		Host.Reset();
		PlayerData data = Example.BuildPlayerData();
		Host.Frame();
		return data;
	}

	static Vector3 CameraTarget()
	{
		// The orbit target is where each beat aims the camera, so tests compare it with the beat's
		// point.
		return Camera.main.GetComponent<MouseOrbit>().target.position;
	}

	[Fact]
	public void LevelStartDialogTypesItsLinesWhileTheHudIsHiddenThenOffersTheGiftAndTheNewTower()
	{
		Load("Level2_2");
		GameMainUI2 main = GameMainUI2.Instance;
		// After 1.3 s the start dialog is open, with the skill panel, top-right bar and spawn
		// button hidden.
		Host.Run(1.3f);
		Assert.True(Open("DialogUIManager"));
		Assert.False(main.skillPanel.activeSelf);
		Assert.False(Get("UI Root/TopRightBar").activeSelf);
		Assert.False(SpawnManager.instance.AllSpawnButton[0].activeSelf);
		Assert.Equal("liu bang", Get("DialogUIManager/Panel/name").GetComponent<UILabel>().text);
		Host.Run(0.3f);
		Assert.StartsWith("xiang", Text("DialogUIManager"));
		Assert.NotEqual("xiang yu's men are at the pass.", Text("DialogUIManager"));
		// The first press only finishes typing the half-shown line; the second moves on to the
		// next speaker.
		Click("DialogUIManager/Panel/NextButton");
		Assert.Equal("xiang yu's men are at the pass.", Text("DialogUIManager"));
		Click("DialogUIManager/Panel/NextButton");
		Assert.Equal("han xin", Get("DialogUIManager/Panel/name").GetComponent<UILabel>().text);

		Click("DialogUIManager/Panel/CloseButton");
		Assert.False(Open("DialogUIManager"));
		Assert.True(main.skillPanel.activeSelf);
		Assert.True(SpawnManager.instance.AllSpawnButton[0].activeSelf);
		Host.Run(1.1f);
		Assert.True(Get("UI Root/SkillPanel/MagicPanel/SMagic3").activeSelf);
		Assert.True(main.startGiftWin.activeSelf);
		// The gift window stops time. The tower panel waits until the gift is closed, and then the
		// circular menu stays disabled.
		Assert.Equal(0f, Time.timeScale);
		Host.Run(2f);
		Assert.False(main.EnableTowerPanel.activeSelf);
		Click("UI Root/GameMainUI2/StartGiftWin/Parent/CloseButton");
		Host.Run(1.6f);
		Assert.True(main.EnableTowerPanel.activeSelf);
		Assert.False(CircularMenu.instance.enabled);
	}

	[Fact]
	public void MapOnesLastBattleShakesAtWaveFiveBringsTheHeroesAndFinishStoryBuildsAndSendsThem()
	{
		Load("Level1_5");
		Waves(5);
		// Wave 5 turns the camera to (10, 0, -4). Fire follows after about 1 s, the heroes after
		// 2.5 s more, and time slows to 0.2.
		Assert.Equal(new Vector3(10, 0, -4), CameraTarget());
		Host.Run(1.1f);
		Assert.True(GameObject.Find("Fire").activeSelf);
		Host.Run(2.5f);
		UnitHero fankuai = GameObject.Find("FanKuai").GetComponent<UnitHero>();
		Assert.NotNull(GameObject.Find("ChenPing"));
		Assert.Equal(0.2f, Time.timeScale);
		Host.Run(6f);
		Assert.True(Open("DialogUniversal"));
		// This dialog has no close button, so it can only be read through, and no tower exists
		// yet.
		Assert.False(Get("DialogUniversal/Panel/CloseButton").activeSelf);
		Assert.Null(GameObject.FindObjectOfType(typeof(UnitTower)));

		ReadThrough();
		// Reading it restores time to 1 and sends FanKuai to (16, 0, 2). 3.5 s later a tower
		// stands at (14, 0, 4) and both heroes are within 0.5 of their points.
		Assert.Equal(1f, Time.timeScale);
		Assert.True(fankuai.ForceMoving);
		Assert.Equal(new Vector3(16, 0, 2), fankuai.PS.target.transform.position);
		Host.Run(3.5f);
		UnitTower built = (UnitTower)GameObject.FindObjectOfType(typeof(UnitTower));
		Assert.Equal(new Vector3(14, 0, 4), built.transform.position);
		Assert.InRange(Vector3.Distance(new Vector3(16, 0, 2), fankuai.transform.position), 0, 0.5f);
		Assert.InRange(Vector3.Distance(new Vector3(12, 0, 2), GameObject.Find("ChenPing").transform.position), 0, 0.5f);
	}

	[Fact]
	public void WaveClearedBeatsSlowTimeAndTheirLinesResetTimeOrFellTheTowersAndChainTheNextDialog()
	{
		Load("Level2_1");
		ClearWave();
		Assert.Equal(0.2f, Time.timeScale);
		Assert.Equal(new Vector3(2.5f, 0, 12), CameraTarget());
		// The wave-cleared dialog in Level2_1 keeps its close button, unlike the one in Level1_5.
		Assert.True(Get("DialogUniversal/Panel/CloseButton").activeSelf);
		Host.Run(6f);
		Assert.StartsWith("the first", Text("DialogUniversal"));
		ReadThrough();
		Assert.Equal(1f, Time.timeScale);

		// His dance opens the first dialog part-way; its end does not open it again. The towers
		// fall, the picked hero stands.
		ScreensTests.Saved(d => d.selectedHero = 0);
		Load("Level2_4");
		USSequencer dance = GameObject.Find("XiangZhuang").GetComponent<USSequencer>();
		UnitTower tower = BuildTower(1);
		UnitHero hero = (UnitHero)UnityEngine.Object.FindObjectOfType(typeof(UnitHero));
		ClearWave();
		Assert.True(dance.IsPlaying);
		Assert.Equal(new Vector3(3.7f, 0, 9.2f), CameraTarget());
		Assert.False(Open("DialogUniversal"));
		Host.Run(1.6f);
		Assert.True(Open("DialogUniversal"));
		// nowAsset 0 is the first dialog; after the third press it is 1, showing the chained
		// dialog has taken over.
		Assert.Equal(0, DialogUniversal.Instance.nowAsset);
		Host.Run(1.1f);
		Click("DialogUniversal/Panel/NextButton");
		Click("DialogUniversal/Panel/NextButton");
		Assert.False(tower.dead);
		Click("DialogUniversal/Panel/NextButton");
		// The tower falls on the third line while the selected hero survives.
		Assert.True(tower.dead);
		Assert.False(hero.dead);
		Assert.Equal(1, DialogUniversal.Instance.nowAsset);
		Host.Run(1.1f);
		ReadThrough();
		Assert.True(dance.IsPlaying);
		Host.Run(8f);
		// After the dance ends, nothing opens the dialog again.
		Assert.False(dance.IsPlaying);
		Assert.False(Open("DialogUniversal"));
	}

	// One run through four levels: a level script left behind by an earlier level must not act in
	// the next one.
	[Fact]
	public void EachLevelScriptPlaysItsBeatAtItsWaveStart()
	{
		Load("Level2_5");
		Waves(7);
		// Each level's numbers follow its own beat: wave 7 in Level2_5, wave 3 in Level3_3, wave
		// 13 in Level4_1. Level6_1's wave 4 moves the camera but leaves time at 1 and opens no
		// dialog.
		Assert.Equal(new Vector3(0, 0, 9), CameraTarget());
		Assert.True(GameObject.Find("XiangZhuangFx").activeSelf);
		Host.Run(2.1f);
		Assert.True(GameObject.Find("XiangZhuang").activeSelf);
		Assert.Equal(0.1f, Time.timeScale);
		Host.Run(15f);
		Assert.Null(GameObject.Find("XiangZhuang"));
		ReadThrough();
		Assert.Equal(1f, Time.timeScale);

		Load("Level3_3");
		Waves(3);
		Assert.Equal(2, Array.FindAll(GameObject.FindGameObjectsWithTag(Example.BattleTower.tag), g => g.name == "Guard").Length);
		Assert.Equal(0.2f, Time.timeScale);
		Host.Run(5.5f);
		Assert.Equal("han xin", Get("DialogUniversal/Panel/name").GetComponent<UILabel>().text);
		ReadThrough();
		Assert.Equal(1f, Time.timeScale);

		Load("Level4_1");
		Waves(13);
		MouseOrbit orbit = Camera.main.GetComponent<MouseOrbit>();
		Assert.True(GameObject.Find("Fog").activeSelf);
		// The Level4_1 beat locks manual zoom until its dialog is read through.
		Assert.False(orbit.canManualZoom);
		Host.Run(5.1f);
		Assert.Null(GameObject.Find("LvZhi"));
		Assert.False(Open("DialogUniversal"));
		Host.Run(4.5f);
		ReadThrough();
		Assert.True(orbit.canManualZoom);

		Load("Level6_1");
		Waves(4);
		Assert.Equal(new Vector3(12, 0, 3), CameraTarget());
		Assert.Equal(1f, Time.timeScale);
		Assert.False(Open("DialogUniversal"));
	}

	// The level scripts go with their level: after six levels left and a seventh played again from
	// its pause menu, only that level's new script acts on its waves, and none on a left level's
	// objects.
	[Fact]
	public void LevelScriptsOfLevelsLeftOrPlayedAgainDoNotActOnTheWaves()
	{
		Load("Level1_5");
		// No Host.Reset runs between these loads, so anything a level leaves behind survives into
		// the next one.
		foreach(string level in new[] { "Level2_4", "Level2_5", "Level3_3", "Level3_4", "Level6_1", "Level4_1" })
		{
			Application.LoadLevel(level);
			Host.Frame();
			Host.Frame();
		}
		// The fog of the Level4_1 instance before the restart is kept to check that it stays off.
		GameObject oldFog = ((DialogMsgLv4_1)UnityEngine.Object.FindObjectOfType(typeof(DialogMsgLv4_1))).dFog;
		Click("UI Root/TopRightBar/PauseButton");
		Click("UI Root/PauseMenu/Parent/RestartButton");
		Host.Frame();
		Host.Frame();
		Vector3 home = CameraTarget();
		ClearWave();
		// ClearWave plus 11 waves make 12, one short of Level4_1's wave-13 beat, so nothing may
		// move the camera, slow time or open a dialog. The next wave is the 13th and brings the
		// new fog only.
		Waves(11);
		Assert.Equal(home, CameraTarget());
		Assert.Equal(1f, Time.timeScale);
		Assert.False(Open("DialogUniversal"));
		Waves(1);
		Assert.True(GameObject.Find("Fog").activeSelf);
		Assert.False(oldFog.activeSelf);
	}

	// A dialog asked to play a line past its last one closes and gives the HUD back.
	[Fact]
	public void ADialogAskedForALinePastItsLastClosesAndGivesTheHudBack()
	{
		Load("Level3_3");
		Waves(3);
		Host.Run(5.5f);
		Assert.Equal("han xin", Get("DialogUniversal/Panel/name").GetComponent<UILabel>().text);
		Assert.False(Get("UI Root/SkillPanel").activeSelf);
		// ID 2 lies past this dialog's last line, so the call closes the box and shows the skill
		// panel again.
		DialogUniversal.Instance.PlayDialogByID(2);
		Host.Frame();
		Assert.False(Open("DialogUniversal"));
		Assert.False(DialogUniversal.ShowingDialog());
		Assert.True(Get("UI Root/SkillPanel").activeSelf);
	}

	[Fact]
	public void IntroComicSpeedsUpOnATapStepsItsGroupsAndEndsOnTheFirstLevelsPage()
	{
		// The chosen level here gives the comic's end its target, Level1 with version 1.
		BigMapUI.PressLevelId = 1;
		Load("Intro");
		Transform pages = GameObject.Find("ComicUI/Pages").transform;
		Host.Run(0.5f);
		Assert.Equal(1, PlayerData.instance.Guide[5]);
		Click("ComicUI/TapArea");
		// A tap runs time at 50 for a short burst; 0.4 s later it is back to 1.
		Assert.Equal(50f, Time.timeScale);
		Host.Run(0.4f);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(pages.Find("2").gameObject.activeSelf);
		// Each further tap fades the shown pages and opens the next group: page 2, then pages 3
		// and 4. The tap on the last group starts the fade to LevelDetail.
		Click("ComicUI/TapArea");
		Assert.True(pages.Find("0").GetComponent<TweenAlpha>().enabled);
		Assert.True(pages.Find("1").GetComponent<TweenAlpha>().enabled);
		Assert.True(pages.Find("2").gameObject.activeSelf);
		Assert.False(pages.Find("3").gameObject.activeSelf);
		Host.Run(2.1f);
		Click("ComicUI/TapArea");
		Assert.True(pages.Find("3").gameObject.activeSelf && pages.Find("4").gameObject.activeSelf);
		Host.Run(2.1f);
		Click("ComicUI/TapArea");
		Assert.True(FadeAnim.isFading);
		Assert.Equal("Level1", BigMapUI.CurrentLevel);
		Assert.Equal(1, BigMapUI.version);
		Host.Run(1.5f);
		Assert.Equal("LevelDetail", Application.loadedLevelName);
		// The reset before Saved makes the check read Guide[5] from disk, not from the live
		// object.
		Host.Reset();
		Assert.Equal(1, Saved().Guide[5]);
	}

	[Fact]
	public void StorySceneRunsItsSequenceUntilItsStopEventAndItsDialogsLastLineFadesToTheFirstRegionsPage()
	{
		Load("Story");
		USSequencer intro = GameObject.Find("Intro").GetComponent<USSequencer>();
		Host.Run(0.5f);
		Assert.True(intro.IsPlaying);
		Assert.False(Open("DialogUniversal"));
		// The dialog opens about 2.7 s in. Half a second later the sequence has stopped and its
		// running time is back to 0.
		Host.Run(2.2f);
		Assert.True(Open("DialogUniversal"));
		Assert.StartsWith("th", Text("DialogUniversal"));
		Host.Run(0.5f);
		Assert.False(intro.IsPlaying);
		Assert.Equal(0f, intro.RunningTime);
		ReadThrough();
		Assert.True(FadeAnim.isFading);
		Host.Run(1.5f);
		Assert.Equal("LevelDetail", Application.loadedLevelName);
		Assert.Equal("Region 1", Get("LevelDetailUI/Info").GetComponent<UILabel>().text);
	}

	[Fact]
	public void FirstBattleTutorialUnlocksOneControlAtATimeAndIsNotReplayedOnceFinished()
	{
		BigMapUI.PressLevelId = 1;
		// Level 1 is chosen before loading so the tutorial's first battle starts.
		Load("Level1_1");
		DynamicGuide guide = (DynamicGuide)UnityEngine.Object.FindObjectOfType(typeof(DynamicGuide));
		GameObject spawn = SpawnManager.instance.AllSpawnButton[0];
		Host.Run(1.5f);
		Assert.True(Open("DialogUIManager"));
		Click("DialogUIManager/Panel/CloseButton");
		Host.Run(3f);
		// After the start dialog, every control is hidden and the first platform's collider is
		// off. Each one comes back only as the tutorial reaches it.
		Assert.False(guide.SkillBar.activeSelf || guide.TopRightBar.activeSelf || spawn.activeSelf);
		Assert.False(guide.firstPlatform.GetComponent<Collider>().enabled);
		Assert.True(guide.infos[1].activeSelf);
		Click("UI Root/GameMainUI2/InfoView/Parent/CloseButton");
		Assert.False(guide.infos[1].activeSelf);
		Host.Run(0.5f);
		Assert.True(guide.arrowPoint.activeSelf);
		// The barracks, found by its tag as the arrow tower is, moves the tutorial on.
		BuildTower(0);
		Assert.False(guide.arrowPoint.activeSelf);
		Assert.False(spawn.activeSelf);
		Host.Run(1.6f);
		Assert.True(spawn.activeSelf && spawn.transform.Find("Circle").GetComponent<TweenAlpha>().enabled);
		Assert.Equal(guide.initHint, Get("UI Root/Notify/Grid/Message").GetComponent<UILabel>().text);
		for(int i = 0; i < 2; i++)
			Click(spawn.name + "/Button");
		Host.Run(2.1f);
		Assert.True(guide.infos[0].activeSelf);
		Host.Run(8.1f);
		Assert.True(guide.SkillBar.activeSelf && guide.Skills[0].activeSelf);
		Assert.False(guide.Skills[1].activeSelf);
		Assert.True(guide.Skills[0].transform.Find("Arrow").gameObject.activeSelf);
		Host.Run(0.6f);
		guide.Skills[0].SendMessage("OnClick");
		Host.Frame();
		Assert.True(guide.arrowRoad.activeSelf);
		Host.Run(5f);
		Assert.True(guide.Skills[1].activeSelf && guide.Skills[1].transform.Find("Arrow").gameObject.activeSelf);
		guide.Skills[1].SendMessage("OnClick");
		Host.Run(10f);
		Assert.True(guide.TopRightBar.activeSelf);
		Assert.False(guide.pauseBt.activeSelf);
		guide.fastBt.SendMessage("OnClick");
		Host.Frame();
		Assert.True(guide.fastBt.transform.Find("Hint2").gameObject.activeSelf);
		guide.fastBt.SendMessage("OnClick");
		Host.Run(0.1f);
		Assert.True(guide.pauseBt.activeSelf && guide.pauseBt.transform.Find("Cir").gameObject.activeSelf);
		// Guide[0] stays 0 until the final pause press, which sets it and saves it. A reload of
		// Level1_1 then opens no start dialog.
		Assert.Equal(0, PlayerData.instance.Guide[0]);
		guide.pauseBt.SendMessage("OnClick");
		Host.Frame();
		Assert.Equal(1, PlayerData.instance.Guide[0]);

		Assert.Equal(1, Saved().Guide[0]);
		Load("Level1_1");
		Host.Run(1.5f);
		Assert.False(Open("DialogUIManager"));
	}

	[Fact]
	public void ClosingTheBossGuideGivesTheCameraBack()
	{
		Load("Level6_1");
		TouchCamera touch = Camera.main.GetComponent<TouchCamera>();
		// The boss guide holds camera control until it is closed.
		Assert.False(touch.enabled);
		Click("UI Root/GameMainUI2/BossGuide/CloseButton");
		Assert.True(touch.enabled);
		Assert.False(GameObject.Find("UI Root/GameMainUI2").transform.Find("BossGuide").gameObject.activeSelf);
	}

	[Fact]
	public void BossEntranceFliesTheCameraRoundTheBossInLetterboxWithSlowMotionThenGivesEverythingBack()
	{
		Load("Level6_1");
		DynamicMovieCameraManager movies = DynamicMovieCameraManager.instance;
		GameMainUI2 main = GameMainUI2.Instance;
		Waves(5);
		UnitCreep boss = GameObject.Find("Boss(Clone)").GetComponent<UnitCreep>();
		// The menu is turned on here so the test can see the movie switch it off.
		CircularMenu.instance.enabled = true;
		Host.Run(1f);
		// Taken at 1 s, before the movie moves the camera, and compared after it ends.
		Vector3 home = Camera.main.transform.position;
		Host.Run(0.35f);
		Assert.True(movies.PlayingMovie);
		Assert.False(CircularMenu.instance.enabled);
		Assert.False(main.bossShowHideObjs[0].activeSelf);
		Assert.Contains("letterbox", GUI.shown);
		// A second boss movie is refused while one is already playing.
		Assert.False(movies.StartBossMovieCamera(boss, true, null, 2.5f, 0.3f, 0.1f, 5f));
		// The movie camera sits 3 units above the boss, checked to 2 decimal places.
		Assert.Equal(3f, Camera.main.transform.position.y - boss.transform.position.y, 2);
		Host.Run(0.25f);
		// Slow motion at 0.15 lasts under a second; then time returns to 1.
		Assert.Equal(0.15f, Time.timeScale);
		Host.Run(0.7f);
		Assert.Equal(1f, Time.timeScale);
		Host.Run(2.4f);
		Assert.True(main.bossShow.activeSelf);
		Assert.False(movies.PlayingMovie);
		Assert.True(main.bossShowHideObjs[3].activeSelf);
		// When the movie ends, the camera returns to the position taken before it, the letterbox
		// is gone and the cloned movie camera is destroyed.
		Assert.Equal(home, Camera.main.transform.position);
		Assert.DoesNotContain("letterbox", GUI.shown);
		Assert.Null(GameObject.Find("BossMovieCamera(Clone)"));
	}
}
