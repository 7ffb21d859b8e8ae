/*
 * Runs the title's online services end to end against a local game server. The static Root
 * initializer starts that server once on a free loopback port, and every test shares it. Each test
 * instance gets a fresh temporary persistent folder and a reset host, with Example aimed at the
 * server and its scenes registered; Dispose undoes all of it. The tests advance time with Host.Run
 * and Host.Frame and collect results through event handlers that write into one local string.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

// The online services of the title against the game-server stand-in, started here once (remote
// version 2, one gem code, a broadcast and the banner's address), each test with a persistent folder
// of its own.
public class OnlineTests : IDisposable
{
	static readonly string Root = StartServer();
	readonly string oldFolder = Environment.GetEnvironmentVariable("GAME_PERSISTENT_PATH");
	readonly string oldServerRoot = Example.ServerRoot;
	readonly string folder = Path.Combine(Path.GetTempPath(), "online-" + Guid.NewGuid().ToString("N"));

	static string StartServer()
	{
		// Binding to port 0 makes the system pick a free loopback port; the probe is stopped at
		// once so the game server can take that port.
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		string root = "http://127.0.0.1:" + port + "/";
		// The arguments set the version the server reports ("2"), a gem code, the broadcast text
		// and a server-info string whose last field is the banner address under Root, which the
		// banner test compares against.
		GameServer.Start(new[] { port.ToString(), "--version", "2", "--code", "GIFT2026=50", "--broadcast", "Welcome!", "--serverinfo", "info|0#0#0#1#25#" + root + "banner.png" });
		return root;
	}

	public OnlineTests()
	{
		// xUnit builds a new instance per test, so each test gets its own folder; the variable is
		// set before Host.Reset so the reset host reads from that folder.
		Environment.SetEnvironmentVariable("GAME_PERSISTENT_PATH", folder);
		Host.Reset();
		Example.ServerRoot = Root;
		Example.AddScenes();
	}

	public void Dispose()
	{
		Environment.SetEnvironmentVariable("GAME_PERSISTENT_PATH", oldFolder);
		Example.ServerRoot = oldServerRoot;
		// Runs after the saved variable and server root are restored, removing everything the test
		// wrote.
		Directory.Delete(folder, true);
	}

	[Fact]
	public void FirstStartCreatesTheAccountLaterStartsLogInAndANewerVersionQuits()
	{
		Application.LoadLevel("MainTitle");
		// After 2.2 s the first start has created the account (the "_DAU_Created_" pref is 1) and
		// logged in, and because the server's version 2 is newer the title shows the update
		// notice; 3.1 s later the application quits.
		Host.Run(2.2f);
		Assert.Equal(1, ObscuredPrefs.GetInt("_DAU_Created_"));
		Assert.True(CBManager.instance.isUserLoggedIn);
		Assert.Equal("A new version is out: please update.", UnityEngine.Object.FindObjectOfType(typeof(GUIText)) is GUIText t ? t.text : null);
		Host.Run(3.1f);
		Assert.True(Application.quit);

		// The quit flag is cleared by hand, and vstr is set to the server's 2 before any frame
		// runs, so on this second start the version check passes and the stored account logs in
		// without quitting.
		Application.quit = false;
		Application.LoadLevel("MainTitle");
		AutoRegUser reg = (AutoRegUser)UnityEngine.Object.FindObjectOfType(typeof(AutoRegUser));
		reg.vstr = 2;
		Host.Run(5.5f);
		Assert.True(CBManager.instance.isUserLoggedIn);
		Assert.False(Application.quit);
	}

	[Fact]
	public void ServiceCallsReachTheirHandlersWithTheParsedResultOrTheError()
	{
		Application.LoadLevel("MainTitle");
		CBManager cb = CBManager.instance;
		Host.Run(2.2f);
		Assert.True(cb.isUserLoggedIn);
		long me = cb.user.ID;
		string got = null;
		// Handlers are added and never removed, so later calls also fire earlier handlers of the
		// same event; each assertion reads what the last handler to run wrote.
		cb.OnLogin += (u, e) => got = "login " + (u != null ? u.ID.ToString() : e);
		cb.Login("nobody", "123");
		Host.Frame();
		Assert.Equal("login Invalid username or password", got);
		// A rejected login reports the server's error and leaves the logged-in user untouched.
		Assert.Equal(me, cb.user.ID);

		cb.user.CustomData["level"] = 3;
		cb.OnUpdateUser += (u, e) => got = "update " + u.CustomData["level"];
		cb.UpdateUser(cb.user);
		Host.Frame();
		Assert.Equal("update 3", got);

		CBLeaderboard board = null;
		cb.OnLeaderboardLoaded += (l, e) => board = l;
		cb.LoadLeaderboard(7);
		Host.Frame();
		// The score of 120 is posted first and a frame is run before today's page 1 is requested,
		// so the page holds one entry, the test's own user with 120.
		board.Score("120");
		cb.OnLeaderboardHighscore += (s, total, pages) => got = "scores " + total + " " + s[0].User.ID + " " + s[0].Score;
		Host.Frame();
		board.Highscore(CBLeaderboardInterval.Today, 1);
		Host.Frame();
		Assert.Equal("scores 1 " + me + " 120", got);

		cb.OnAchievementProgress += (ok, e) => got = "progress " + ok;
		// The achievement is built from JSON carrying only Id 4, so the list loaded next shows
		// progress 30 and an empty title after the last space.
		cb.AchievementProgress(new CBAchievement("{\"Id\":4}"), 30);
		Host.Frame();
		Assert.Equal("progress True", got);
		cb.OnAchievementsLoaded += (a, e) => got = "achievements " + a.Single().Id + " " + a.Single().CurrentProgress + " " + a.Single().Title;
		cb.LoadAchievements();
		Host.Frame();
		Assert.Equal("achievements 4 30 ", got);

		cb.OnInventoryLoaded += items => got = "inventory " + string.Join(",", items.Select(i => i.Name + ":" + i.CustomData.Count));
		// The logger entry is stored as an inventory item by Update, which is why the user's own
		// inventory later lists RCBLogger with one custom-data entry.
		cb.RCBLogger.CustomData["2026-12-18 10:00:00"] = "19";
		cb.RCBLogger.Update();
		Host.Frame();
		// A user 100 IDs away has no inventory and no files, so its loads come back empty.
		CBUser stranger = new CBUser("{\"Id\":" + (me + 100) + "}");
		cb.LoadInventory(stranger);
		Host.Frame();
		Assert.Equal("inventory ", got);
		CBInventory kept = null;
		// This second handler keeps the first item so it can be removed twice below.
		cb.OnInventoryLoaded += items => kept = items[0];
		cb.LoadInventory(cb.user);
		Host.Frame();
		Assert.Equal("inventory RCBLogger:1", got);
		cb.OnInventoryRemoved += (ok, e) => got = "removed " + ok + " " + e;
		kept.Remove();
		Host.Frame();
		Assert.Equal("removed True ", got);
		// Removing the same item again fails with the server's "Not found".
		kept.Remove();
		Host.Frame();
		Assert.Equal("removed False Not found", got);

		cb.OnUserFileUpdated += (ok, e) => got = "file " + ok;
		cb.UpdateUserFile(new CBUserFile(), new byte[] { 1, 2, 3 });
		Host.Frame();
		Assert.Equal("file True", got);
		cb.OnUserFilesLoaded += f => got = "files " + f.Length;
		cb.LoadUserFiles(cb.user);
		Host.Frame();
		Assert.Equal("files 1", got);
		cb.LoadUserFiles(stranger);
		Host.Frame();
		Assert.Equal("files 0", got);

		cb.OnFriendAdded += (ok, e) => got = "friend " + (ok ? "added" : e);
		cb.AddFriend("stranger");
		Host.Frame();
		Assert.Equal("friend User not found", got);

		// Nothing listens on loopback port 1, so the login fails at the connection; the check only
		// needs no user and a non-empty error.
		cb.urlRootProduction = "http://127.0.0.1:1/";
		cb.OnLogin += (u, e) => got = "down " + (u == null && !string.IsNullOrEmpty(e));
		cb.Login("nobody", "123");
		Host.Frame();
		Assert.Equal("down True", got);
	}

	[Fact]
	public void BroadcastAndBannerComeFromTheServerAndStayWhenItIsDown()
	{
		Application.LoadLevel("MainTitle");
		// 0.2 s is enough for both the broadcast and the banner requests to finish; the banner
		// texture is named after its address.
		Host.Run(0.2f);
		Assert.Equal("Welcome!", GameObject.Find("Broadcast").GetComponent<UILabel>().text);
		UITexture banner = GameObject.Find("Banner").GetComponent<UITexture>();
		Assert.Equal(Root + "banner.png", banner.mainTexture.name);

		Example.ServerRoot = "http://127.0.0.1:1/";
		Application.LoadLevel("MainTitle");
		// The label is set before the first frame, so with the server unreachable it keeps that
		// text and the banner never gets a texture.
		GameObject.Find("Broadcast").GetComponent<UILabel>().text = "old news";
		Host.Run(0.2f);
		Assert.Equal("old news", GameObject.Find("Broadcast").GetComponent<UILabel>().text);
		Assert.Null(GameObject.Find("Banner").GetComponent<UITexture>().mainTexture);
	}

	[Fact]
	public void AdsNoteWhetherTheNetworkIsThereAndThePurchaseSampleNeedsAnIPhone()
	{
		GameObject go = new GameObject("Ads");
		go.AddComponent<DA_AdMob>();
		// Reachability is read when the level-loaded message arrives, so it is set before each
		// SendMessage.
		Host.internetReachability = NetworkReachability.NotReachable;
		go.SendMessage("OnLevelWasLoaded");
		Assert.True(DA_AdMob.noInternet);
		// Showing and hiding an ad while offline must go through without throwing.
		DA_AdMob.ShowAdNow();
		DA_AdMob.HideAd(true);
		Host.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		go.SendMessage("OnLevelWasLoaded");
		Assert.False(DA_AdMob.noInternet);

		new GameObject("Store").AddComponent<PurchaseSample>();
		// Pressing Item1 in the purchase sample off an iPhone creates no iOSEasyPay object.
		Host.pressedButtons.Add("Item1");
		Host.Frame();
		Assert.Null(UnityEngine.Object.FindObjectOfType(typeof(iOSEasyPay)));
	}
}
