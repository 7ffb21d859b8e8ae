/*
 * Runs the title, world map and region screens against a saved progress and a local gem-code
 * server. Each MenuTests instance points GAME_PERSISTENT_PATH at a fresh temp folder and
 * Example.ServerRoot at its own GemCodeServer. It also resets the static flags the screens share,
 * since these would carry over from the previous test. Dispose puts the folder, server root,
 * device id and map version back. Progress writes a made-up save through the title, and the screen
 * helpers load a scene and run it before a test presses buttons by name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

// A gem-code service on a free local port, as the game's server answers: a code it was given is
// "done|gems" once and "checked" after; any other code is "null"; it has no other page. A set reply
// answers every request instead (an empty one with status 500), as the shop tests use it. It keeps
// the keys posted.
sealed class GemCodeServer : IDisposable
{
	/// <summary>
	/// Serves only the root prefix bound in the constructor, on the port chosen there.
	/// </summary>
	readonly HttpListener listener = new HttpListener();
	/// <summary>
	/// Codes already redeemed; HashSet.Add returns false for a repeat, which turns the second
	/// answer into "checked".
	/// </summary>
	readonly HashSet<string> used = new HashSet<string>();
	/// <summary>
	/// Gems for each code the server knows; a test adds an entry to make a code valid.
	/// </summary>
	public readonly Dictionary<string, int> codes = new Dictionary<string, int>();
	/// <summary>
	/// Every key posted to /gemcode.php, in order and whatever the answer, so a test can count the
	/// requests the screen really made.
	/// </summary>
	public readonly List<string> keys = new List<string>();
	public readonly string root;
	/// <summary>
	/// When set, this answers every request whatever its path or key; null falls back to the code
	/// rules.
	/// </summary>
	public string reply;

	public GemCodeServer()
	{
		// Binding port 0 lets the system pick a free port; the probe is stopped again so
		// HttpListener can take that port.
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		root = "http://127.0.0.1:" + port + "/";
		listener.Prefixes.Add(root);
		listener.Start();
		// A background thread does not keep the test process alive.
		new Thread(Serve) { IsBackground = true }.Start();
	}

	void Serve()
	{
		while(true)
		{
			HttpListenerContext context;
			try
			{
				// GetContext blocks until a request comes; once Dispose closes the listener, it
				// throws HttpListenerException and the loop ends.
				context = listener.GetContext();
			}
			catch(HttpListenerException)
			{
				return;
			}
			// The request body is read as a form; a body without a key field gives a null key.
			string key = System.Web.HttpUtility.ParseQueryString(new StreamReader(context.Request.InputStream).ReadToEnd())["key"];
			bool gemCode = context.Request.Url.AbsolutePath == "/gemcode.php";
			if(gemCode)
				keys.Add(key);
			// Example with reply null and codes[key] 30: the first post gives done|30 and the next
			// gives checked; an unknown key gives the text null, and any other path gives a null
			// reply.
			string text = reply ?? (!gemCode ? null : !codes.ContainsKey(key) ? "null" : used.Add(key) ? "done|" + codes[key] : "checked");
			// A null reply becomes status 404 with an empty body, and an empty reply becomes
			// status 500; any other text goes out with the default status.
			if(text == "" || text == null)
				context.Response.StatusCode = text == null ? 404 : 500;
			byte[] body = Encoding.UTF8.GetBytes(text ?? "");
			context.Response.OutputStream.Write(body, 0, body.Length);
			context.Response.Close();
		}
	}

	public void Dispose()
	{
		// Closing the listener also ends the serving thread through the exception caught in Serve.
		listener.Close();
	}
}

// The title, the world map and the region screen as the start builds them, each test with a save
// folder of its own.
public class MenuTests : IDisposable
{
	/// <summary>
	/// An 18-letter code; a lower-case submit of it is expected to reach the server as exactly this
	/// text.
	/// </summary>
	const string Code = "ABCDEFGHIJKLMNOPQR";
	/// <summary>
	/// Messages of the gem-code screens, compared by index in CheckGemCode.
	/// </summary>
	static readonly string[] Msg = Example.GemCodeMessages;
	readonly string folder = Path.Combine(Path.GetTempPath(), "menu-tests-" + Guid.NewGuid().ToString("N"));
	readonly string oldFolder = Environment.GetEnvironmentVariable("GAME_PERSISTENT_PATH");
	/// <summary>
	/// Captured so Dispose can restore it after a test fakes another device.
	/// </summary>
	readonly string device = SystemInfo.deviceUniqueIdentifier;
	readonly string oldServerRoot = Example.ServerRoot;
	readonly GemCodeServer server = new GemCodeServer();

	public MenuTests()
	{
		Environment.SetEnvironmentVariable("GAME_PERSISTENT_PATH", folder);
		Host.Reset();
		// Every request the screens make in this test goes to this test's own server.
		Example.ServerRoot = server.root;
		SoundManager.played.Clear();
		// These statics live outside any scene, so each test sets them back to their starting
		// values here.
		SoundManager.sfxMuted = SoundManager.musicMuted = false;
		GameMainUI2.SFX_LOCK = GameMainUI2.BGM_LOCK = false;
		BigMapUI.PressLevelId = -1;
		LevelDetailUI.currentIndex = LevelDetailUI.currentLevel = -1;
		LevelDetailUI.selectMode = 0;
		TitleUI.IsPaid = false;
		DA_AdMob.waitForAd = true;
		FadeAnim.isFading = false;
		Application.quit = false;
		Example.AddScenes();
	}

	public void Dispose()
	{
		// The server is stopped first; then the statics this class changed are put back, and the
		// temp save folder is removed with its contents.
		server.Dispose();
		Example.ServerRoot = oldServerRoot;
		BigMapUI.version = 0;
		SystemInfo.deviceUniqueIdentifier = device;
		Environment.SetEnvironmentVariable("GAME_PERSISTENT_PATH", oldFolder);
		Host.Reset();
		Directory.Delete(folder, true);
	}

	// The title after its opening fade, once "CheckFire" has shown itself.
	static TitleUI Title()
	{
		Application.LoadLevel("MainTitle");
		Host.Run(1.2f);
		return GameObject.Find("TitleUI").GetComponent<TitleUI>();
	}

	// Saves a progress made on the title's save, as a player who got that far.
	static void Progress(int level, Action<PlayerData> change)
	{
		// The title loads the save into PlayerData.instance, so the change is made on that loaded
		// data and written back for the next scene to read.
		Title();
		PlayerData.instance.currentLevel = level;
		change(PlayerData.instance);
		PlayerData.instance.SavePlayerData();
	}

	static void Stars(string region, params int[] stars)
	{
		// Entries are stored as ObscuredInt, so the plain ints are converted one by one.
		PlayerData.instance.plLevelItem[region] = Array.ConvertAll(stars, s => (ObscuredInt)s);
	}

	static BigMapUI WorldMap()
	{
		Application.LoadLevel("WorldMap");
		Host.Frame();
		Host.Frame();
		return GameObject.Find("WorldMapUI").GetComponent<BigMapUI>();
	}

	// The world map, then the region pressed there.
	static LevelDetailUI Region(int region)
	{
		WorldMap();
		// Example.Press clicks the object found by this name; Level1, Level2 and so on are the
		// map's region buttons.
		Example.Press("Level" + region);
		Host.Run(1f);
		// A locked region leaves the world map loaded, so this assertion fails for it.
		Assert.Equal("LevelDetail", Application.loadedLevelName);
		return GameObject.Find("LevelDetailUI").GetComponent<LevelDetailUI>();
	}

	static Transform Map(LevelDetailUI detail, int map)
	{
		return detail.subMapPanel.Find("Grid/Map" + map);
	}

	static string Label(GameObject parent, string path)
	{
		return parent.transform.Find(path).GetComponent<UILabel>().text;
	}

	[Fact]
	public void TitleSoundSwitchesComeBackFromThePrefsAndToggle()
	{
		// A 1 under _DA_SFX_ is read by the title as muted effects; the music key is unset and so
		// stays unmuted.
		PlayerPrefs.SetInt("_DA_SFX_", 1);
		TitleUI title = Title();
		Assert.True(GameMainUI2.SFX_LOCK && SoundManager.sfxMuted && title.crossSFX.activeSelf);
		Assert.False(GameMainUI2.BGM_LOCK || SoundManager.musicMuted || title.crossBGM.activeSelf);

		// Each press flips the lock, the SoundManager flag and the cross, and writes 1 or 0 to the
		// matching prefs key.
		Example.Press("MusicButton");
		Assert.True(GameMainUI2.BGM_LOCK && SoundManager.musicMuted && title.crossBGM.activeSelf);
		Assert.Equal(1, PlayerPrefs.GetInt("_DA_BGM_"));
		Example.Press("SFXButton");
		Assert.False(GameMainUI2.SFX_LOCK || SoundManager.sfxMuted || title.crossSFX.activeSelf);
		Assert.Equal(0, PlayerPrefs.GetInt("_DA_SFX_"));
	}

	[Fact]
	public void TitleButtonsShowInfoQuitAndFadeToTheWorldMap()
	{
		TitleUI title = Title();
		// With the network reachable and the save from this device, neither warning shows and no
		// ad wait is set.
		Assert.False(title.jbLabel.activeSelf || title.initLabel.activeSelf || DA_AdMob.waitForAd);
		Example.Press("InfoButton");
		Assert.True(title.infoPanel.activeSelf);
		Assert.Equal("clickItem", SoundManager.played[0].Key.name);
		Example.Press("InfoButton");
		Assert.False(title.infoPanel.activeSelf);

		// QuitGame only sets the host's Application.quit flag, so the test can go on and press
		// NewGame.
		Example.Press("QuitGame");
		Assert.True(Application.quit);
		Example.Press("NewGame");
		Host.Run(1f);
		Assert.Equal("WorldMap", Application.loadedLevelName);
		// Title reloads MainTitle, so BeginButton is tried from a fresh title.
		Title();
		Example.Press("BeginButton");
		Host.Run(1f);
		Assert.Equal("WorldMap", Application.loadedLevelName);
	}

	[Fact]
	public void TitleWarnsOfASaveFromAnotherDeviceAndOfNoNetwork()
	{
		Progress(1, data => data.gems = 40);
		// The id changes after the save, so the save carries the first device's id and the title
		// sees a mismatch.
		SystemInfo.deviceUniqueIdentifier = "another-phone";
		Host.internetReachability = NetworkReachability.NotReachable;
		DA_AdMob.waitForAd = true;
		Application.LoadLevel("MainTitle");
		Host.Frame();
		TitleUI title = GameObject.Find("TitleUI").GetComponent<TitleUI>();
		// At the first frame the no-network label is up and the 40 gems are still there.
		Assert.True(title.initLabel.activeSelf && DA_AdMob.noInternet);
		Assert.NotEmpty(title.initLabel.GetComponent<UILabel>().text);
		Assert.False(title.jbLabel.activeSelf);
		Assert.Equal(40, (int)PlayerData.instance.gems);

		// After 1.2 s the other-device warning shows and the gems are set to 0.
		Host.Run(1.2f);
		Assert.True(title.jbLabel.activeSelf);
		Assert.NotEmpty(title.jbLabel.GetComponent<UILabel>().text);
		Assert.Equal(0, (int)PlayerData.instance.gems);
		Assert.True(DA_AdMob.waitForAd);
		// Reloading the title keeps the 0, so the cleared gems were saved.
		Application.LoadLevel("MainTitle");
		Host.Frame();
		Assert.Equal(0, (int)PlayerData.instance.gems);
	}

	// The gift-code cases of one screen: the early answers make no request, the server's replies
	// give their messages, N gems come with "done|N", and more than five failures lock for 30 s.
	void CheckGemCode(UIInput input, UILabel info)
	{
		Action<string, string> submit = (code, message) =>
		{
			input.text = code;
			Example.Press("SubmitCode");
			Host.Frame();
			Assert.Equal(message, info.text);
		};
		// The first four cases make no request: Msg[0] itself as the code, an empty code, a
		// three-letter code, and a valid code with no network.
		submit(Msg[0], Msg[1]);
		submit("", Msg[1]);
		submit("ABC", Msg[2]);
		Host.internetReachability = NetworkReachability.NotReachable;
		submit(Code, Msg[4]);
		Host.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		Assert.Empty(server.keys);

		// Keys traced: lower case answered null (1), busy (2), empty reply as 500 (3), done|30
		// (4), checked (5), four unknown codes (9). The next submit gets Msg[5] without a request,
		// so the count stays 9.
		submit(Code.ToLower(), Msg[6]);
		Assert.Equal(new[] { Code }, server.keys);
		server.reply = "busy";
		submit(Code, Msg[10]);
		server.reply = "";
		submit(Code, Msg[11]);
		server.reply = null;
		server.codes[Code] = 30;
		submit(Code, Msg[8] + 30 + Msg[9]);
		Assert.Equal(30, (int)PlayerData.instance.gems);
		submit(Code, Msg[7]);
		for(int i = 0; i < 4; i++)
			submit("NOSUCHCODE00000000", Msg[6]);
		submit(Code, Msg[5]);
		Assert.Equal(9, server.keys.Count);
		// After 30 s the lock has passed, and the code goes out again as the tenth key, answered
		// checked.
		Host.Run(30f);
		submit(Code, Msg[7]);
		Assert.Equal(10, server.keys.Count);
	}

	[Fact]
	public void TitleGemCodeGivesGemsAndThePaidFlagOnlyForACodeTheServerKnows()
	{
		TitleUI title = Title();
		CheckGemCode(title.input, title.wwwInfo);
		// Redeeming a code the server knows also sets IsPaid and stores 1 under Paid.
		Assert.True(TitleUI.IsPaid);
		Assert.Equal(1, PlayerPrefs.GetInt("Paid"));

		// With the flags reset, loading the title again brings IsPaid back from the prefs and
		// leaves waitForAd true, while the 30 gems come from the save.
		TitleUI.IsPaid = false;
		DA_AdMob.waitForAd = true;
		Title();
		Assert.True(TitleUI.IsPaid);
		Assert.True(DA_AdMob.waitForAd);
		Assert.Equal(30, (int)PlayerData.instance.gems);
	}

	[Fact]
	public void WorldMapGemCodeGivesGemsForACodeTheServerKnows()
	{
		Title();
		BigMapUI map = WorldMap();
		// The redeem dialog stays hidden until RedeemButton opens it.
		Assert.False(map.redeemDialog.activeSelf);
		Example.Press("RedeemButton");
		CheckGemCode(map.input, map.wwwInfo);
		// Loading the map again shows that the 30 gems were kept.
		WorldMap();
		Assert.Equal(30, (int)PlayerData.instance.gems);
	}

	[Fact]
	public void WorldMapShowsFlagsStarsArrowBadgeAndView()
	{
		Progress(4, data =>
		{
			// The non-negative entries sum to 16 + 12 + 1 + 0 = 29 stars.
			Stars("Level1", 1, 3, 3, 3, 3, 3);
			Stars("Level2", 2, 2, 2, 2, 2, 2);
			Stars("Level3", 1, 0, -1, -1, -1, -1);
			Stars("Level4", 0, -1, -1, -1, -1, -1);
			data.plTechnic["jianta"].m_index = 2;
			data.BoughtHeroNew = 1;
		});
		BigMapUI map = WorldMap();
		Transform panel = map.transform.Find("MainPanel");
		string[] flags = { "flag2", "flag", "flag0" };
		// Region i is expected to use the sprite flags[i - 1] and to show its flag(4 - i) child,
		// so region 1 has flag2 and flag3, and region 3 has flag0 and flag1; only region 1 shows
		// flag3.
		for(int i = 1; i <= 3; i++)
		{
			Transform stars = panel.Find("Level" + i + "/Stars");
			Assert.Equal(flags[i - 1], stars.Find("flag").GetComponent<UISprite>().spriteName);
			Assert.True(stars.Find("flag" + (4 - i)).gameObject.activeSelf);
			Assert.Equal(i == 1, stars.Find("flag3").gameObject.activeSelf);
			Assert.False(panel.Find("Level" + i + "/Points/arrow").gameObject.activeSelf);
		}
		// Region 4, the current level, is uncovered and marked by the arrow but shows no stars;
		// region 5 stays under its cloud.
		Assert.False(panel.Find("Level4/Cloud").gameObject.activeSelf);
		Assert.False(panel.Find("Level4/Stars").gameObject.activeSelf);
		Assert.True(panel.Find("Level4/Points/arrow").gameObject.activeSelf);
		Assert.True(panel.Find("Level5/Cloud").gameObject.activeSelf);
		Assert.False(panel.Find("Level5/Points").gameObject.activeSelf);
		// The panel is placed for this progress; a fresh save puts it at (155, -40, 1000).
		Assert.Equal(new Vector3(-22, 161, 1000), panel.localPosition);

		// 29 stars, less the intro's, less 3 + 12 spent on the arrow tower's two technics.
		Assert.Equal(13, (int)PlayerData.instance.remainStar);
		Assert.True(map.techHint.activeSelf);
		Assert.Equal("13", Label(map.techHint, "BKNo"));
		// BoughtHeroNew set to 1 shows as ! on the hero hint.
		Assert.Equal("!", Label(map.heroHint, "BKNo"));
		Assert.Equal("1", Label(map.shopHint, "BKNo"));
		Assert.False(map.guideParent.activeSelf);
	}

	[Fact]
	public void WorldMapLocksMenusEarlyAndShowsTheirGuides()
	{
		Title();
		BigMapUI map = WorldMap();
		// On a fresh save the three menu buttons use their W sprites, and the tech button has no
		// GoToScene, so it leads nowhere.
		Assert.Equal(new[] { "ShopBtW", "TechnicBtW", "HerobTW" }, new[] { map.shopBt.spriteName, map.techBt.spriteName, map.heroBt.spriteName });
		Assert.Null(GameObject.Find("TechButton").GetComponent<GoToScene>());
		Assert.False(map.guideParent.activeSelf);
		Assert.Equal(new Vector3(155, -40, 1000), map.transform.Find("MainPanel").localPosition);
		// Pressing the locked shop starts no fade.
		Example.Press("ShopButton");
		Host.Frame();
		Assert.False(FadeAnim.isFading);

		// At progress 2 the tech button opens and its guide shows, while the hero button stays
		// closed.
		Progress(2, data => Stars("Level1", 1, 3, 0, -1, -1, -1));
		map = WorldMap();
		Assert.Equal("ShopBtW", map.shopBt.spriteName);
		Assert.Null(GameObject.Find("HeroButton").GetComponent<GoToScene>());
		Assert.NotNull(GameObject.Find("TechButton").GetComponent<GoToScene>());
		Assert.NotEqual("TechnicBtW", map.techBt.spriteName);
		Assert.True(map.bigGuide.activeSelf);
		Example.Press("BigGuide");
		Assert.False(map.bigGuide.activeSelf);
		Assert.True(map.techGuide.transform.Find("TechBt/Hint").gameObject.activeInHierarchy);
		// Level1 entries 1, 3, 0 give 4 stars, less the intro's 1, so the tech guide's hint shows
		// 3.
		Assert.Equal("3", Label(map.techGuide, "TechBt/Hint/BKNo"));

		// Guide[1] set opens the shop and its guide and hides the hero guide and both hints;
		// Guide[3] set then hides the shop guide and brings up the hero guide's NewHero mark.
		Progress(3, data => data.Guide[1] = 1);
		map = WorldMap();
		Assert.NotNull(GameObject.Find("ShopButton").GetComponent<GoToScene>());
		Assert.True(map.shopGuide.activeSelf);
		Assert.False(map.heroGuide.activeSelf || map.shopHint.activeSelf || map.techHint.activeSelf);

		Progress(3, data => data.Guide[3] = 1);
		map = WorldMap();
		Assert.False(map.shopGuide.activeSelf);
		Assert.True(map.heroGuide.transform.Find("HeroBt/NewHero").gameObject.activeInHierarchy);
	}

	[Fact]
	public void WorldMapOpensAnUnlockedRegionOnlyWhoseBackButtonLeadsBack()
	{
		Title();
		WorldMap();
		// Region 2 is locked on a fresh save: pressing it loads nothing and plays no sound.
		Example.Press("Level2");
		Host.Run(1f);
		Assert.Equal("WorldMap", Application.loadedLevelName);
		Assert.Empty(SoundManager.played);

		Example.Press("Level1");
		Host.Run(1f);
		Assert.Equal("LevelDetail", Application.loadedLevelName);
		// The pressed region's id is kept in BigMapUI.PressLevelId for the region screen.
		Assert.Equal(1, BigMapUI.PressLevelId);
		Assert.Equal("clickMove", SoundManager.played[0].Value);
		Example.Press("BackButton");
		Host.Run(1f);
		Assert.Equal("WorldMap", Application.loadedLevelName);
	}

	[Fact]
	public void WorldMapSoundSwitchesFollowTheTitlesAndToggle()
	{
		// The world map reads the same prefs keys as the title.
		PlayerPrefs.SetInt("_DA_BGM_", 1);
		Title();
		BigMapUI map = WorldMap();
		Assert.True(map.crossBGM.activeSelf && SoundManager.musicMuted);
		Assert.False(map.crossSFX.activeSelf || SoundManager.sfxMuted);

		// Music was muted by the prefs, so this press unmutes it and writes 0.
		Example.Press("MusicButton");
		Assert.False(GameMainUI2.BGM_LOCK || map.crossBGM.activeSelf || SoundManager.musicMuted);
		Assert.Equal(0, PlayerPrefs.GetInt("_DA_BGM_"));
		Example.Press("SFXButton");
		Assert.True(GameMainUI2.SFX_LOCK && map.crossSFX.activeSelf && SoundManager.sfxMuted);
		Assert.Equal(1, PlayerPrefs.GetInt("_DA_SFX_"));
	}

	[Fact]
	public void RegionScreenShowsStarsLocksAndBonusesFromTheSave()
	{
		// With entries 3, 1, 0 for region 2, the test expects Map1 with three stars and Map2 with
		// one; Map3, the 0 entry, is framed and becomes currentIndex 3, and Map4 and Map5 stay
		// locked.
		Progress(2, data => Stars("Level2", 3, 1, 0, -1, -1, -1));
		LevelDetailUI detail = Region(2);
		Assert.Equal("2", detail.icon.spriteName);
		Assert.Same(detail.world, detail.icon.atlas);
		Assert.False(Map(detail, 1).Find("Lock").gameObject.activeSelf);
		Assert.True(Map(detail, 1).Find("Stars/Star3").GetComponent<UISprite>().enabled);
		Assert.True(Map(detail, 2).Find("Stars/Star1").GetComponent<UISprite>().enabled);
		Assert.False(Map(detail, 2).Find("Stars/Star2").GetComponent<UISprite>().enabled);
		Assert.Equal("atk2", Map(detail, 3).Find("Lock").GetComponent<UISprite>().spriteName);
		Assert.True(Map(detail, 3).Find("frame").gameObject.activeSelf);
		Assert.Equal("lock", Map(detail, 4).Find("Lock").GetComponent<UISprite>().spriteName);
		Assert.True(Map(detail, 4).Find("Bonus").GetComponent<UISprite>().enabled);
		Assert.Equal("IconskillB", Map(detail, 5).Find("Bonus").GetComponent<UISprite>().spriteName);
		Assert.False(Map(detail, 3).Find("Bonus").GetComponent<UISprite>().enabled);
		Assert.Equal(3, LevelDetailUI.currentIndex);
		// Opening the region stores it as lastLv in the save.
		Assert.Equal(2, (int)PlayerData.instance.lastLv);

		// The newest sub-level's first-play bonus: no gems on the third, the replay skill points, its unlock.
		Assert.True(detail.bonusInfo.activeSelf);
		Assert.Equal("Random gems", Label(detail.bonusInfo, "Gem/label"));
		Assert.Equal("x 2", Label(detail.bonusInfo, "Skill/label"));
		Assert.Equal("Hard mode", detail.unLocklabel.text);
		Assert.True(detail.modeLabels[1].gameObject.activeSelf);
	}

	[Fact]
	public void PickingASubLevelShowsItsBonusAndOpensFightOnlyWhenOpen()
	{
		Progress(2, data =>
		{
			Stars("Level2", 3, 1, 0, -1, -1, -1);
			data.plCountItem["Level2"][0] = 1;
		});
		LevelDetailUI detail = Region(2);
		Example.Press("Map2");
		Assert.True(detail.fightBt.activeSelf);
		Assert.True(Map(detail, 2).Find("frame").gameObject.activeSelf);
		Assert.False(Map(detail, 3).Find("frame").gameObject.activeSelf);
		Assert.Equal("+ 5", Label(detail.bonusInfo, "Gem/label"));
		Assert.Equal("x 2", Label(detail.bonusInfo, "Skill/label"));

		// Map5 is locked, so picking it shows its bonus (x 4) but hides the fight button.
		Example.Press("Map5");
		Assert.False(detail.fightBt.activeSelf);
		Assert.Equal("x 4", Label(detail.bonusInfo, "Skill/label"));

		// Map1, already starred, shows the normal bonus panel instead of the first-play one.
		Example.Press("Map1");
		Assert.True(detail.fightBt.activeSelf);
		Assert.True(detail.bonusNormalInfo.activeSelf && !detail.bonusInfo.activeSelf);
		Assert.Equal("A new tower", Label(detail.bonusNormalInfo, "uLabel"));
		Assert.Equal("Random gems", Label(detail.bonusNormalInfo, "Gem/label"));
		Assert.Equal("x 2", Label(detail.bonusNormalInfo, "Skill/label"));
	}

	[Fact]
	public void StoryOrHardModeIsChosenForTheFight()
	{
		Progress(2, data => Stars("Level2", 0, -1, -1, -1, -1, -1));
		LevelDetailUI detail = Region(2);
		// StoryBt2 picks mode 1 with a 1.25 gem multiplier and puts a tween on the fight button;
		// StoryBt goes back to mode 0 and a multiplier of 1.
		Example.Press("StoryBt2");
		Assert.Equal(1, LevelDetailUI.selectMode);
		Assert.Equal(1.25f, LevelDetailUI.hardModeGemMult);
		Assert.NotNull(detail.fightBt.transform.Find("Background").GetComponent<iTween>());
		Assert.Equal("item", SoundManager.played[SoundManager.played.Count - 1].Value);
		Example.Press("StoryBt");
		Assert.Equal(0, LevelDetailUI.selectMode);
		Assert.Equal(1f, LevelDetailUI.hardModeGemMult);
	}

	[Fact]
	public void FightLoadsTheSubLevelsBattle()
	{
		Progress(1, data => Stars("Level1", 1, 0, -1, -1, -1, -1));
		LevelDetailUI detail = Region(1);
		Assert.True(detail.fightBt.activeSelf);
		// Map1 is inactive here while the fight button is shown.
		Assert.False(Map(detail, 1).gameObject.activeSelf);
		// The click sound plays at once; the battle scene loads only after the fade.
		Example.Press("FightButton");
		Assert.Equal("click", SoundManager.played[SoundManager.played.Count - 1].Value);
		Host.Run(1f);
		Assert.Equal("Level1_1", Application.loadedLevelName);
		Assert.NotNull(GameMainUI2.Instance);
	}

	[Fact]
	public void FirstRegionsIntroIsMarkedAndPlayed()
	{
		Title();
		LevelDetailUI detail = Region(1);
		GameObject intro = Map(detail, 0).gameObject;
		Assert.False(detail.fightBt.activeSelf || detail.bonusInfo.activeSelf || detail.bonusNormalInfo.activeSelf);
		Assert.True(intro.activeSelf && intro.transform.Find("frame").gameObject.activeSelf);
		Assert.NotNull(intro.GetComponent<iTween>());

		// Pressing the intro saves its entry as 1 and opens the next sub-level with 0 before the
		// Intro scene loads; skipping the comic returns to the region with the fight button shown.
		Example.Press("Map0");
		Assert.Equal(new[] { 1, 0, -1 }, Array.ConvertAll(PlayerData.instance.plLevelItem["Level1"], v => (int)v)[0..3]);
		Host.Run(1f);
		Assert.Equal("Intro", Application.loadedLevelName);
		Example.Press("SkipComic");
		Host.Run(1f);
		Assert.True(GameObject.Find("LevelDetailUI").GetComponent<LevelDetailUI>().fightBt.activeSelf);
	}
}
