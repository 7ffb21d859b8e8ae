// The battle flow's part of a battle scene, as the HUD prefab holds it: the pause button and menu
// (resume, quit, restart, the sound and music switches), the speed button, the win panel's buttons,
// the boss win panels, the boss banners, the in-battle shops (the small shop holds the shop's screen
// and a close button), the three paid offers with the payment manager, and the texts these show.
// Also a timed battle (the scene "Level5_1", a later level) with its dialog boxes shut and a
// one-minute countdown.
using UnityEngine;

public static partial class Example
{
	/// <summary>A timed battle: the start's battle with the dialog boxes (shut) and a countdown of a
	/// minute on the HUD ("CountDown").</summary>
	public static void BuildTimedBattle()
	{
		BuildBattle();
		BuildDialogs(null, false, new string[0], null);
		GameObject go = new GameObject("CountDown");
		go.SetActive(false);
		go.transform.parent = GameMainUI2.Instance.transform;
		CountDownTime countDown = go.AddComponent<CountDownTime>();
		countDown.label = go.AddComponent<UILabel>();
		countDown.totalTime = 60;
		go.SetActive(true);
	}

	// Called at the end of BuildBattle: the HUD's buttons and panels the flow of a battle uses, the
	// fade and the account service client when the battle is loaded on its own.
	static void BuildBattleFlow(GameMainUI2 main)
	{
		if(FadeAnim.Instance == null)
			BuildFade();
		if(CBManager.instance == null)
			new GameObject("CB").AddComponent<CBManager>();
		GameObject ui = main.gameObject;
		string[] messages = ScreenSkillManager.instance.messageItems;
		messages[26] = " min";
		messages[27] = "s";
		messages[35] = "Early call bonus ";
		messages[39] = "The shops open after the tutorial.";
		GameObject spawnButton = SpawnManager.instance.SpawnButtonPrefab;
		spawnButton.transform.Find("Button").GetComponent<UIButtonMessage>().target = spawnButton;

		Button("PauseButton", ui, ui, "OnPauseClick");
		main.speedBt = main.speedLabel.transform.parent.gameObject;
		UIButtonMessage speed = main.speedBt.AddComponent<UIButtonMessage>();
		speed.target = ui;
		speed.functionName = "OnSpeedClick";
		GameObject pause = main.pauseMenu.transform.Find("Parent").gameObject;
		Button("ResumeButton", pause, ui, "ClosePauseMenu");
		Button("QuitButton", pause, ui, "OnPauseMenuQuitClick");
		Button("RestartButton", pause, ui, "OnPauseMenuRestartClick");
		main.sfxCheck = Switch("SfxCheck", pause, ui, "OnActivateSFX");
		main.bgmCheck = Switch("BgmCheck", pause, ui, "OnActivateBGM");

		GameObject win = main.winPanel.transform.Find("Parent").gameObject;
		main.bigStar.SetActive(false);
		main.starLeft.SetActive(false);
		main.starRight.SetActive(false);
		Widget<UISprite>("Background", Button("ContinueButton", win, ui, "OnWinContinueButton"));
		Button("RestartButton", win, ui, "OnWinRestartLevelButton");
		Widget<UISprite>("vicText", win);
		main.btShop.transform.parent.gameObject.AddComponent<GoToScene>().ToScene = "Shop";
		main.btTech.transform.parent.gameObject.AddComponent<GoToScene>().ToScene = "Technic";
		main.btHero.transform.parent.gameObject.AddComponent<GoToScene>().ToScene = "Hero";
		UIButtonMessage shop = main.failPanel.transform.Find("Parent/ShopButton").gameObject.AddComponent<UIButtonMessage>();
		shop.target = ui;
		shop.functionName = "OnGoShopClick";

		main.winBossPanel = Panel("WinBossPanel", ui);
		Widget<UISprite>("Background", Button("ContinueButton", main.winBossPanel.transform.Find("Parent").gameObject, ui, "OnWinContinueButton"));
		main.winCountLabel = Widget<UILabel>("WinCount", main.winBossPanel);
		main.timeCostLabel = Widget<UILabel>("TimeCost", main.winBossPanel);
		main.winBossBonusPanel = Panel("WinBossBonusPanel", ui);
		Child("gem", main.winBossBonusPanel, false).AddComponent<UISprite>();
		Child("No", main.winBossBonusPanel, false).AddComponent<UILabel>();
		main.showBonus = new GameObject[3];
		for(int i = 0; i < 3; i++)
			main.showBonus[i] = Child("ShowBonus" + i, ui, false);

		main.bossShow = Banner("BossShow", "Show", ui);
		main.bossKill = Banner("BossKill", "Kill", ui);
		Child("No", main.bossKill.transform.Find("Kill").gameObject, false).AddComponent<UILabel>();

		main.smallShop = Panel("SmallShop", ui);
		GameObject smallShop = ShopScreen(main.smallShop.transform.Find("Parent").gameObject).gameObject;
		Button("CloseButton", smallShop, smallShop, "CloseSmallShop");
		smallShop.SetActive(true);
		main.heroSelector = Panel("HeroSelector", ui);
		main.startGiftWin = Offer("StartGiftWin", ui, "BuyStartGift", "CloseGiftWin");
		main.noCDWin = Offer("NoCDWin", ui, "BuyNoCD", "CloseNoCDWin");
		main.recoverWin = Offer("RecoverWin", ui, "BuyRecover", "CloseRecoverWin");
		ui.tag = "GameMainUI";
		GameObject pay = new GameObject("PayManager");
		pay.SetActive(false);
		PayManager manager = pay.AddComponent<PayManager>();
		manager.sTag = "GameMainUI";
		manager.sFunc = "OnPBack";
		pay.SetActive(true);
	}

	// A checkbox of the pause menu that tells the HUD its state.
	static UICheckbox Switch(string name, GameObject parent, GameObject receiver, string function)
	{
		UICheckbox check = Widget<UICheckbox>(name, parent);
		check.eventReceiver = receiver;
		check.functionName = function;
		return check;
	}

	// A hidden banner whose picture slides in ("move") and out ("moveout").
	static GameObject Banner(string name, string picture, GameObject parent)
	{
		GameObject banner = Child(name, parent, false);
		GameObject show = Widget<UISprite>(picture, banner).gameObject;
		show.AddComponent<iTweenEvent>().tweenName = "move";
		show.AddComponent<iTweenEvent>().tweenName = "moveout";
		return banner;
	}

	// A shut offer window with its buy and close buttons.
	static GameObject Offer(string name, GameObject ui, string buy, string close)
	{
		GameObject window = Panel(name, ui);
		GameObject parent = window.transform.Find("Parent").gameObject;
		Button("BuyButton", parent, ui, buy);
		Button("CloseButton", parent, ui, close);
		return window;
	}
}
