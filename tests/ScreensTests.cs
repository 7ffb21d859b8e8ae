/*
 * Drives the hero, technic and shop scenes and their guides through the Host simulation. Each test
 * writes a starting save with Saved and opens a scene with Open. It then presses UI objects found
 * by path and reads their labels, sprites and button states. Finally it reads the save back with
 * Reloaded to check what was stored. The constructor points GAME_PERSISTENT_PATH at a fresh temp
 * folder, and Dispose stops any shop server, restores the variable and ServerRoot, resets Host and
 * deletes the folder. The internal helpers are reused by StoryTests through a static import.
 */
using System;
using System.IO;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

// The hero, technic and shop screens as the start builds them, and their guides, each test on a
// save of its own.
public class ScreensTests : IDisposable
{
	/// <summary>
	/// A new GUID in "N" form (32 hex digits, no hyphens) gives each test instance its own save
	/// folder, so one test's save never feeds another.
	/// </summary>
	readonly string folder = Path.Combine(Path.GetTempPath(), "screens-tests-" + Guid.NewGuid().ToString("N"));
	/// <summary>
	/// Captured before the constructor changes it so Dispose can put it back; if it was unset this
	/// is null, and setting null removes the variable again.
	/// </summary>
	readonly string oldFolder = Environment.GetEnvironmentVariable("GAME_PERSISTENT_PATH");
	readonly string oldServerRoot = Example.ServerRoot;
	/// <summary>
	/// Stays null unless ServeShop runs, which is why Dispose checks it before stopping the server.
	/// </summary>
	GemCodeServer shop;

	public ScreensTests()
	{
		// The save path is redirected before Host.Reset, so nothing in this test reads or writes
		// the real save location.
		Environment.SetEnvironmentVariable("GAME_PERSISTENT_PATH", folder);
		Host.Reset();
	}

	public void Dispose()
	{
		if(shop != null)
			shop.Dispose();
		// ServerRoot is restored here because ServeShop rewrites a static that outlives the test.
		Example.ServerRoot = oldServerRoot;
		Environment.SetEnvironmentVariable("GAME_PERSISTENT_PATH", oldFolder);
		Host.Reset();
		Directory.Delete(folder, true);
	}

	// The save as an earlier run left it: the default one with the given changes.
	internal static void Saved(Action<PlayerData> change)
	{
		PlayerData data = Reloaded();
		change(data);
		data.SavePlayerData();
	}

	// The save as the next run reads it.
	static PlayerData Reloaded()
	{
		// Resetting first drops the objects of any scene still loaded, so the data comes only from
		// what is on disk.
		Host.Reset();
		PlayerData data = Example.BuildPlayerData();
		Host.Frame();
		return data;
	}

	// The scene as a run reaches it (the fade kept from the title), after its opening fade (the
	// shop shown, its server read).
	static void Open(string scene, bool online = true)
	{
		Host.Reset();
		// Reachability is set before the scenes are built, so the shop starts offline and shows
		// its read failure, as the shop tab test checks.
		if(!online)
			Host.internetReachability = NetworkReachability.NotReachable;
		Example.AddScenes();
		Example.BuildFade();
		Application.LoadLevel(scene);
		// 0.6 s of simulated time covers the opening fade, so assertions see the scene after it.
		Host.Run(0.6f);
	}

	internal static GameObject Get(string path)
	{
		// Splitting into at most two parts gives the root object name and the child path below it:
		// "HeroUI/Camera/DragPanel/Heros/Item1" becomes "HeroUI" and
		// "Camera/DragPanel/Heros/Item1". A path with no '/' has no second part and throws.
		string[] parts = path.Split(new[] { '/' }, 2);
		return GameObject.Find(parts[0]).transform.Find(parts[1]).gameObject;
	}

	internal static void Click(string path)
	{
		// SendMessage calls OnClick on every component of the object, as a press would; the
		// following frame lets what the press starts take effect before the caller asserts.
		Get(path).SendMessage("OnClick");
		Host.Frame();
	}

	static string Text(string path)
	{
		return Get(path).GetComponent<UILabel>().text;
	}

	static UISprite Sprite(string path)
	{
		return Get(path).GetComponent<UISprite>();
	}

	static bool Live(string button)
	{
		// A button counts as live when its UIButtonMessage is enabled, since a disabled one sends
		// nothing when pressed.
		return Get(button).GetComponent<UIButtonMessage>().enabled;
	}

	// A shop server on this machine that answers every request with the reply.
	void ServeShop(string reply)
	{
		// The server is kept in the field so Dispose can stop it, and ServerRoot is pointed at it
		// so the scene's shop request reaches this reply.
		shop = new GemCodeServer { reply = reply };
		Example.ServerRoot = shop.root;
	}

	[Fact]
	public void HeroScreenShowsTheUnlockedHeroesAndTheirSkills()
	{
		// Heroes 0 and 2 are unlocked; Chenping's slot 0 at 2 lights grid cells 11 and 12 but not
		// 13 and 14, and slot 3 at 4 lights cell 44.
		Saved(d => { d.unlocked_heros[0] = 1; d.unlocked_heros[2] = 1; d.plHero["Chenping"][0] = 2; d.plHero["Chenping"][3] = 4; d.skillPoint = 20; });
		Open("Hero");
		Assert.Equal("Liubang", Text("HeroUI/Name"));
		Assert.Equal("20", Text("HeroUI/SkillPoint"));

		// Item1 is Liubang and Item2 is Chenping, so the second click switches every hero label
		// and sprite.
		Click("HeroUI/Camera/DragPanel/Heros/Item1");
		Assert.Equal("Liubang", Text("HeroUI/Name"));
		Click("HeroUI/Camera/DragPanel/Heros/Item2");
		Assert.Equal("Chenping", Text("HeroUI/Name"));
		Assert.Equal("400", Text("HeroUI/Blood"));
		Assert.Equal("30", Text("HeroUI/Attack"));
		Assert.Equal("hero2", Sprite("HeroUI/Hero").spriteName);
		Assert.Equal("skill24", Sprite("HeroUI/HeroSkill4/Background").spriteName);
		Assert.Equal(new[] { true, true, false, false }, new[] { "11", "12", "13", "14" }.Select(p => Sprite("HeroUI/SkillGrid/" + p).enabled));
		Assert.True(Sprite("HeroUI/SkillGrid/44").enabled);
		Assert.Equal("Chenping skill 1:", Text("HeroUI/SkillName"));
		Assert.Equal("Chenping skill 1 at level 3", Text("HeroUI/SkillDetail"));
		// A cost of 30 against 20 points keeps Study dead; the later cost of 0 makes it live.
		Assert.Equal("30", Text("HeroUI/SkillCost"));
		Assert.False(Live("HeroUI/Study"));

		Click("HeroUI/HeroSkill3");
		Assert.Equal("skill23", Sprite("HeroUI/SelectedSkill").spriteName);
		Assert.Equal("Chenping skill 4 at level 4", Text("HeroUI/SkillDetail"));
		Assert.Equal("55", Text("HeroUI/SkillCost"));
		Assert.False(Live("HeroUI/Study"));
		Click("HeroUI/HeroSkill1");
		Assert.Equal("0", Text("HeroUI/SkillCost"));
		Assert.True(Live("HeroUI/Study"));
	}

	[Fact]
	public void HeroSkillsRiseForPointsToLevelFourComeBackOnResetAndAreSavedOnLeaving()
	{
		Saved(d => { d.unlocked_heros[2] = 1; d.selectedHero = 2; d.skillPoint = 110; });
		Open("Hero");
		Assert.Equal("Chenping", Text("HeroUI/Name"));
		// Five studies spend 100 of the 110 points and take the first skill to level 4 (cell 14
		// lit), where Study goes dead.
		for(int i = 0; i < 5; i++)
			Click("HeroUI/Study");
		Assert.Equal("10", Text("HeroUI/SkillPoint"));
		Assert.True(Sprite("HeroUI/SkillGrid/14").enabled);
		Assert.False(Live("HeroUI/Study"));
		Click("HeroUI/HeroSkill1");
		// HeroSkill1 cannot rise here either, so the points stay at 10.
		Click("HeroUI/Study");
		Assert.Equal("10", Text("HeroUI/SkillPoint"));
		Assert.False(Live("HeroUI/Study"));

		// Reset refunds every point spent (back to 110). HeroSkill1 stays selected, so the two
		// studies after it raise slot 1 to 2 for 15 points, saved as 95 when leaving.
		Click("HeroUI/Reset");
		Assert.Equal("110", Text("HeroUI/SkillPoint"));
		Assert.False(Sprite("HeroUI/SkillGrid/11").enabled);
		Click("HeroUI/Study");
		Click("HeroUI/Study");
		Click("HeroUI/Back");
		Host.Run(0.5f);
		Assert.Equal("WorldMap", Application.loadedLevelName);

		PlayerData saved = Reloaded();
		Assert.Equal(95, (int)saved.skillPoint);
		Assert.Equal(new[] { 0, 2, 0, 0, 0 }, saved.plHero["Chenping"].Select(v => (int)v));
		Assert.All(saved.plHero["Liubang"], v => Assert.Equal(0, (int)v));
	}

	[Fact]
	public void HeroIsBoughtForGemsOrTheShopOpensAndTheActiveHeroTurnsOnAndOff()
	{
		Saved(d => d.gems = 68);
		// With 68 gems offline the button shows the buy sprite, and pressing it loads the shop
		// instead of buying; the gems stay at 68.
		Open("Hero", false);
		Assert.Equal("goumaitubiao", Sprite("HeroUI/Select/Background").spriteName);
		Click("HeroUI/Select");
		Host.Run(0.5f);
		Assert.Equal("Shop", Application.loadedLevelName);
		Assert.Equal(68, (int)PlayerData.instance.gems);

		Saved(d => d.gems = 70);
		Open("Hero");
		// With 70 gems the first press buys Liubang and the saved 1 gem shows it cost 69. The next
		// two presses select hero 0 and then clear the selection to -1.
		Click("HeroUI/Select");
		Assert.Equal("general_select", Sprite("HeroUI/Select/Background").spriteName);
		Click("HeroUI/Select");
		Assert.Equal(0, (int)PlayerData.instance.selectedHero);
		Assert.True(Get("HeroUI/HeroFocus").activeSelf);
		Assert.Equal("general_unselect", Sprite("HeroUI/Select/Background").spriteName);
		Click("HeroUI/Select");
		Assert.Equal(-1, (int)PlayerData.instance.selectedHero);
		Assert.False(Get("HeroUI/HeroFocus").activeSelf);

		PlayerData saved = Reloaded();
		Assert.Equal(1, (int)saved.gems);
		Assert.Equal(1, (int)saved.unlocked_heros[0]);
		Assert.Equal(-1, (int)saved.selectedHero);
	}

	[Fact]
	public void TechnicLevelsAreBoughtInTurnWithStarsRefundedOnResetAndSavedOnLeaving()
	{
		// Ten stars left, as the world map counts them from eleven won.
		Saved(d => { d.remainStar = 10; d.plLevelItem["Level1"] = new ObscuredInt[] { 3, 3, 3, 2, 0, 0 }; });
		Open("Technic");
		Assert.Equal("10", Text("TechnicUI/Stars"));
		// Cost 3 is for the next technic in turn. Item12 (cost 12) cannot be bought before Item11,
		// so its LevelUp does nothing.
		Assert.Equal("3", Text("TechnicUI/Cost"));
		Assert.True(Sprite("TechnicUI/LevelUp/Background").enabled);
		string grid = "TechnicUI/Camera/Anchor2/Panel/UIGrid/";

		Click(grid + "Item12");
		Assert.Equal("tg70102", Sprite("TechnicUI/Technic").spriteName);
		Assert.Equal("12", Text("TechnicUI/Cost"));
		Assert.False(Sprite("TechnicUI/LevelUp/Background").enabled);
		Click("TechnicUI/LevelUp");
		Assert.Equal(0, (int)PlayerData.instance.plTechnic["jianta"].m_index);

		Click(grid + "Item11");
		// Item11 and then Item21 each cost 3 stars: 10 to 7, then 7 to 4.
		Click("TechnicUI/LevelUp");
		Assert.Equal("7", Text("TechnicUI/Stars"));
		Assert.Equal(1, (int)PlayerData.instance.plTechnic["jianta"].m_index);
		Assert.Equal("tg70102", Sprite("TechnicUI/Technic").spriteName);
		Assert.False(Sprite("TechnicUI/LevelUp/Background").enabled);
		Assert.True(Sprite(grid + "Item11/Bought").enabled);
		Assert.Equal(Color.gray, Sprite(grid + "Item12/Background").color);
		Click(grid + "Item21");
		Click("TechnicUI/LevelUp");
		Assert.Equal("4", Text("TechnicUI/Stars"));

		// Reset refunds every star (back to 10) and clears the bought marks. Item41 then costs 3
		// again, so the save on leaving holds 7.
		Click("TechnicUI/Reset");
		Assert.Equal("10", Text("TechnicUI/Stars"));
		Assert.Equal(0, (int)PlayerData.instance.plTechnic["bingying"].m_index);
		Assert.False(Sprite(grid + "Item11/Bought").enabled);
		Click(grid + "Item41");
		Click("TechnicUI/LevelUp");
		Click("TechnicUI/Back");
		Host.Run(0.5f);
		Assert.Equal("WorldMap", Application.loadedLevelName);

		PlayerData saved = Reloaded();
		Assert.Equal(7, (int)saved.remainStar);
		Assert.Equal(1, (int)saved.plTechnic["pao"].m_index);
		Assert.Equal(0, (int)saved.plTechnic["jianta"].m_index);
	}

	[Fact]
	public void ShopSellsHeroesSkillPointsItemsAndTowersForGemsAndSavesThem()
	{
		Saved(d => d.gems = 200);
		Open("Shop", false);
		Assert.Equal("200", Text("ShopUI/Gems"));
		Click("ShopUI/Hero");
		Click("ShopUI/HeroPanel/Sell0/liubang");
		// Liubang costs 69 of the 200 gems. Its button hides and its locked mark shows, so it
		// cannot be bought twice.
		Assert.Equal("131", Text("ShopUI/Gems"));
		Assert.False(Get("ShopUI/HeroPanel/Sell0/liubang").activeSelf);
		Assert.True(Sprite("ShopUI/HeroPanel/Sell0/locked").enabled);
		Click("ShopUI/HeroPanel/skill2");
		Assert.Equal("50", Text("ShopUI/SkillPoints"));
		Click("ShopUI/Tool");
		Click("ShopUI/ToolPanel/trap");
		Assert.Equal("1", Text("ShopUI/ToolPanel/trapCount"));
		Click("ShopUI/Unlocked");
		Click("ShopUI/UnlockedPanel/Sell4/CNT");
		// Skill points, a trap and the CNT tower together bring the gems from 131 to 21, below the
		// BNT price, so BNT opens the dialog instead of selling.
		Assert.Equal("21", Text("ShopUI/Gems"));
		Assert.False(Get("ShopUI/Dialog").activeSelf);
		Click("ShopUI/UnlockedPanel/Sell6/BNT");
		Assert.True(Get("ShopUI/Dialog").activeSelf);
		Assert.False(PlayerData.instance.plTower["BNT"]);
		Click("ShopUI/Back");
		Host.Run(0.5f);
		Assert.Equal("WorldMap", Application.loadedLevelName);

		PlayerData saved = Reloaded();
		Assert.Equal(21, (int)saved.gems);
		Assert.Equal(new[] { 1, 0, 0, 0 }, saved.unlocked_heros.Select(v => (int)v));
		Assert.Equal(50, (int)saved.skillPoint);
		Assert.Equal(1, (int)saved.plSkillItem["trap"]);
		Assert.True(saved.plTower["CNT"]);
	}

	[Fact]
	public void ShopTabsShowTheirPanelAndTooFewGemsLeadToTheGems()
	{
		// No save is written, so the default one is used. Offline, the jewelry panel opens with
		// the read failure shown.
		Open("Shop", false);
		Assert.True(Get("ShopUI/JewelryPanel").activeSelf);
		Assert.False(Get("ShopUI/ToolPanel").activeSelf);
		Assert.Equal("The shop could not be read.", Text("ShopUI/Msg"));
		Click("ShopUI/Tool");
		Assert.True(Get("ShopUI/ToolPanel").activeSelf);
		Assert.False(Get("ShopUI/JewelryPanel").activeSelf);
		// The selected tab's background is drawn at depth 1 and the others at 0, and switching
		// tabs hides the failure message.
		Assert.Equal(1, Sprite("ShopUI/Tool/Background").depth);
		Assert.Equal(0, Sprite("ShopUI/Jewelry/Background").depth);
		Assert.False(Get("ShopUI/Msg").activeSelf);
		Click("ShopUI/ToolPanel/eleck");
		Assert.True(Get("ShopUI/Dialog").activeSelf);
		Click("ShopUI/Dialog/GotoGems");
		Assert.False(Get("ShopUI/Dialog").activeSelf);
		Assert.True(Get("ShopUI/JewelryPanel").activeSelf);
		Assert.False(Get("ShopUI/ToolPanel").activeSelf);
	}

	[Fact]
	public void GemPackSizesComeFromTheShopServer()
	{
		// The gem pack labels are set from this reply. A shorter reply, as in the next test,
		// leaves the built-in sizes.
		ServeShop("shop|0#0#0#2#100");
		Open("Shop");
		Assert.Equal(new[] { "Gems x200", "Gems x1080", "Gems x2000", "Gems x3600", "Gems x5000", "Gems x8360" },
			Enumerable.Range(1, 6).Select(i => Text("ShopUI/JewelryPanel/gem" + i + "/Label")));
		Assert.False(Get("ShopUI/Msg").activeSelf);
	}

	[Fact]
	public void AShortServerReplyShowsTheFailureAndLeavesTheGemsOnSale()
	{
		ServeShop("shop|0#0#2");
		Open("Shop");
		Assert.Equal("The shop could not be read.", Text("ShopUI/Msg"));
		Assert.True(Get("ShopUI/MsgBg").activeSelf);
		Assert.Equal("Gems x300", Text("ShopUI/JewelryPanel/gem1/Label"));
		Click("ShopUI/JewelryPanel/gem1");
		// The failed read still leaves gem1 for sale, and pressing it sends one payment request of
		// 2.
		Assert.Equal(new[] { 2f }, BillingActivity.requests);
	}

	[Fact]
	public void GemPacksArePaidForWithMoneyAndTheFirstOneIsDoubledWithItems()
	{
		Open("Shop", false);
		Click("ShopUI/JewelryPanel/gem3");
		// The billing answer is unpaid by default, so a request for 10 is sent and the gems stay
		// at 0.
		Assert.Equal(new[] { 10f }, BillingActivity.requests);
		Assert.Equal(0, (int)PlayerData.instance.gems);

		BillingActivity.answerPaid = true;
		// Once payment succeeds the first pack gives 3000 gems and 8 of each item, logged with the
		// price 10. gem1 then adds 300 with no items, because the first-purchase flag is already
		// set.
		Click("ShopUI/JewelryPanel/gem3");
		Assert.Equal(3000, (int)PlayerData.instance.gems);
		Assert.Equal("3000", Text("ShopUI/Gems"));
		Assert.Equal(8, (int)PlayerData.instance.plSkillItem["storm"]);
		Assert.Equal("10", CBManager.instance.RCBLogger.CustomData.Values.Cast<object>().Single());
		Click("ShopUI/JewelryPanel/gem1");
		Assert.Equal(3300, (int)PlayerData.instance.gems);
		Assert.Equal(8, (int)PlayerData.instance.plSkillItem["storm"]);

		PlayerData saved = Reloaded();
		Assert.Equal(3300, (int)saved.gems);
		Assert.Equal(8, (int)saved.plSkillItem["trap"]);
		Assert.Equal(1, PlayerPrefs.GetInt("FirstPurchase"));
	}

	[Fact]
	public void HeroGuideStepsThroughItsHintsAndArrowsOnce()
	{
		// Guide[3] set and level 3 reached make the world map's hero button open the hero screen
		// with its guide.
		Saved(d => { d.currentLevel = 3; d.Guide[3] = 1; });
		Open("WorldMap");
		Click("WorldMapUI/HeroButton");
		Host.Run(0.6f);
		HeroGuide guide = (HeroGuide)UnityEngine.Object.FindObjectOfType(typeof(HeroGuide));
		Assert.True(guide.hint[0].activeInHierarchy);
		for(int i = 0; i < 5; i++)
		{
			Assert.True(guide.hint[i].activeSelf);
			guide.hint[i].SendMessage("OnClick");
			Host.Run(1.1f);
		}
		// Each step must show exactly one of the ten arrows, the listed one. Pressing its click
		// target moves on, so the 14 entries trace the guide's full path, with 2 coming back
		// between steps.
		int[] arrows = { 0, 4, 1, 2, 6, 2, 7, 2, 8, 2, 9, 2, 3, 5 };
		foreach(int arrow in arrows)
		{
			Assert.Equal(new[] { arrow }, Enumerable.Range(0, 10).Where(a => guide.arrow[a].activeSelf));
			Assert.True(guide.click[arrow].gameObject.activeSelf);
			guide.click[arrow].SendMessage("OnClick");
			Host.Frame();
		}
		// Finishing writes Guide[2], and the next visit to the hero screen builds no guide.
		Assert.Equal(1, Reloaded().Guide[2]);
		Open("Hero");
		Assert.Null(UnityEngine.Object.FindObjectOfType(typeof(HeroGuide)));
	}

	[Fact]
	public void TechnicGuideShowsWhenTheTechnicsOpenAndStepsOnce()
	{
		Saved(d => d.currentLevel = 3);
		// At level 3, opening Technic directly shows no guide and leaves Guide[1] at 0; the guide
		// appears at level 2 through the world map.
		Open("Technic");
		Assert.Null(UnityEngine.Object.FindObjectOfType(typeof(TechnicGuide)));
		Assert.Equal(0, PlayerData.instance.Guide[1]);

		Saved(d => d.currentLevel = 2);
		Open("WorldMap");
		Click("WorldMapUI/TechButton");
		Host.Run(0.6f);
		Assert.Equal("Technic", Application.loadedLevelName);
		TechnicGuide guide = (TechnicGuide)UnityEngine.Object.FindObjectOfType(typeof(TechnicGuide));
		Assert.True(guide.hint[0].activeInHierarchy);
		guide.hint[0].SendMessage("OnClick");
		Assert.True(guide.hint[1].activeSelf);
		guide.hint[1].SendMessage("OnClick");
		Host.Frame();
		Assert.True(guide.arrow[0].activeSelf);
		guide.click[0].SendMessage("OnClick");
		Host.Frame();
		Assert.True(guide.arrow[1].activeSelf && !guide.arrow[0].activeSelf);
		Assert.True(guide.hint[6].GetComponent<UISprite>().enabled);
		guide.click[1].SendMessage("OnClick");
		Host.Frame();
		Assert.True(guide.arrow[2].activeSelf && guide.hint[5].activeSelf);
		// The last hint hides by itself after about 6 s.
		Host.Run(6.1f);
		Assert.False(guide.hint[5].activeSelf);

		Assert.Equal(1, Reloaded().Guide[1]);
		Open("Technic");
		Assert.Null(UnityEngine.Object.FindObjectOfType(typeof(TechnicGuide)));
	}

	[Fact]
	public void ShopGuidePointsAtTheHeroTabAndStepsOnce()
	{
		Saved(d => d.currentLevel = 3);
		Open("WorldMap", false);
		Click("WorldMapUI/ShopButton");
		Host.Run(0.6f);
		ShopGuide guide = (ShopGuide)UnityEngine.Object.FindObjectOfType(typeof(ShopGuide));
		Assert.True(guide.arrow[0].activeSelf && guide.click[0].gameObject.activeSelf);
		guide.click[0].SendMessage("OnClick");
		Host.Frame();
		Assert.True(guide.arrow[1].activeSelf && !guide.arrow[0].activeSelf);
		guide.click[1].SendMessage("OnClick");
		Host.Frame();
		Assert.True(guide.arrow[2].activeSelf && !guide.arrow[1].activeSelf);

		// Stepping the shop guide to its third arrow saves Guide[3], so the next shop visit has no
		// guide.
		Assert.Equal(1, Reloaded().Guide[3]);
		Open("Shop", false);
		Assert.Null(UnityEngine.Object.FindObjectOfType(typeof(ShopGuide)));
	}
}
