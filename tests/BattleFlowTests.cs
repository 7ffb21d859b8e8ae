/*
 * Drives loaded battle scenes through the Host frame loop and checks what the HUD, the game's
 * static state and the written save show afterwards. The constructor points the persistent path at
 * a fresh folder and writes a base save. A test may then shape the save and the level page's
 * statics with Save and Choose before Battle resets Host and loads the scene. Clicks go through
 * SendMessage("OnClick") followed by one frame. Saved reloads the written data after a reset, so
 * assertions on it see the save rather than the live PlayerData.instance. Dispose puts the shared
 * statics and the environment variable back and deletes the folder.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// The flow of a battle around its core: the HUD, pause and speed, leaving the battle, winning and
// losing with their rewards, calling waves early, the countdown, the in-battle shops, the paid
// offers and the boss banners. Each test keeps its save in a persistent folder of its own; the
// level page's choices are set as the level page leaves them.
public class BattleFlowTests : IDisposable
{
	/// <summary>
	/// The "N" format gives 32 hex digits without dashes, and xUnit builds a new instance for each
	/// test, so each test gets a folder of its own under the temp path.
	/// </summary>
	readonly string folder = Path.Combine(Path.GetTempPath(), "battle-flow-tests-" + Guid.NewGuid().ToString("N"));
	/// <summary>
	/// Read when the instance is built, before the constructor body overwrites it, so Dispose can
	/// restore it; if the variable was unset this is null, and setting null removes the variable
	/// again.
	/// </summary>
	readonly string oldFolder = Environment.GetEnvironmentVariable("GAME_PERSISTENT_PATH");

	public BattleFlowTests()
	{
		// Set before anything is loaded or saved, so the save written below and every later Save
		// land in this test's folder.
		Environment.SetEnvironmentVariable("GAME_PERSISTENT_PATH", folder);
		Host.Reset();
		Sound(false);
		// Story mode, region 1, sub-level 2 is the default choice; tests that need another mode or
		// region call Choose again before Battle.
		Choose(0, 1, 2);
		// Written before any battle is loaded, so each Battle of the test starts from a save with
		// Guide[0] set to 1.
		Save(d => d.Guide[0] = 1);
	}

	public void Dispose()
	{
		// The sound flags and the level page's choice are static and outlive the test, so they go
		// back to unmuted, mode 0, and region and sub-level -1.
		Sound(false);
		Choose(0, -1, -1);
		// FinishCurrentLevel writes LevelName (the sub-level test sees it become "LevelDetail"),
		// so it and the shop's default page index get set back to "WorldMap" and 1.
		GameMainUI2.LevelName = "WorldMap";
		ShopUI.defaultPanelIndex = 1;
		// The variable is restored before the reset, and the folder with every file the test wrote
		// is then deleted recursively.
		Environment.SetEnvironmentVariable("GAME_PERSISTENT_PATH", oldFolder);
		Host.Reset();
		Directory.Delete(folder, true);
	}

	// The sound switches, kept by the game from scene to scene.
	static void Sound(bool muted)
	{
		// The HUD's lock flags and SoundManager's mute state are set together so the two agree;
		// the pause menu's switches also change them as a pair.
		GameMainUI2.SFX_LOCK = muted;
		GameMainUI2.BGM_LOCK = muted;
		SoundManager.MuteSFX(muted);
		SoundManager.MuteMusic(muted);
	}

	// The level page's choice: the mode (0 story, 1 story hard, 3 boss), the region and the sub-level.
	static void Choose(int mode, int region, int index)
	{
		LevelDetailUI.selectMode = mode;
		LevelDetailUI.currentLevel = region;
		LevelDetailUI.currentIndex = index;
		// The gem and skill rewards picked on the level page start at 0; the story-win test sets
		// both to 2 after Choose and expects gems and skillPoint of 2 in the save.
		LevelDetailUI.tempGemNo = 0;
		LevelDetailUI.tempSkillNo = 0;
	}

	// A save written before the battle, as earlier play leaves it.
	static void Save(Action<PlayerData> change)
	{
		PlayerData data = Example.BuildPlayerData();
		// The change runs after one frame of the freshly built data and right before
		// SavePlayerData; Host.Reset then drops everything built here, so the next Battle or Saved
		// starts from the written save.
		Host.Frame();
		change(data);
		data.SavePlayerData();
		Host.Reset();
	}

	// The saved game as the next scene reads it.
	static PlayerData Saved()
	{
		// The reset comes first, so the data is built anew after one frame instead of being the
		// battle's live PlayerData.instance. It also clears the loaded battle, so tests call it
		// after their checks on the HUD.
		Host.Reset();
		PlayerData data = Example.BuildPlayerData();
		Host.Frame();
		return data;
	}

	// "Level1_1" is the start's battle, an early level; "Level5_1" a later one with a countdown.
	static GameMainUI2 Battle(string scene = "Level1_1")
	{
		// Each call starts from Host.Reset, so a second Battle in one test gives a new HUD, and
		// the scene reads whatever Choose and Save set beforehand; AddScenes is repeated after
		// every reset, before LoadLevel.
		Host.Reset();
		Example.AddScenes();
		Application.LoadLevel(scene);
		Host.Frame();
		return GameMainUI2.Instance;
	}

	// A click on an NGUI control, and the frame it is seen in.
	static void Click(GameObject control)
	{
		// NGUI controls take clicks through an OnClick method, so SendMessage reaches it without
		// real input; the frame after it lets what the click started show before the asserts.
		control.SendMessage("OnClick");
		Host.Frame();
	}

	static void Press(Component parent, string path)
	{
		// Find takes a slash path relative to the parent, such as "Parent/ResumeButton"; a wrong
		// path gives null, and the .gameObject access then throws and ends the test.
		Click(parent.transform.Find(path).gameObject);
	}

	static void Press(GameObject parent, string path)
	{
		Press(parent.transform, path);
	}

	// Wins the battle just loaded with the given life left, and waits for the panels.
	static void Win(int life)
	{
		// Life is set before GameOver(true) because the stars count the life left; the 2.1 seconds
		// let the win or boss panel appear before the asserts.
		GameControl.instance.playerLife = life;
		GameControl.instance.GameOver(true);
		Host.Run(2.1f);
	}

	static int Stars(GameMainUI2 hud)
	{
		// Counts the three star objects that are active: bigStar and starLeft shown with starRight
		// hidden gives 2.
		return (hud.bigStar.activeSelf ? 1 : 0) + (hud.starLeft.activeSelf ? 1 : 0) + (hud.starRight.activeSelf ? 1 : 0);
	}

	static string Label(GameObject parent, string path)
	{
		return parent.transform.Find(path).GetComponent<UILabel>().text;
	}

	[Fact]
	public void HudFollowsTheBattleAndShowsTheSavedSkillStock()
	{
		// Only trap and storm are given; eleck has no stock in this save, and its label shows "+"
		// instead of 0.
		Save(d => { d.plSkillItem["trap"] = 2; d.plSkillItem["storm"] = 5; d.gems = 40; });
		GameMainUI2 hud = Battle();
		Assert.Equal("2", hud.trapLabel.text);
		Assert.Equal("+", hud.eleckLabel.text);
		Assert.Equal("5", hud.stormLabel.text);
		Assert.Equal("40", hud.gemText.text);
		Assert.Equal("20/20", hud.heartLabel.text);
		// After one spawn call and 21 seconds a creep has reached the end and cost one life, the
		// wave label reads 2/2, and the money is still the 300 the battle starts with.
		SpawnManager.Spawn();
		Host.Run(21f);
		Assert.Equal("19/20", hud.heartLabel.text);
		Assert.Equal("2/2", hud.waveLabel.text);
		Assert.Equal("300", hud.moneyLabel.text);
	}

	[Fact]
	public void PauseByButtonOrBackKeyStopsTheGameAndTheCountdownAndResumeRestoresThem()
	{
		GameMainUI2 hud = Battle("Level5_1");
		// Level5_1 has this countdown; it starts at 01:00 and runs once the waves come.
		UILabel countDown = hud.transform.Find("CountDown").GetComponent<UILabel>();
		Assert.Equal("01:00", countDown.text);
		SpawnManager.Spawn();
		Host.Run(10f);
		Assert.Equal("00:50", countDown.text);

		// The Back key is Escape and is read on the next frame; pausing sets timeScale to 0 and
		// turns off the CircularMenu, so taps cannot open rings.
		Host.KeyDown(KeyCode.Escape);
		Host.Frame();
		Assert.True(hud.pauseMenu.activeSelf);
		Assert.Equal(0f, Time.timeScale);
		Assert.False(CircularMenu.instance.enabled);
		// Five paused seconds do not move the countdown: 00:50 less the 2 running seconds after
		// resuming gives 00:48, not 00:43.
		Host.Run(5f);
		Press(hud.pauseMenu, "Parent/ResumeButton");
		Assert.False(hud.pauseMenu.activeSelf);
		Assert.Equal(1f, Time.timeScale);
		Host.Run(2f);
		Assert.Equal("00:48", countDown.text);
		Assert.Equal(20, GameControl.GetPlayerLife());

		// The on-screen button pauses the same way; again 5 paused seconds leave 00:48, and 3
		// running ones bring it to 00:45.
		Press(hud, "PauseButton");
		Assert.True(hud.pauseMenu.activeSelf);
		Assert.Equal(0f, Time.timeScale);
		Host.Run(5f);
		Assert.Equal("00:48", countDown.text);
		Press(hud.pauseMenu, "Parent/ResumeButton");
		Host.Run(3f);
		Assert.Equal("00:45", countDown.text);
	}

	[Fact]
	public void SpeedButtonTogglesDoubleSpeedAndItsSprite()
	{
		GameMainUI2 hud = Battle("Level5_1");
		UISprite background = hud.speedBt.transform.Find("Background").GetComponent<UISprite>();
		// Double speed is timeScale 2 with the "R" sprite on the button's background; a second
		// click returns to 1 and the plain sprite.
		Click(hud.speedBt);
		Assert.Equal(2f, Time.timeScale);
		Assert.Equal("pauseEmptyR", background.spriteName);
		Click(hud.speedBt);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal("pauseEmpty", background.spriteName);
	}

	[Fact]
	public void PauseMenuQuitsToTheWorldMapThroughTheFadeAndRestartsTheLevel()
	{
		GameMainUI2 hud = Battle("Level5_1");
		Host.Run(1f);
		Press(hud, "PauseButton");
		// Quit puts timeScale back to 1 at once; the battle scene stays loaded while the fade
		// runs, and one second later the world map has replaced it.
		Press(hud.pauseMenu, "Parent/QuitButton");
		Assert.Equal(1f, Time.timeScale);
		Assert.True(FadeAnim.isFading);
		Assert.Equal("Level5_1", Application.loadedLevelName);
		Host.Run(1f);
		Assert.Equal("WorldMap", Application.loadedLevelName);

		hud = Battle("Level5_1");
		SpawnManager.Spawn();
		Host.Run(1f);
		Press(hud, "PauseButton");
		// Restart reloads the same scene within a frame: a new HUD, normal speed and the wave
		// counter back at 0, even though a wave had been spawned.
		Press(hud.pauseMenu, "Parent/RestartButton");
		Assert.Equal("Level5_1", Application.loadedLevelName);
		Assert.NotSame(hud, GameMainUI2.Instance);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(0, SpawnManager.GetCurrentWaveID());
	}

	// The pause menu of the first battle, opened by the Back key.
	[Fact]
	public void SoundSwitchesOfThePauseMenuMuteAndAreKeptInPlayerPrefs()
	{
		GameMainUI2 hud = Battle();
		Host.KeyDown(KeyCode.Escape);
		Host.Run(0.1f);
		// Each switch flips the lock, SoundManager's mute and its PlayerPrefs key together,
		// storing 1 when muted and 0 when not; pressing SfxCheck twice brings it back to 0.
		Press(hud.pauseMenu, "Parent/SfxCheck");
		Assert.True(GameMainUI2.SFX_LOCK);
		Assert.True(SoundManager.sfxMuted);
		Assert.Equal(1, PlayerPrefs.GetInt("_DA_SFX_"));
		Press(hud.pauseMenu, "Parent/BgmCheck");
		Assert.True(SoundManager.musicMuted);
		Assert.Equal(1, PlayerPrefs.GetInt("_DA_BGM_"));
		Press(hud.pauseMenu, "Parent/SfxCheck");
		Assert.False(GameMainUI2.SFX_LOCK);
		Assert.False(SoundManager.sfxMuted);
		Assert.Equal(0, PlayerPrefs.GetInt("_DA_SFX_"));

		Press(hud.pauseMenu, "Parent/ResumeButton");
		Host.KeyDown(KeyCode.Escape);
		Host.Frame();
		// startsChecked means the sound is on: SFX was switched back on, so its box starts
		// checked, and BGM stays muted, so its box starts unchecked.
		Assert.True(hud.sfxCheck.startsChecked);
		Assert.False(hud.bgmCheck.startsChecked);
	}

	[Fact]
	public void WinningAStoryLevelRecordsTheStarsUnlocksTheNextRegionPaysAndSaves()
	{
		// Slot 0 of Level1 already holds 3 stars, which this win of sub-level 2 leaves as they
		// are.
		Save(d => { d.plLevelItem["Level1"][0] = 3; d.plTechnic["jianta"].m_index = 1; });
		LevelDetailUI.tempGemNo = 2;
		LevelDetailUI.tempSkillNo = 2;
		GameMainUI2 hud = Battle();
		SpawnManager.Spawn();
		SpawnManager.Spawn();
		// Two spawn calls and 26 seconds cost 20 - 15 = 5 lives, which earns two stars, the big
		// one and the left one.
		Host.Run(26f);
		Assert.Equal(15, GameControl.GetPlayerLife());
		Assert.True(hud.winPanel.activeSelf);
		Assert.True(hud.bigStar.activeSelf);
		Assert.True(hud.starLeft.activeSelf);
		Assert.False(hud.starRight.activeSelf);
		// Nothing was killed, so the kill count is 0, and the bonus panel shows the 2 gems picked
		// on the level page.
		Assert.Equal("0", hud.killLabel.text);
		Assert.Equal("x 2", Label(hud.winBonusPanel, "No"));
		// In this early level the shop button carries the "ShopBtW" sprite and has no GoToScene on
		// its parent.
		Assert.Equal("ShopBtW", hud.btShop.spriteName);
		Assert.Null(hud.btShop.transform.parent.GetComponent<GoToScene>());
		Assert.Equal(_GameState.Ended, GameControl.gameState);
		Press(hud.winPanel, "Parent/ContinueButton");
		Host.Run(1f);
		Assert.Equal("WorldMap", Application.loadedLevelName);

		// Stars 3 + 2 + 0 (the sub-level opened) + 0 (the region opened), less one, less the technic's 3.
		PlayerData data = Saved();
		// Sub-level 2 writes its 2 stars to slot 1 and opens slot 2 with 0, while locked slots
		// keep -1. Its win count sits at index 1, and region 2 opens with its first slot at 0,
		// which makes currentLevel 2.
		Assert.Equal(new[] { 3, 2, 0, -1, -1, -1 }, Array.ConvertAll(data.plLevelItem["Level1"], v => (int)v));
		Assert.Equal(1, (int)data.plCountItem["Level1"][1]);
		Assert.Equal(0, (int)data.plLevelItem["Level2"][0]);
		Assert.Equal(2, (int)data.currentLevel);
		Assert.Equal(1, (int)data.remainStar);
		Assert.Equal(2, (int)data.gems);
		Assert.Equal(2, (int)data.skillPoint);
	}

	[Fact]
	public void WinningABossLevelCountsTheWinAndGrantsTheMilestoneGems()
	{
		// Mode 3 is the boss mode; four earlier wins are saved, so this win is the fifth.
		Save(d => d.plCountItem["Level1"][3] = 4);
		Choose(3, 1, -1);
		GameMainUI2 hud = Battle();
		// Boss battles hide the speed button and show the first bonus marker from the start.
		Assert.False(hud.speedBt.activeSelf);
		Assert.True(hud.showBonus[0].activeSelf);
		SpawnManager.Spawn();
		SpawnManager.Spawn();
		Host.Run(26f);
		Assert.True(hud.winBossPanel.activeSelf);
		Assert.False(hud.winPanel.activeSelf);
		Assert.Equal("5", hud.winCountLabel.text);
		// The two spawns are won after 24 seconds of game time, shown as minutes and seconds.
		Assert.Equal("0 min 24 s!", hud.timeCostLabel.text);
		// The fifth win grants 15 gems, which are shown on the boss bonus panel, added to
		// PlayerData.instance at once and then kept in the save.
		Assert.True(hud.winBossBonusPanel.transform.Find("gem").gameObject.activeSelf);
		Assert.Equal("x 15", Label(hud.winBossBonusPanel, "No"));
		Assert.Equal(15, (int)PlayerData.instance.gems);
		PlayerData data = Saved();
		Assert.Equal(5, (int)data.plCountItem["Level1"][3]);
		Assert.Equal(15, (int)data.gems);
	}

	[Fact]
	public void BossWinsGrantTheGemsTheirBonusPanelShows()
	{
		Save(d => d.plCountItem["Level1"][3] = 14);
		Choose(3, 1, -1);
		GameMainUI2 hud = Battle();
		// The fifteenth win grants 45 gems.
		Win(20);
		Assert.Equal("15", hud.winCountLabel.text);
		Assert.Equal("x 45", Label(hud.winBossBonusPanel, "No"));
		Assert.Equal(45, (int)PlayerData.instance.gems);

		// Diamonds picked up in the battle (nothing in these scenes drops them).
		hud = Battle();
		// Set once the scene is loaded; this second Battle is the sixteenth win and grants no
		// milestone, so the panel shows only the 3 diamonds, and the save ends at 45 + 3 = 48.
		GameMainUI2.DiaWinCount = 3;
		Win(20);
		Assert.Equal("x 3", Label(hud.winBossBonusPanel, "No"));
		Assert.Equal(48, (int)Saved().gems);
	}

	[Fact]
	public void LosingShowsTheFailPanelWithoutTheShopInTheEarlyLevels()
	{
		GameMainUI2 hud = Battle();
		// With one life left, the first creep through ends the battle in defeat; 23 seconds are
		// enough for it to get through and for the fail panel to show.
		GameControl.instance.playerLife = 1;
		SpawnManager.Spawn();
		Host.Run(23f);
		Assert.Equal(0, GameControl.GetPlayerLife());
		Assert.True(hud.failPanel.activeSelf);
		Assert.False(hud.winPanel.activeSelf);
		// In this early level the fail panel shows neither its shop button nor its spark, and the
		// skill panel stays closed.
		Assert.False(hud.failPanel.transform.Find("Parent/ShopButton").gameObject.activeSelf);
		Assert.False(hud.failPanel.transform.Find("Parent/Spark").gameObject.activeSelf);
		Assert.False(hud.skillPanel.activeSelf);
	}

	[Fact]
	public void SpawnButtonSelectsOnTheFirstTapAndCallsTheWaveOnTheSecondWithItsBonusOnEasy()
	{
		Battle();
		Host.Frame();
		GameObject button = SpawnManager.instance.AllSpawnButton[0];
		Assert.True(button.activeSelf);
		// The first press only selects the button: its background and label show and auto-spawn is
		// off, so no wave has started 31 seconds later.
		Press(button, "Button");
		Assert.True(button.GetComponent<SpawnButton>().isActive);
		Assert.True(button.transform.Find("bg").gameObject.activeSelf);
		Assert.True(button.transform.Find("Label").gameObject.activeSelf);
		Assert.False(SpawnManager.instance.isAutoSpawn);
		Host.Run(31f);
		Assert.Equal(0, SpawnManager.GetCurrentWaveID());
		// The second press calls wave 1; this first call pays no bonus, and the money stays at
		// 300.
		Press(button, "Button");
		Assert.Equal(1, SpawnManager.GetCurrentWaveID());
		Assert.Equal(300, ResourceManager.GetMoney());

		button = SpawnManager.instance.AllSpawnButton[0];
		Assert.True(button.activeSelf);
		// The pair of presses on the next button calls wave 2 early and pays 5 to 10 over the 300,
		// and the notification names the amount.
		Press(button, "Button");
		Press(button, "Button");
		Assert.Equal(2, SpawnManager.GetCurrentWaveID());
		int bonus = ResourceManager.GetMoney() - 300;
		Assert.InRange(bonus, 5, 10);
		Assert.Equal("Early call bonus +" + bonus, NGUINotify.instance.labels[0].text);
	}

	[Fact]
	public void CountdownRunsOnceTheWavesComeAndLosesTheGameAtZero()
	{
		GameMainUI2 hud = Battle("Level5_1");
		// Slower creeps do not reach the end before the countdown does, so the loss here comes
		// from the timer alone.
		Example.BattleCreep.moveSpeed = 0.5f;
		UILabel countDown = hud.transform.Find("CountDown").GetComponent<UILabel>();
		// Pausing and resuming before any spawn shows the countdown waits for the waves: five more
		// seconds still read 01:00.
		Press(hud, "PauseButton");
		Press(hud.pauseMenu, "Parent/ResumeButton");
		Host.Run(5f);
		Assert.Equal("01:00", countDown.text);
		SpawnManager.Spawn();
		// 30 seconds bring 00:30, and 30.1 more pass zero so the label reads "GameOver". The life
		// stays at 20 until, 0.6 seconds later, it drops to 0 and the recover offer opens.
		Host.Run(30f);
		Assert.Equal("00:30", countDown.text);
		Host.Run(30.1f);
		Assert.Equal("GameOver", countDown.text);
		Assert.Equal(20, GameControl.GetPlayerLife());
		Host.Run(0.6f);
		Assert.Equal(0, GameControl.GetPlayerLife());
		Assert.True(hud.recoverWin.activeSelf);
		// Closing the recover offer ends the game, and the fail panel follows 2 seconds later.
		Press(hud.recoverWin, "Parent/CloseButton");
		Assert.Equal(_GameState.Ended, GameControl.gameState);
		Host.Run(2f);
		Assert.True(hud.failPanel.activeSelf);
	}

	// The small shop holds the shop, opened on the page its caller names; what is bought there shows
	// on the HUD, and its close button gives the battle its time back, as the hero panel's does.
	[Fact]
	public void InBattleShopsOpenWithTheGameStoppedSellAndCloseByTheirButtonsToResume()
	{
		// currentLevel 3 lets the shops open, while currentLevel 2 makes them refuse, as the end
		// of this test shows; the 100 gems pay for the trap bought below.
		Save(d => { d.currentLevel = 3; d.gems = 100; });
		GameMainUI2 hud = Battle("Level5_1");
		ShopUI shop = hud.smallShop.transform.Find("Parent/ShopUI").GetComponent<ShopUI>();
		// Opened from the HUD, the small shop starts on its jewelry page, stops time and turns off
		// the ring menu.
		hud.ShowSmallShop(true);
		Assert.True(hud.smallShop.activeSelf);
		Assert.Equal(0f, Time.timeScale);
		Assert.True(shop.jewelryPanel.gameObject.activeSelf);
		Assert.False(CircularMenu.instance.enabled);
		Press(shop, "CloseButton");
		Assert.False(hud.smallShop.activeSelf);
		Assert.Equal(1f, Time.timeScale);
		hud.ShowToolShop(true);
		Assert.True(shop.toolPanel.gameObject.activeSelf);
		Assert.False(shop.jewelryPanel.gameObject.activeSelf);
		// A "+" on the trap label means none in stock and is read as 0; one trap costs 5 gems,
		// taking 100 to 95, and adds one to the label.
		string traps = hud.trapLabel.text;
		Press(shop.toolPanel, "trap");
		Assert.Equal("95", hud.gemText.text);
		Assert.Equal(int.Parse(traps == "+" ? "0" : traps) + 1, int.Parse(hud.trapLabel.text));
		Press(shop, "CloseButton");
		hud.ShowUnlockShop(true);
		Assert.True(shop.unlockedPanel.gameObject.activeSelf);
		Assert.Equal(0f, Time.timeScale);
		Press(shop, "CloseButton");
		Assert.Equal(1f, Time.timeScale);
		hud.ShowHeroSelector(true);
		Assert.True(hud.heroSelector.activeSelf);
		Assert.Equal(0f, Time.timeScale);
		Press(hud.heroSelector, "Parent/CloseButton");
		Assert.False(hud.heroSelector.activeSelf);
		Assert.Equal(1f, Time.timeScale);

		// The second battle is loaded with currentLevel 2, so ShowSmallShop leaves the shop shut
		// and time running, and posts a notification instead.
		Save(d => d.currentLevel = 2);
		hud = Battle("Level5_1");
		hud.ShowSmallShop(true);
		Assert.False(hud.smallShop.activeSelf);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal("The shops open after the tutorial.", NGUINotify.instance.labels[0].text);
	}

	[Fact]
	public void PaidOffersAskTheBillingWhichAnswersUnpaidSoNothingIsGranted()
	{
		GameMainUI2 hud = Battle("Level5_1");
		// Offer 0 is the start gift, which opens with time stopped.
		hud.ShowExtraWin(0);
		Assert.True(hud.startGiftWin.activeSelf);
		Assert.Equal(0f, Time.timeScale);
		// The buy button sends a billing request that is recorded in BillingActivity.requests; the
		// answer is unpaid, so no gems or traps are given and the offer stays open.
		Press(hud.startGiftWin, "Parent/BuyButton");
		Assert.Equal(new[] { 19f }, BillingActivity.requests);
		Assert.Equal(0, (int)PlayerData.instance.gems);
		Assert.Equal("+", hud.trapLabel.text);
		Assert.True(hud.startGiftWin.activeSelf);
		Press(hud.startGiftWin, "Parent/CloseButton");
		Assert.False(hud.startGiftWin.activeSelf);
		Assert.Equal(1f, Time.timeScale);

		// The first screen skill is marked unavailable so the no-cooldown offer has something to
		// restore; the unpaid answer leaves it unavailable.
		ScreenSkillManager.instance.items[0].avaliable = false;
		hud.ShowExtraWin(1);
		Press(hud.noCDWin, "Parent/BuyButton");
		Assert.Equal(new[] { 19f, 2f }, BillingActivity.requests);
		Assert.False(ScreenSkillManager.instance.items[0].avaliable);
		Press(hud.noCDWin, "Parent/CloseButton");

		// Losing all 20 lives opens the recover offer with time stopped, and the game is not Ended
		// while it is open; each purchase appends its own entry to the requests in order.
		GameControl.instance.OnDeductLife(20);
		Assert.True(hud.recoverWin.activeSelf);
		Assert.Equal(0f, Time.timeScale);
		Assert.NotEqual(_GameState.Ended, GameControl.gameState);
		Press(hud.recoverWin, "Parent/BuyButton");
		Assert.Equal(new[] { 19f, 2f, 3f }, BillingActivity.requests);
		Assert.Equal(0, GameControl.GetPlayerLife());
		// Only the close button ends the game, after which the fail panel shows.
		Press(hud.recoverWin, "Parent/CloseButton");
		Assert.Equal(_GameState.Ended, GameControl.gameState);
		Host.Run(2f);
		Assert.True(hud.failPanel.activeSelf);
	}

	// Only a test makes the billing stand-in answer paid.
	[Fact]
	public void PaidAnswersGrantTheOffers()
	{
		GameMainUI2 hud = Battle("Level5_1");
		// Set after the load; with a paid answer each offer grants its goods at once and closes
		// itself with time restored.
		BillingActivity.answerPaid = true;
		hud.ShowExtraWin(0);
		Press(hud.startGiftWin, "Parent/BuyButton");
		// The start gift gives 1800 gems and 10 each of trap and storm, and the save later shows
		// 10 of eleck too.
		Assert.Equal(1800, (int)PlayerData.instance.gems);
		Assert.Equal("10", hud.trapLabel.text);
		Assert.Equal("10", hud.stormLabel.text);
		Assert.False(hud.startGiftWin.activeSelf);
		Assert.Equal(1f, Time.timeScale);

		ScreenSkillManager.instance.items[0].avaliable = false;
		hud.ShowExtraWin(1);
		Press(hud.noCDWin, "Parent/BuyButton");
		Assert.True(ScreenSkillManager.instance.items[0].avaliable);
		Assert.False(hud.noCDWin.activeSelf);

		GameControl.instance.OnDeductLife(20);
		// The paid recover brings back 6 lives and keeps the battle going.
		Press(hud.recoverWin, "Parent/BuyButton");
		Assert.Equal(6, GameControl.GetPlayerLife());
		Assert.False(hud.recoverWin.activeSelf);
		Assert.Equal(1f, Time.timeScale);
		Assert.NotEqual(_GameState.Ended, GameControl.gameState);

		PlayerData data = Saved();
		Assert.Equal(1800, (int)data.gems);
		Assert.Equal(10, (int)data.plSkillItem["eleck"]);
	}

	[Fact]
	public void BossBannersShowThemselvesAndTheKillCount()
	{
		GameMainUI2 hud = Battle();
		// Each banner plays two iTween components on its animated child, and the kill banner also
		// writes the count it was given.
		hud.ShowBoss();
		Assert.True(hud.bossShow.activeSelf);
		Assert.Equal(2, hud.bossShow.transform.Find("Show").GetComponents<iTween>().Length);
		hud.ShowBossKill(3);
		Assert.True(hud.bossKill.activeSelf);
		Assert.Equal(2, hud.bossKill.transform.Find("Kill").GetComponents<iTween>().Length);
		Assert.True(hud.bossKill.transform.Find("Kill/No").gameObject.activeSelf);
		Assert.Equal("3", Label(hud.bossKill, "Kill/No"));
	}

	// Rules the jobs rest on.

	[Fact]
	public void ReplayingAWonLevelRecordsItsStarsInItsOwnRegion()
	{
		GameMainUI2 hud = Battle();
		// 12 lives left give 2 stars in slot 1 of Level1, the slot that sub-level 2 uses.
		Win(12);
		Assert.Equal(2, (int)PlayerData.instance.plLevelItem["Level1"][1]);
		// The restart is pressed a second after the win and goes through a fade back into
		// Level1_1.
		Host.Run(1f);
		Press(hud.winPanel, "Parent/RestartButton");
		Assert.True(FadeAnim.isFading);
		Host.Run(1f);
		Assert.Equal("Level1_1", Application.loadedLevelName);
		// No life is set before this second win, and it counts as 3 stars. The better result
		// replaces the 2, the win count becomes 2, and region 2 still has only its first slot
		// open.
		GameControl.instance.GameOver(true);
		Host.Run(2.1f);
		Assert.Equal(new[] { 0, 3, 0, -1, -1, -1 }, Array.ConvertAll(PlayerData.instance.plLevelItem["Level1"], v => (int)v));
		Assert.Equal(new[] { 0, -1, -1, -1, -1, -1 }, Array.ConvertAll(PlayerData.instance.plLevelItem["Level2"], v => (int)v));
		Assert.Equal(2, (int)PlayerData.instance.plCountItem["Level1"][1]);
	}

	[Fact]
	public void StarsCountTheLifeLeftAndTheBestIsKept()
	{
		// Pairs of life left and expected stars: 18 still gives 3, 17 and 11 give 2, and 10 gives
		// 1.
		int[,] cases = { { 20, 3 }, { 18, 3 }, { 17, 2 }, { 11, 2 }, { 10, 1 } };
		for(int i = 0; i < cases.GetLength(0); i++)
		{
			GameMainUI2 hud = Battle();
			Win(cases[i, 0]);
			Assert.Equal(cases[i, 1], Stars(hud));
		}
		// The later, worse wins do not lower the saved best of 3.
		Assert.Equal(3, (int)Saved().plLevelItem["Level1"][1]);

		Host.Reset();
		Example.AddScenes();
		Application.LoadLevel("Level1_1");
		// Here life is set between LoadLevel and the first frame, and the win keeps that same 1;
		// the test expects 3 stars, as for 20 left out of 20.
		GameControl.instance.playerLife = 1;
		Host.Frame();
		Win(1);
		Assert.Equal(3, Stars(GameMainUI2.Instance));

		// In mode 2, 6 lives left give 2 stars.
		Choose(2, 1, 2);
		GameMainUI2 eag = Battle();
		Win(6);
		Assert.Equal(2, Stars(eag));
	}

	[Fact]
	public void FinishingASubLevelUnlocksTheNextOnesAndTheSpecialTowersWhereTheCodeSays()
	{
		// FinishCurrentLevel is called directly on the saved data with no battle loaded; slot 2 of
		// Level6 already holds 2 stars.
		Save(d => { d.currentLevel = 6; d.plLevelItem["Level6"][2] = 2; });
		PlayerData data = Saved();
		Choose(0, 6, 1);
		// Finishing sub-level 1 of the newest region with 3 stars writes slot 0, opens slot 1 and
		// keeps slot 2. It then opens region 7 and sends the player to the world map, while the
		// page's region stays 6.
		LevelDetailUI.FinishCurrentLevel(3);
		Assert.Equal(new[] { 3, 0, 2, -1, -1, -1 }, Array.ConvertAll(data.plLevelItem["Level6"], v => (int)v));
		Assert.Equal(7, (int)data.currentLevel);
		Assert.Equal(7, (int)data.lastLv);
		Assert.Equal(0, (int)data.plLevelItem["Level7"][0]);
		Assert.False(data.plTower["SGT"]);
		Assert.Equal("WorldMap", GameMainUI2.LevelName);
		Assert.Equal(6, LevelDetailUI.currentLevel);

		Choose(0, 6, 3);
		// Sub-level 3 with 1 star leaves the better 2 in slot 2, opens slot 3 and counts its win
		// at index 2; no new region opens, and the way back is the level page.
		LevelDetailUI.FinishCurrentLevel(1);
		Assert.Equal(new[] { 3, 0, 2, 0, -1, -1 }, Array.ConvertAll(data.plLevelItem["Level6"], v => (int)v));
		Assert.Equal(1, (int)data.plCountItem["Level6"][2]);
		Assert.Equal(7, (int)data.currentLevel);
		Assert.Equal("LevelDetail", GameMainUI2.LevelName);

		Choose(0, 7, 1);
		LevelDetailUI.FinishCurrentLevel(3);
		// Region 7's first sub-level unlocks SGT, and SST opens with region 12, not with region
		// 11.
		Assert.True(data.plTower["SGT"]);

		// currentLevel is moved to 11 by hand so region 11 is the newest one.
		data.currentLevel = 11;
		Choose(0, 11, 1);
		LevelDetailUI.FinishCurrentLevel(2);
		Assert.False(data.plTower["SST"]);
		Assert.Equal(12, (int)data.currentLevel);
		Choose(0, 12, 1);
		LevelDetailUI.FinishCurrentLevel(2);
		Assert.True(data.plTower["SST"]);

		// Finishing an old region again leaves currentLevel at 13 and leads back to the level
		// page.
		Choose(0, 1, 1);
		LevelDetailUI.FinishCurrentLevel(2);
		Assert.Equal("LevelDetail", GameMainUI2.LevelName);
		Assert.Equal(13, (int)data.currentLevel);
	}

	[Fact]
	public void BossMilestonesFollowTheRegionsListAndOtherWinsGiveNoGems()
	{
		// Region 1 has five saved boss wins and region 13 has 299.
		Save(d => { d.plCountItem["Level1"][3] = 5; d.plCountItem["Level13"][3] = 299; });
		Choose(3, 1, -1);
		GameMainUI2 hud = Battle();
		// The sixth win is no milestone, so the bonus panel stays hidden and no gems are added.
		Win(20);
		Assert.Equal("6", hud.winCountLabel.text);
		Assert.False(hud.winBossBonusPanel.activeSelf);
		Assert.Equal(0, (int)PlayerData.instance.gems);

		Choose(3, 13, -1);
		hud = Battle();
		// Region 13's battle shows the third bonus marker, and its 300th win grants 3000 gems.
		Assert.True(hud.showBonus[2].activeSelf);
		Win(20);
		Assert.Equal("300", hud.winCountLabel.text);
		Assert.Equal("x 3000", Label(hud.winBossBonusPanel, "No"));
		Assert.Equal(3000, (int)PlayerData.instance.gems);

		// Region 15's win grants 5 gems, and its continue button carries the "next2" sprite.
		Choose(3, 15, -1);
		hud = Battle();
		Win(20);
		Assert.Equal("x 5", Label(hud.winBossBonusPanel, "No"));
		Assert.Equal("next2", hud.winBossPanel.transform.Find("Parent/ContinueButton/Background").GetComponent<UISprite>().spriteName);
	}

	[Fact]
	public void EarlyCallsPayNoBonusOnHard()
	{
		// Mode 1 is story hard; two early calls pay nothing, and the notification stays empty.
		Choose(1, 1, 2);
		Battle();
		Host.Frame();
		for(int wave = 1; wave <= 2; wave++)
		{
			GameObject button = SpawnManager.instance.AllSpawnButton[0];
			Press(button, "Button");
			Press(button, "Button");
			Assert.Equal(wave, SpawnManager.GetCurrentWaveID());
		}
		Assert.Equal(300, ResourceManager.GetMoney());
		Assert.Equal("", NGUINotify.instance.labels[0].text);
	}

	[Fact]
	public void SpeedIsRefusedWhilePausedAndPauseAfterTheEnd()
	{
		GameMainUI2 hud = Battle("Level5_1");
		// While paused the speed button does nothing, and a second press of the pause button
		// leaves the menu open.
		Press(hud, "PauseButton");
		Click(hud.speedBt);
		Assert.Equal(0f, Time.timeScale);
		Press(hud, "PauseButton");
		Assert.True(hud.pauseMenu.activeSelf);
		Press(hud.pauseMenu, "Parent/ResumeButton");
		Assert.Equal(1f, Time.timeScale);

		// Once the battle is won the pause button is ignored: no menu opens and time keeps
		// running.
		Win(20);
		Press(hud, "PauseButton");
		Assert.False(hud.pauseMenu.activeSelf);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void LosingALaterLevelOffersTheShopAndEarlyLevelsMakeNoOffers()
	{
		// With currentLevel 3 but in Level1_1, neither the start gift nor the recover offer opens,
		// so losing all lives ends the game at once. The fail panel's shop button shows and leads
		// to the Shop scene.
		Save(d => d.currentLevel = 3);
		GameMainUI2 hud = Battle();
		hud.ShowExtraWin(0);
		Assert.False(hud.startGiftWin.activeSelf);
		GameControl.instance.OnDeductLife(20);
		Assert.False(hud.recoverWin.activeSelf);
		Assert.Equal(_GameState.Ended, GameControl.gameState);
		Host.Run(2.1f);
		Assert.True(hud.failPanel.transform.Find("Parent/ShopButton").gameObject.activeSelf);
		Host.Run(1f);
		Press(hud.failPanel, "Parent/ShopButton");
		Host.Run(1f);
		Assert.Equal("Shop", Application.loadedLevelName);
	}

	[Fact]
	public void TheWinPanelCountsTheCreepsKilledTheHeroesLostAndTheCreepsThatGotThrough()
	{
		// Hero 0 is selected so a hero is on the field, and one tower is taken from the pool at
		// the platform and set up with InitTower instead of being built through the ring.
		Save(d => d.selectedHero = 0);
		GameMainUI2 hud = Battle();
		UnitTower tower = ObjectPoolManager.Spawn(Example.BattleTower.gameObject, Example.BattlePlatform.transform.position, Quaternion.identity).GetComponent<UnitTower>();
		tower.InitTower(0, true);
		SpawnManager.Spawn();
		SpawnManager.Spawn();
		// After 0.2 seconds the hero is killed with 10000 damage, which the win panel counts as
		// one hero lost.
		Host.Run(0.2f);
		((UnitHero)GameObject.FindObjectOfType(typeof(UnitHero))).ApplyDamage(10000);
		Host.Run(26f);
		Assert.True(hud.winPanel.activeSelf);
		// Two spawn calls bring five creeps, and each creep not killed got through: with 2 lives
		// lost the panel reads 3 killed, 1 hero lost and 2 escaped.
		int escaped = 20 - GameControl.GetPlayerLife();
		Assert.InRange(escaped, 1, 4);
		Assert.Equal((5 - escaped).ToString(), hud.killLabel.text);
		Assert.Equal("1", hud.dieLabel.text);
		Assert.Equal(escaped.ToString(), hud.escapeLabel.text);
	}
}
