// The hero, technic and shop screens of the start: the scenes "Hero" and "Technic" that the world
// map's buttons load, and "Shop" (from the world map, the battle's shop button and the hero screen;
// the battle's small shop holds the same shop screen), each with its one-time guide, built with the
// game's own classes as the engine would load them.
using System.Linq;
using UnityEngine;

public static partial class Example
{
	static readonly string[] HeroNames = { "Liubang", "Fankuai", "Chenping", "Zhangliang" };

	/// <summary>The hero screen: the list of four heroes (buttons off until Start finds the hero
	/// unlocked), the hero's stats and sprites, five skill icons with four pips each, the skill's
	/// text and cost, the study, select/buy, reset and back buttons, and the hero guide.</summary>
	public static void BuildHero()
	{
		if(FadeAnim.Instance == null)
			BuildFade();
		BuildPlayerData();
		GameObject root = new GameObject("HeroUI");
		root.SetActive(false);
		HeroUI ui = root.AddComponent<HeroUI>();
		ui.clickA = new AudioClip { name = "click" };
		ui.upgradeA = new AudioClip { name = "upgrade" };
		ui.closeA = new AudioClip { name = "close" };
		ui.resetA = new AudioClip { name = "reset" };
		ui.heroClick = new AudioClip[4];
		ui.heroConfirm = new AudioClip[4];
		ui.heroPanel = new HeroItem[4];
		GameObject heros = Child("Heros", Widget<UIPanel>("DragPanel", Widget<UICamera>("Camera", root).gameObject).gameObject, true);
		for(int i = 0; i < 4; i++)
		{
			ui.heroClick[i] = new AudioClip { name = "heroClick" + i };
			ui.heroConfirm[i] = new AudioClip { name = "heroConfirm" + i };
			HeroItem hero = new HeroItem { name = HeroNames[i], blood = 300 + 50 * i, attacksprite = "atk" + i, attack = 20 + 5 * i, armorsprite = "armor" + i, armor = "Light", speed = 1.5f, bsprite = "hero" + i };
			hero.skilldetail = new string[20];
			for(int s = 0; s < 5; s++)
			{
				hero.skillsspritename[s] = "skill" + i + s;
				hero.skillschinesename[s] = HeroNames[i] + " skill " + (s + 1);
				for(int l = 0; l < 4; l++)
					hero.skilldetail[s * 4 + l] = HeroNames[i] + " skill " + (s + 1) + " at level " + (l + 1);
			}
			ui.heroPanel[i] = hero;
			ScreenButton("Item" + i, heros, root, "SetCurrentHero").GetComponent<UIButtonMessage>().enabled = false;
		}
		ui.heroskillpoint = Widget<UILabel>("SkillPoint", root);
		ui.heroname = Widget<UILabel>("Name", root);
		ui.heroblood = Widget<UILabel>("Blood", root);
		ui.heroattacksprite = Widget<UISprite>("AttackSprite", root);
		ui.heroattack = Widget<UILabel>("Attack", root);
		ui.heroarmorsprite = Widget<UISprite>("ArmorSprite", root);
		ui.heroarmor = Widget<UILabel>("Armor", root);
		ui.herospeed = Widget<UILabel>("Speed", root);
		ui.heroSprite = Widget<UISprite>("Hero", root);
		ui.heroskills = new UISprite[5];
		for(int s = 0; s < 5; s++)
			ui.heroskills[s] = ScreenButton("HeroSkill" + s, root, root, "SetCurrentHeroSkill").transform.Find("Background").GetComponent<UISprite>();
		ui.heroselectskill = Widget<UISprite>("SelectedSkill", root);
		ui.heroskilldetail1 = Widget<UILabel>("SkillName", root);
		ui.heroskilldetail = Widget<UILabel>("SkillDetail", root);
		ui.skillcost = Widget<UILabel>("SkillCost", root);
		GameObject pips = Widget<UIGrid>("SkillGrid", root).gameObject;
		ui.uigrid = pips.transform;
		for(int s = 1; s <= 5; s++)
			for(int l = 1; l <= 4; l++)
				Widget<UISprite>(s.ToString() + l, pips).enabled = false;
		ui.skillstudysprite = ScreenButton("Study", root, root, "HeroSkillLevelUp");
		ui.saveheroselectid = ScreenButton("Select", root, root, "SetSelectedHero").transform.Find("Background").GetComponent<UISprite>();
		ScreenButton("Reset", root, root, "ResetSkillPoint");
		ScreenButton("Back", root, root, "SaveHeroSkillLevel");
		ui.activeherofocus = Widget<UISprite>("HeroFocus", root).gameObject;
		ui.activeherofocus.SetActive(false);
		ui.activefocus = Widget<UISprite>("SkillFocus", root).gameObject;
		root.SetActive(true);

		GameObject guideRoot = new GameObject("HeroGuide");
		guideRoot.SetActive(false);
		HeroGuide guide = guideRoot.AddComponent<HeroGuide>();
		guide.guide = Widget<UIPanel>("Guide", guideRoot).gameObject;
		guide.hint = GuideParts("Hint", guide.guide, 5);
		foreach(GameObject hint in guide.hint)
			Button(hint.name, guide.guide, guideRoot, "PlayNextGuide");
		guide.arrow = GuideParts("Arrow", guide.guide, 10);
		guide.click = GuideClicks(guide.guide, guideRoot, Enumerable.Repeat("PlayNextGuide", 10).ToArray());
		guide.guide.SetActive(false);
		guideRoot.SetActive(true);
	}

	/// <summary>The technic screen: the 4×5 grid of cells "Item{row}{column}" under
	/// Camera/Anchor2/Panel/UIGrid (each with its picture, lock, bought mark and cost label), the stars,
	/// the detail and cost labels, the level-up, reset and back buttons, and the technic guide.</summary>
	public static void BuildTechnic()
	{
		if(FadeAnim.Instance == null)
			BuildFade();
		BuildPlayerData();
		GameObject root = new GameObject("TechnicUI");
		root.SetActive(false);
		TechnicUI ui = root.AddComponent<TechnicUI>();
		ui.clickA = new AudioClip { name = "click" };
		ui.upgradeA = new AudioClip { name = "upgrade" };
		ui.closeA = new AudioClip { name = "close" };
		ui.resetA = new AudioClip { name = "reset" };
		GameObject panel = Widget<UIPanel>("Panel", Child("Anchor2", Widget<UICamera>("Camera", root).gameObject, true)).gameObject;
		GameObject grid = Widget<UIGrid>("UIGrid", panel).gameObject;
		for(int r = 1; r <= 4; r++)
			for(int c = 1; c <= 5; c++)
			{
				GameObject cell = ScreenButton("Item" + r + c, grid, root, "SetCurrentItem");
				cell.transform.Find("Background").GetComponent<UISprite>().spriteName = "tg70" + r + "0" + c;
				Widget<UISprite>("Lock", cell);
				Widget<UISprite>("Bought", cell);
				Widget<UILabel>("Cost", cell);
			}
		ui.remainstars = Widget<UILabel>("Stars", root);
		ui.currentTechnic = Widget<UISprite>("Technic", root);
		ui.currentDetail1 = Widget<UILabel>("DetailTitle", root);
		ui.currentDetail = Widget<UILabel>("Detail", root);
		ui.currentcost = Widget<UILabel>("Cost", root);
		ui.levelup = ScreenButton("LevelUp", root, root, "LevelUp").transform.Find("Background").GetComponent<UISprite>();
		ScreenButton("Reset", root, root, "ResetStars");
		ScreenButton("Back", root, root, "SaveAndQuit");
		ui.activefocus = Widget<UISprite>("Focus", root).gameObject;
		root.SetActive(true);

		GameObject guideRoot = new GameObject("TechnicGuide");
		guideRoot.SetActive(false);
		TechnicGuide guide = guideRoot.AddComponent<TechnicGuide>();
		guide.guide = Widget<UIPanel>("Guide", guideRoot).gameObject;
		guide.hint = GuideParts("Hint", guide.guide, 7);
		Button("Hint0", guide.guide, guideRoot, "PlayNextGuide");
		Button("Hint1", guide.guide, guideRoot, "PlayNextGuide");
		guide.arrow = GuideParts("Arrow", guide.guide, 3);
		guide.click = GuideClicks(guide.guide, guideRoot, "Guide6", "Guide7", null);
		guide.black = Widget<UISprite>("Black", guide.guide).gameObject;
		guide.guide.SetActive(false);
		guideRoot.SetActive(true);
	}

	/// <summary>The shop "Shop": the shop's screen (ShopScreen), the back button (which saves), the
	/// payment manager that answers to the shop, the service log, and the shop guide. The shop is
	/// shown one frame in, once the save is read (WaitActiveGroup).</summary>
	public static void BuildShop()
	{
		if(FadeAnim.Instance == null)
			BuildFade();
		BuildPlayerData();
		CBManager cb = new GameObject("CB").AddComponent<CBManager>();
		cb.urlRootProduction = ServerRoot;
		cb.LogEnable = true;
		GameObject root = ShopScreen(null).gameObject;
		PayManager pay = new GameObject("PayManager").AddComponent<PayManager>();
		pay.sTag = "Shop";
		pay.sFunc = "OnPBack";
		GoToScene back = Widget<GoToScene>("Back", root);
		back.ToScene = "WorldMap";
		back.msgObj = root;
		back.msgSend = "SaveBeforeExitShop";
		GameObject show = new GameObject("ShowShop");
		show.SetActive(false);
		WaitActiveGroup wait = show.AddComponent<WaitActiveGroup>();
		wait.objs = new[] { root };
		wait.waitTime = 0;
		show.SetActive(true);

		GameObject guideRoot = new GameObject("ShopGuide");
		guideRoot.SetActive(false);
		ShopGuide guide = guideRoot.AddComponent<ShopGuide>();
		guide.guide = Widget<UIPanel>("Guide", guideRoot).gameObject;
		guide.hint = GuideParts("Hint", guide.guide, 5);
		guide.arrow = GuideParts("Arrow", guide.guide, 3);
		guide.click = GuideClicks(guide.guide, guideRoot, "Guide6", "Guide7", null);
		guide.black = Widget<UISprite>("Black", guide.guide).gameObject;
		guideRoot.SetActive(true);
	}

	/// <summary>The shop's screen "ShopUI" (shut; under parent when one is given), as the shop scene and
	/// the battle's small shop hold it: the tabs Hero, Jewelry, Tool and Unlocked (the one
	/// ShopUI.defaultPanelIndex names first), the heroes and skill points, six gem packs bought with
	/// money (sizes from the game server's "serverinfo.txt"), the three screen-skill items and sixteen
	/// tower unlocks, the gem and skill point labels, and the "too few gems" and "buying" dialogs.</summary>
	static ShopUI ShopScreen(GameObject parent)
	{
		GameObject root = new GameObject("ShopUI") { tag = "Shop" };
		root.SetActive(false);
		if(parent != null)
			root.transform.parent = parent.transform;
		ShopUI shop = root.AddComponent<ShopUI>();
		shop.shopSeverUrl = ServerRoot + "serverinfo.txt";
		shop.clickA = new AudioClip { name = "click" };
		shop.upgradeA = new AudioClip { name = "upgrade" };
		shop.closeA = new AudioClip { name = "close" };
		shop.readShopMsg = "Reading the shop...";
		shop.readFailMsg = "The shop could not be read.";
		shop.gemTxt = "Gems x";
		shop.FPKey = "FirstPurchase";
		shop.gemsB = new[] { 300, 790, 1500, 2700, 3750, 6230 };
		shop.prices = new[] { "2", "5", "10", "18", "25", "41" };
		shop.productsID = new string[0];
		shop.mainBts = new UIButton[4];
		shop.panelSprite = new UISprite[4];
		string[] tabs = { "Hero", "Jewelry", "Tool", "Unlocked" };
		for(int i = 0; i < 4; i++)
		{
			GameObject tab = ScreenButton(tabs[i], root, root, "SwitchPanel");
			shop.mainBts[i] = tab.GetComponent<UIButton>();
			shop.panelSprite[i] = tab.transform.Find("Background").GetComponent<UISprite>();
		}
		shop.heroPanel = Widget<UIPanel>("HeroPanel", root);
		shop.jewelryPanel = Widget<UIPanel>("JewelryPanel", root);
		shop.toolPanel = Widget<UIPanel>("ToolPanel", root);
		shop.unlockedPanel = Widget<UIPanel>("UnlockedPanel", root);
		string[] goods = { "liubang", "fankuai", "chenping", "zhangliang", "CNT", "SGT", "BNT", "SST", "LP", "HYDB", "MLPT", "LYBL", "BFT", "WZT", "XBFT", "WWFT", "ZKBY", "QBBY", "ZSLL", "JZQY" };
		shop.onsell = new GameObject[23];
		for(int i = 0; i < 20; i++)
		{
			GameObject item = Widget<UISprite>("Sell" + i, i < 4 ? shop.heroPanel.gameObject : shop.unlockedPanel.gameObject).gameObject;
			ScreenButton(goods[i], item, root, i < 4 ? "BuyHero" : "UnlockedTower");
			Widget<UISprite>("locked", item).enabled = false;
			shop.onsell[i] = item;
		}
		for(int i = 1; i <= 4; i++)
			ScreenButton("skill" + i, shop.heroPanel.gameObject, root, "BuySkillPoint");
		string[] tools = { "trap", "eleck", "storm" };
		for(int i = 0; i < 3; i++)
		{
			ScreenButton(tools[i], shop.toolPanel.gameObject, root, "BuyTool");
			shop.onsell[20 + i] = Widget<UILabel>(tools[i] + "Count", shop.toolPanel.gameObject).gameObject;
		}
		shop.gemNos = new UILabel[6];
		for(int i = 1; i <= 6; i++)
			shop.gemNos[i - 1] = Widget<UILabel>("Label", ScreenButton("gem" + i, shop.jewelryPanel.gameObject, root, "BuyGems"));
		shop.gemscontent = Widget<UILabel>("Gems", root);
		shop.skillcontent = Widget<UILabel>("SkillPoints", root);
		shop.msgBg = Widget<UISprite>("MsgBg", root).gameObject;
		shop.msgLabel = Widget<UILabel>("Msg", root);
		shop.dialog = Widget<UIPanel>("Dialog", root).gameObject;
		ScreenButton("GotoGems", shop.dialog, root, "GotoGems");
		ScreenButton("Close", shop.dialog, root, "HideDialogOnly");
		shop.dialog.SetActive(false);
		shop.buyDialog = Widget<UIPanel>("BuyDialog", root).gameObject;
		shop.buyDialog.SetActive(false);
		return shop;
	}

	// A button with its picture ("Background") that sends function(itself) to target when clicked.
	static GameObject ScreenButton(string name, GameObject parent, GameObject target, string function)
	{
		GameObject button = Button(name, parent, target, function);
		button.AddComponent<UIButton>();
		Widget<UISprite>("Background", button);
		return button;
	}

	// A guide's hints or arrows, shut.
	static GameObject[] GuideParts(string name, GameObject parent, int count)
	{
		GameObject[] parts = new GameObject[count];
		for(int i = 0; i < count; i++)
		{
			parts[i] = Widget<UISprite>(name + i, parent).gameObject;
			parts[i].SetActive(false);
		}
		return parts;
	}

	// A guide's buttons over the controls it points at, shut: button i sends functions[i] to the guide.
	static UIButton[] GuideClicks(GameObject parent, GameObject guide, params string[] functions)
	{
		UIButton[] clicks = new UIButton[functions.Length];
		for(int i = 0; i < clicks.Length; i++)
		{
			clicks[i] = ScreenButton("Click" + i, parent, guide, functions[i]).GetComponent<UIButton>();
			clicks[i].gameObject.SetActive(false);
		}
		return clicks;
	}
}
