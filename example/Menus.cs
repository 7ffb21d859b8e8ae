// The start's menu scenes: the title's menu (TitleUI with its buttons), the world map (BigMapUI),
// and the region screen (LevelDetailUI), built as the engine would load them.
using UnityEngine;

public static partial class Example
{
	/// <summary>The gift-code messages of the title and the world map, by the index their code shows them.</summary>
	public static readonly string[] GemCodeMessages = { "Enter a gift code", "Please enter a code.", "A code has 18 characters.",
		"Checking...", "No network connection.", "Too many tries: wait 30 seconds.", "No such code.", "This code has been used.",
		"You got ", " gems!", "Unknown reply.", "Network error." };

	/// <summary>Clicks an NGUI button of the scene by its object's name.</summary>
	public static void Press(string name)
	{
		GameObject.Find(name).SendMessage("OnClick");
	}

	/// <summary>The title's menu: TitleUI on "TitleUI" with the buttons "BeginButton", "NewGame" and
	/// "QuitGame" (the last two shown by its Start), the music and sound switches with their crosses,
	/// the info button and panel, the gift-code input with "SubmitCode", the labels for a tampered
	/// save and no network, and "CheckFire", which shows itself after a second.</summary>
	static void BuildTitleMenu()
	{
		GameObject root = new GameObject("TitleUI");
		root.SetActive(false);
		TitleUI title = root.AddComponent<TitleUI>();
		title.clickA = new AudioClip { name = "clickA" };
		title.paidStr = "Paid";
		title.gcodeURL = ServerRoot + "gemcode.php";
		title.msgInfo = GemCodeMessages;
		Button("BeginButton", root, root, "TitleButtonClick");
		title.newGameBt = Button("NewGame", root, root, "TitleButtonClick");
		title.newGameBt.SetActive(false);
		title.endGameBt = Button("QuitGame", root, root, "TitleButtonClick");
		title.endGameBt.SetActive(false);
		title.crossBGM = Child("Cross", Button("MusicButton", root, root, "PressMusicBt"), false);
		title.crossSFX = Child("Cross", Button("SFXButton", root, root, "PressSFXBt"), false);
		Button("InfoButton", root, root, "ShowInfo");
		title.infoPanel = Child("InfoPanel", root, false);
		title.input = Widget<UIInput>("CodeInput", root);
		title.input.text = GemCodeMessages[0];
		title.wwwInfo = Widget<UILabel>("CodeInfo", root);
		Button("SubmitCode", root, root, "SubmitGemCode");
		title.jbLabel = Widget<UILabel>("SaveLabel", root).gameObject;
		title.jbLabel.SetActive(false);
		title.initLabel = Widget<UILabel>("NetworkLabel", root).gameObject;
		title.initLabel.SetActive(false);
		title.checkFire = Widget<TimeToActive>("CheckFire", root).gameObject;
		root.SetActive(true);
	}

	/// <summary>The world map: the save, and BigMapUI on "WorldMapUI" with its "MainPanel" of the
	/// regions "Level1".."Level15" (each a button with its cloud, its points with the arrow, and its
	/// stars with the flags), the shop, hero, technic and encyclopedia buttons with their hints, the
	/// achievements button, the guides, the music and sound switches, and the gift-code dialog.</summary>
	public static void BuildWorldMap()
	{
		BuildPlayerData();
		GameObject root = new GameObject("WorldMapUI");
		BigMapUI map = root.AddComponent<BigMapUI>();
		map.clickA = new AudioClip { name = "clickA" };
		GameObject panel = Widget<UIPanel>("MainPanel", root).gameObject;
		for(int i = 1; i <= 15; i++)
		{
			GameObject region = Button("Level" + i, panel, root, "OpenLevel");
			Widget<UISprite>("Cloud", region);
			Child("arrow", Child("Points", region, false), false);
			GameObject stars = Child("Stars", region, false);
			Widget<UISprite>("flag", stars).gameObject.SetActive(false);
			for(int s = 1; s <= 3; s++)
				Widget<UISprite>("flag" + s, stars).gameObject.SetActive(false);
		}
		map.shopBt = MenuButton("ShopButton", "Shop", root, out map.shopHint);
		map.heroBt = MenuButton("HeroButton", "Hero", root, out map.heroHint);
		map.techBt = MenuButton("TechButton", "Technic", root, out map.techHint);
		map.baikeBt = MenuButton("BaikeButton", "Baike", root, out map.bkHint);
		Child("AchievementsButton", root, true).AddComponent<GoToScene>().ToScene = "Achievements";

		map.guideParent = Child("Guides", root, true);
		map.bigGuide = Button("BigGuide", map.guideParent, root, "CloseBigHint");
		map.bigGuide.SetActive(false);
		map.techGuide = Guide("TechGuide", "TechBt", map.guideParent);
		map.shopGuide = Guide("ShopGuide", "ShopBt", map.guideParent);
		map.heroGuide = Guide("HeroGuide", "HeroBt", map.guideParent);
		Child("NewHero", map.heroGuide.transform.Find("HeroBt").gameObject, false);

		map.crossBGM = Child("Cross", Button("MusicButton", root, root, "PressMusicBt"), false);
		map.crossSFX = Child("Cross", Button("SFXButton", root, root, "PressSFXBt"), false);
		Button("RedeemButton", root, root, "ShowRedeem");
		map.redeemDialog = Child("RedeemDialog", root, false);
		map.input = Widget<UIInput>("CodeInput", map.redeemDialog);
		map.input.text = GemCodeMessages[0];
		map.wwwInfo = Widget<UILabel>("CodeInfo", map.redeemDialog);
		Button("SubmitCode", map.redeemDialog, root, "SubmitGemCode");
		map.msgInfo = GemCodeMessages;
		map.gcodeURL = ServerRoot + "gemcode.php";
	}

	/// <summary>The region screen: the save, and LevelDetailUI on "LevelDetailUI" with the region's
	/// icon and text, the sub-level grid ("Map0" the region-1 intro, "Map1".."Map6" each with its
	/// frame, lock, three stars and bonus icon), "FightButton", the story and hard mode buttons
	/// ("StoryBt", "StoryBt2"), "BackButton" to the world map, and the bonus panels. Each region's
	/// sub-levels give gems (+5 on the second, +10 on the fourth, +20 on the sixth) and skill points
	/// (1 on the first, 2 on the fifth).</summary>
	public static void BuildLevelDetail()
	{
		BuildPlayerData();
		GameObject root = new GameObject("LevelDetailUI");
		LevelDetailUI detail = root.AddComponent<LevelDetailUI>();
		detail.audioClick = new AudioClip { name = "click" };
		detail.audioItem = new AudioClip { name = "item" };
		detail.world = Widget<UIAtlas>("World", root);
		detail.world2 = Widget<UIAtlas>("World2", root);
		detail.icon = Widget<UISprite>("Icon", root);
		detail.info = Widget<UILabel>("Info", root);
		detail.storyInfo = new string[15];
		detail.levelBonus = new levelBonusItem[15];
		for(int i = 0; i < 15; i++)
		{
			detail.storyInfo[i] = "Region " + (i + 1);
			detail.levelBonus[i] = new levelBonusItem { lvlName = "Level" + (i + 1), unlockStr = new[] { "A new tower", "", "Hard mode", "", "", "" },
				gemBonus = new[] { 0, 5, 0, 10, 0, 20 }, skillBonus = new[] { 1, 0, 0, 0, 2, 0 } };
		}
		detail.finishInfo = "Region cleared";
		detail.gameFinishInfo = "Game cleared";
		detail.randomPickInfo = "Random gems";

		detail.subMapPanel = Widget<UIPanel>("SubMap", root).transform;
		GameObject grid = Child("Grid", detail.subMapPanel.gameObject, true);
		GameObject intro = Button("Map0", grid, root, "GotoStory");
		Child("frame", intro, false);
		iTweenEvent pop = intro.AddComponent<iTweenEvent>();
		pop.tweenName = "pop";
		pop.type = iTweenEvent.TweenType.ScaleTo;
		pop.vector = new Vector3(1.2f, 1.2f, 1f);
		pop.loopType = iTween.LoopType.pingPong;
		intro.SetActive(false);
		for(int m = 1; m <= 6; m++)
		{
			GameObject map = Button("Map" + m, grid, root, "SelectSubMapLevel");
			Child("frame", map, false);
			Widget<UISprite>("Lock", map).spriteName = "lock";
			GameObject stars = Child("Stars", map, true);
			for(int s = 1; s <= 3; s++)
				Widget<UISprite>("Star" + s, stars).enabled = false;
			Widget<UISprite>("Bonus", map).enabled = false;
		}

		detail.fightBt = Button("FightButton", root, root, "StartFight");
		Widget<iTweenEvent>("Background", detail.fightBt).type = iTweenEvent.TweenType.ScaleTo;
		Button("StoryBt", root, root, "SelectMode");
		Button("StoryBt2", root, root, "SelectMode");
		Child("BackButton", root, true).AddComponent<GoToScene>().ToScene = "WorldMap";

		detail.bonusInfo = Child("BonusInfo", root, false);
		detail.gemPart = Widget<UILabel>("label", Child("Gem", detail.bonusInfo, true)).transform.parent;
		detail.skillPart = Widget<UILabel>("label", Child("Skill", detail.bonusInfo, true)).transform.parent;
		detail.modeLabels = new UILabel[5];
		for(int i = 0; i < 5; i++)
			detail.modeLabels[i] = Widget<UILabel>("Mode" + i, detail.bonusInfo);
		detail.unLocklabel = Widget<UILabel>("Unlock", detail.bonusInfo);
		detail.bonusNormalInfo = Child("BonusNormalInfo", root, false);
		Widget<UILabel>("uLabel", detail.bonusNormalInfo);
		detail.gemPartN = Widget<UILabel>("label", Child("Gem", detail.bonusNormalInfo, true)).transform.parent;
		detail.skillPartN = Widget<UILabel>("label", Child("Skill", detail.bonusNormalInfo, true)).transform.parent;
	}

	// An NGUI button that sends function(itself) to target when clicked: the parent's child of that
	// name, made when it has none.
	static GameObject Button(string name, GameObject parent, GameObject target, string function)
	{
		Transform child = parent.transform.Find(name);
		UIButtonMessage message = child == null ? Widget<UIButtonMessage>(name, parent) : child.gameObject.AddComponent<UIButtonMessage>();
		message.target = target;
		message.functionName = function;
		return message.gameObject;
	}

	static GameObject Child(string name, GameObject parent, bool active)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		go.SetActive(active);
		return go;
	}

	// A world-map menu button that goes to its scene, with its picture and its hidden hint badge.
	static UISprite MenuButton(string name, string scene, GameObject parent, out GameObject hint)
	{
		GameObject button = Child(name, parent, true);
		button.AddComponent<GoToScene>().ToScene = scene;
		hint = Child("Hint", button, false);
		Widget<UILabel>("BKNo", hint);
		return Widget<UISprite>("Picture", button);
	}

	// A hidden world-map guide pointing at a copy of a menu button, with its hidden hint badge.
	static GameObject Guide(string name, string button, GameObject parent)
	{
		GameObject guide = Child(name, parent, false);
		Widget<UILabel>("BKNo", Child("Hint", Child(button, guide, true), false));
		return guide;
	}
}
