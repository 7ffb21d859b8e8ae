// The start: plays the engine's part from the title through the menus into a battle. It builds the
// scenes' objects with the game's own classes (as the engine would load them, inspector fields set),
// runs frames, clicks (through the first battle's tutorial where it runs), and prints each scene
// reached, the hint shown on the way and the battle's HUD.
using System;
using UnityEngine;

public static partial class Example
{
	public static readonly string[] Hints = { "Upgrade towers between battles.", "Heroes can be moved by tapping them." };

	public static void Main()
	{
		AddScenes();
		Application.LoadLevel("MainTitle");
		Host.Run(1f);
		Console.WriteLine("Scene: " + Application.loadedLevelName + ", gems: " + PlayerData.instance.gems + ", level: " + PlayerData.instance.currentLevel);
		Press("BeginButton");
		Host.Frame();
		Console.WriteLine("Hint: " + string.Join(" | ", GUI.shown.FindAll(s => Array.IndexOf(Hints, s) >= 0)));
		Host.Run(1f);
		Console.WriteLine("Scene: " + Application.loadedLevelName + ", fading: " + FadeAnim.isFading);
		Go("Level1");
		// The first region's sub-levels open once its intro has been seen (a save kept from an earlier run may have it).
		if(GameObject.Find("FightButton") == null)
		{
			Go("Map0");
			Go("SkipComic");
		}
		Press("Map2");
		Press("FightButton");
		Host.Run(2.5f);
		// The first battle's tutorial runs on a new save and just after the intro comic.
		if(DialogUIManager.Instance.IsShowing)
		{
			Tutorial();
			CallWave();
		}
		else
			Host.Run(28.5f);
		PrintHud();
		Host.Run(33f);
		PrintHud();
		Console.WriteLine("Won: " + GameMainUI2.Instance.winPanel.activeSelf);
	}

	// Does each step the tutorial asks for: closes its dialog and the view's info, builds the arrow tower
	// on the first platform from the ring, calls the first wave, arms the two skills it shows, doubles
	// the speed and back, pauses and resumes (from then on the player calls each wave).
	static void Tutorial()
	{
		DynamicGuide guide = (DynamicGuide)UnityEngine.Object.FindObjectOfType(typeof(DynamicGuide));
		Press("DialogUIManager/Panel/CloseButton");
		Host.Run(3f);
		Press("UI Root/GameMainUI2/InfoView/Parent/CloseButton");
		Host.Run(0.5f);
		Camera camera = Camera.main;
		Vector3 platform = camera.ViewportToScreenPoint(camera.WorldToViewportPoint(guide.firstPlatform.transform.position));
		Host.Click(new Vector2(platform.x, platform.y));
		Host.Run(0.5f);
		Rect arrow = GameCircleMenu.instance.cat.buttonList[1].viewRectangle;
		for(int i = 0; i < 2; i++)
			Host.Click(new Vector2(arrow.x + arrow.width / 2, Screen.height - (arrow.y + arrow.height / 2)));
		Host.Run(2.1f);
		CallWave();
		Host.Run(10.8f);
		for(int i = 0; i < 2; i++)
		{
			guide.Skills[i].SendMessage("OnClick");
			Host.Run(5f);
		}
		Host.Run(5f);
		for(int i = 0; i < 2; i++)
		{
			guide.fastBt.SendMessage("OnClick");
			Host.Frame();
		}
		guide.pauseBt.SendMessage("OnClick");
		Host.Frame();
		Press("ResumeButton");
		Console.WriteLine("Tutorial done: " + (PlayerData.instance.Guide[0] == 1));
	}

	// Calls the next wave early: the first tap on its spawn button shows the bonus, the second calls it.
	static void CallWave()
	{
		for(int i = 0; i < 2; i++)
		{
			SpawnManager.instance.AllSpawnButton[0].transform.Find("Button").SendMessage("OnClick");
			Host.Frame();
		}
	}

	// Clicks a button and prints the scene reached a second later.
	static void Go(string button)
	{
		Press(button);
		Host.Run(1f);
		Console.WriteLine("Scene: " + Application.loadedLevelName);
	}

	static void PrintHud()
	{
		GameMainUI2 hud = GameMainUI2.Instance;
		Console.WriteLine("Scene: " + Application.loadedLevelName + ", life " + hud.heartLabel.text + ", money " + hud.moneyLabel.text + ", wave " + hud.waveLabel.text);
	}

	/// <summary>The scenes in build order; the title is index 0.</summary>
	public static void AddScenes()
	{
		Host.AddScene("MainTitle", BuildTitle);
		Host.AddScene("Story", BuildStory);
		Host.AddScene("WorldMap", BuildWorldMap);
		Host.AddScene("LevelDetail", BuildLevelDetail);
		Host.AddScene("Intro", BuildComic);
		Host.AddScene("Level1_1", BuildFirstBattle);
		AddStoryScenes();
		Host.AddScene("Hazards", BuildHazards);
		Host.AddScene("Level5_1", BuildTimedBattle);
		Host.AddScene("Shop", BuildShop);
		Host.AddScene("Hero", BuildHero);
		Host.AddScene("Technic", BuildTechnic);
		Host.AddScene("Baike", BuildEncyclopedia);
		Host.AddScene("Achievements", BuildAchievements);
	}

	// The prefabs of the battle scene, as its inspector holds them (inactive, spawned from the pool).
	public static PathTD BattlePath;
	public static PlatformTD BattlePlatform;
	public static UnitCreep BattleCreep;
	public static UnitTower BattleTower;
	public static GroundTrap BattleTrap;

	/// <summary>A battle: the save, the camera, the score keeper (20 lives, 300 money) with the technics,
	/// the level's settings (waves come by themselves after 30 s), a path of three waypoints, a build
	/// platform beside it, the spawn manager with two small waves, the screen skills, the ring menu, the
	/// HUD, and the prefabs of an arrow tower with its arrow, a creep (50 HP, speed 2, worth 10), a
	/// ground trap and a spawn button.</summary>
	public static void BuildBattle()
	{
		BuildPlayerData();
		GameObject camera = new GameObject("Main Camera") { tag = "MainCamera" };
		camera.transform.position = new Vector3(10, 30, -10);
		camera.transform.rotation = Quaternion.Euler(60, 0, 0);
		camera.AddComponent<Camera>();
		camera.AddComponent<MouseOrbit>().target = new GameObject("CamCenter") { tag = "CamCenter" }.transform;
		camera.AddComponent<TouchCamera>();

		GameObject control = new GameObject("GameControl");
		control.AddComponent<GameControl>().playerLife = 20;
		control.AddComponent<ResourceManager>().startMoney = 300;
		TechnicManager technic = control.AddComponent<TechnicManager>();
		technic.ArrowTech = Technics();
		technic.CannonTech = Technics();
		technic.MagicTech = Technics();
		technic.BarrackTech = Technics();
		control.AddComponent<UI>();
		LevelConfiger config = control.AddComponent<LevelConfiger>();
		config.AutoSpawnTime = 30;
		config.ArrowLock = new int[7];
		config.PaoLock = new int[7];
		config.MagicLock = new int[7];
		config.BarrackLock = new int[7];

		BattlePath = new GameObject("Path").AddComponent<PathTD>();
		BattlePath.ࡉ = new[] { Point(0, 0), Point(20, 0), Point(20, 20) };
		BattlePlatform = new GameObject("Platform").AddComponent<PlatformTD>();
		BattlePlatform.transform.position = new Vector3(10, 0, 4);
		BattlePlatform.gameObject.AddComponent<BoxCollider>();

		GameObject arrow = Prefab("Arrow");
		arrow.AddComponent<ShootObject>();
		GameObject tower = Prefab("ArrowTower");
		BattleTower = tower.AddComponent<UnitTower>();
		BattleTower.towerClass = _TowerClass.Arrow;
		BattleTower.baseStat = new TowerStat { cost = new[] { 70 }, damage = 10, cooldown = 1, range = 8 };
		BattleTower.turretObject = new GameObject("Turret").transform;
		BattleTower.turretObject.parent = tower.transform;
		BattleTower.shootPoint = BattleTower.turretObject;
		BattleTower.towerPos = BattleTower.turretObject;
		BattleTower.shootObject = arrow;
		control.AddComponent<BuildManager>().towers = new[] { BattleTower };

		GameObject creep = Prefab("Creep");
		creep.tag = "Enemy";
		creep.AddComponent<SphereCollider>();
		creep.AddComponent<Rigidbody>();
		BattleCreep = creep.AddComponent<UnitCreep>();
		BattleCreep.moveSpeed = 2;
		BattleCreep.HPAttribute.fullHPDefault = 50;
		BattleCreep.value = new[] { 10 };
		BattleCreep.animationBody = creep;
		BattleCreep.animationMove = new AnimationClip { name = "walk", length = 1f, wrapMode = WrapMode.Loop };
		BattleCreep.animationDead = new AnimationClip { name = "die", length = 0.5f };

		GameObject trap = Prefab("GroundTrap");
		trap.AddComponent<SphereCollider>().isTrigger = true;
		Animation trapAnimation = trap.AddComponent<Animation>();
		BattleTrap = trap.AddComponent<GroundTrap>();
		BattleTrap.open = new AnimationClip { name = "open" };
		BattleTrap.close = new AnimationClip { name = "close" };
		trapAnimation.AddClip(BattleTrap.open, "open");
		trapAnimation.AddClip(BattleTrap.close, "close");
		BattleTrap.trapA = new AudioClip { name = "trap" };

		GameObject hud = new GameObject("UI Root");
		hud.AddComponent<UICamera>();
		NGUINotify notify = Widget<NGUINotify>("Notify", hud);
		notify.grid = Widget<UIGrid>("Grid", notify.gameObject);
		notify.labels = new[] { Widget<UILabel>("Message", notify.grid.gameObject) };
		notify.labels[0].gameObject.AddComponent<TweenColor>();

		GameObject spawnButton = Prefab("SpawnButton");
		spawnButton.AddComponent<SpawnButton>();
		spawnButton.AddComponent<AttatchUITo3D>();
		Widget<UISprite>("bg", spawnButton);
		Widget<UISprite>("Circle", spawnButton).gameObject.AddComponent<TweenAlpha>().enabled = false;
		Widget<UILabel>("Label", spawnButton);
		GameObject button = Widget<UIButton>("Button", spawnButton).gameObject;
		button.AddComponent<UIButtonMessage>().functionName = "OnButtonClick";
		button.AddComponent<iTweenEvent>();
		Widget<UISprite>("Background", button);
		SpawnManager spawn = new GameObject("SpawnManager").AddComponent<SpawnManager>();
		spawn.defaultPath = BattlePath;
		spawn.SpawnButtonPrefab = spawnButton;
		spawn.SpawnButtonParent = hud.transform;
		spawn.waves = new[] { Wave(3, 20), Wave(2, 30) };

		ScreenSkillManager skills = new GameObject("ScreenSkill").AddComponent<ScreenSkillManager>();
		skills.items = new ScreenSkillItem[5];
		skills.cdCircles = new UISprite[5];
		skills.icons = new GameObject[5];
		for(int i = 0; i < 5; i++)
		{
			skills.items[i] = new ScreenSkillItem { id = i, cooldown = 10, buffPrefabs = new GameObject[0] };
			skills.cdCircles[i] = Widget<UISprite>("Circle" + i, hud);
			skills.icons[i] = Widget<UISprite>("Icon" + i, skills.cdCircles[i].gameObject).gameObject;
		}
		skills.messageItems = new string[40];

		CircularMenu menu = Widget<CircularMenu>("CircularMenu", hud);
		menu.menuCategories.Add(new CircularMenuCategory(menu));
		Widget<GameCircleMenu>("GameCircleMenu", hud).menu = menu;

		GameMainUI2 main = Widget<GameMainUI2>("GameMainUI2", hud);
		main.heartLabel = Widget<UILabel>("Heart", hud);
		main.moneyLabel = Widget<UILabel>("Money", hud);
		main.waveLabel = Widget<UILabel>("Wave", hud);
		main.waveSlider = Widget<UISlider>("WaveSlider", hud);
		main.speedLabel = Widget<UILabel>("Speed", Widget<UISprite>("SpeedButton", hud).gameObject);
		Widget<UISprite>("Cir", main.speedLabel.transform.parent.gameObject);
		Widget<UISprite>("Background", main.speedLabel.transform.parent.gameObject);
		main.skillPanel = Widget<UIPanel>("SkillPanel", hud).gameObject;
		main.subTitleParent = Widget<UIPanel>("SubTitles", hud).gameObject;
		main.pauseMenu = Panel("PauseMenu", hud);
		main.winPanel = Panel("WinPanel", hud);
		main.failPanel = Panel("FailPanel", hud);
		Widget<UIButton>("ShopButton", main.failPanel.transform.Find("Parent").gameObject);
		Widget<UISprite>("Spark", main.failPanel.transform.Find("Parent").gameObject);
		main.winBonusPanel = Panel("WinBonusPanel", hud);
		Widget<UILabel>("No", main.winBonusPanel);
		main.bigStar = Widget<UISprite>("BigStar", main.winPanel).gameObject;
		main.starLeft = Widget<UISprite>("StarLeft", main.winPanel).gameObject;
		main.starRight = Widget<UISprite>("StarRight", main.winPanel).gameObject;
		main.killLabel = Widget<UILabel>("Kill", main.winPanel);
		main.dieLabel = Widget<UILabel>("Die", main.winPanel);
		main.escapeLabel = Widget<UILabel>("Escape", main.winPanel);
		main.btShop = Widget<UISprite>("Shop", Widget<UIButton>("ShopButton", main.winPanel).gameObject);
		main.btTech = Widget<UISprite>("Tech", Widget<UIButton>("TechButton", main.winPanel).gameObject);
		main.btHero = Widget<UISprite>("Hero", Widget<UIButton>("HeroButton", main.winPanel).gameObject);
		main.trapLabel = Widget<UILabel>("Trap", hud);
		main.eleckLabel = Widget<UILabel>("Eleck", hud);
		main.stormLabel = Widget<UILabel>("Storm", hud);
		main.gemText = Widget<UILabel>("Gems", hud);
		ScreenSkills(camera, hud, skills, main, spawn);
		BuildBattleFlow(main);
		Building(control.GetComponent<GameControl>(), hud, main, skills);
		BuildDiscovery(hud);
		Heroes(hud, main, skills);
	}

	static Wave Wave(int count, int gain)
	{
		return new Wave { subWaves = new[] { new SubWave { unit = BattleCreep.gameObject, count = count, interval = 1 } }, waveInterval = 5, resourceGain = new[] { gain } };
	}

	// A pop-up panel, shut, whose "Parent" plays its opening tween.
	static GameObject Panel(string name, GameObject parent)
	{
		GameObject panel = Widget<UIPanel>(name, parent).gameObject;
		Widget<iTweenEvent>("Parent", panel);
		panel.SetActive(false);
		return panel;
	}

	static T Widget<T>(string name, GameObject parent) where T : Component
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go.AddComponent<T>();
	}

	static TechnicItem[] Technics()
	{
		TechnicItem[] items = new TechnicItem[5];
		for(int i = 0; i < items.Length; i++)
			items[i] = new TechnicItem { level = i + 1 };
		return items;
	}

	static Transform Point(float x, float z)
	{
		Transform point = new GameObject("Waypoint").transform;
		point.position = new Vector3(x, 0, z);
		return point;
	}

	static GameObject Prefab(string name)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		return go;
	}

	static void BuildTitle()
	{
		if(FadeAnim.Instance == null)
			BuildFade();
		BuildPlayerData();
		new GameObject("ClickToStart").AddComponent<ClickToScene>();
		BuildTitleMenu();
		BuildOnline();
	}

	/// <summary>The save: the default in the "PlayerData" data file, under the key "game-common-data",
	/// kept in PlayerPrefs as "DTP".</summary>
	public static PlayerData BuildPlayerData()
	{
		GameObject go = new GameObject("PlayerData");
		go.SetActive(false);
		PlayerData data = go.AddComponent<PlayerData>();
		data.tasset = Resources.Load<TextAsset>("PlayerData");
		data.commondata = "game-common-data";
		data.DTP = "DTP";
		go.SetActive(true);
		return data;
	}

	static void BuildStory()
	{
		GameObject skip = new GameObject("SkipButton");
		skip.SetActive(false);
		skip.AddComponent<GoToScene>().ToScene = "WorldMap";
		skip.SetActive(true);
		BuildStoryControl();
	}

	/// <summary>The fade object "SwitchControl": FadeAnim and its one-second "FadeAnim" clip, whose
	/// events call AnimationMiddle half-way and AnimationEnd at the end.</summary>
	public static FadeAnim BuildFade()
	{
		GameObject go = new GameObject("SwitchControl");
		go.SetActive(false);
		AnimationClip clip = new AnimationClip { name = "FadeAnim", length = 1f };
		clip.AddEvent(new AnimationEvent { time = 0.5f, functionName = "AnimationMiddle" });
		clip.AddEvent(new AnimationEvent { time = 1f, functionName = "AnimationEnd" });
		Animation animation = go.AddComponent<Animation>();
		animation.playAutomatically = false;
		animation.AddClip(clip, "FadeAnim");
		FadeAnim fade = go.AddComponent<FadeAnim>();
		fade.hints = Hints;
		fade.black = new Texture { name = "black" };
		fade.loadingT = new Texture { name = "loading" };
		fade.frame = new Texture[0];
		fade.color = Color.black;
		go.SetActive(true);
		return fade;
	}
}
