// The start: plays the engine's part for the game's first screen. It builds the scenes' objects
// with the game's own classes (as the engine would load them, inspector fields set), runs frames,
// clicks, and prints the scene that was loaded and the hint shown on the way.
using System;
using UnityEngine;

public static class Example
{
	public static readonly string[] Hints = { "Upgrade towers between battles.", "Heroes can be moved by tapping them." };

	public static void Main()
	{
		AddScenes();
		Application.LoadLevel("MainTitle");
		Host.Run(1f);
		Console.WriteLine("Scene: " + Application.loadedLevelName + ", gems: " + PlayerData.instance.gems + ", level: " + PlayerData.instance.currentLevel);
		Host.Click(new Vector2(Screen.width / 2, Screen.height / 2));
		Host.Run(1f);
		Console.WriteLine("Scene: " + Application.loadedLevelName);
		GameObject.Find("SkipButton").SendMessage("OnClick");
		Host.Frame();
		Console.WriteLine("Hint: " + string.Join(" | ", GUI.shown.FindAll(s => Array.IndexOf(Hints, s) >= 0)));
		Host.Run(1f);
		Console.WriteLine("Scene: " + Application.loadedLevelName + ", fading: " + FadeAnim.isFading);
	}

	/// <summary>The scenes in build order; the title is index 0.</summary>
	public static void AddScenes()
	{
		Host.AddScene("MainTitle", BuildTitle);
		Host.AddScene("Story", BuildStory);
		Host.AddScene("WorldMap", () => new GameObject("WorldMapRoot"));
		Host.AddScene("Level1_1", BuildBattle);
	}

	// The prefabs of the battle scene, as its inspector holds them (inactive, spawned from the pool).
	public static PathTD BattlePath;
	public static PlatformTD BattlePlatform;
	public static UnitCreep BattleCreep;
	public static UnitTower BattleTower;
	public static GroundTrap BattleTrap;

	/// <summary>A battle: the save, the score keeper (20 lives, 300 money) with the technics, a path of
	/// three waypoints, a build platform beside it, and the prefabs of an arrow tower with its arrow, a
	/// creep (50 HP, speed 2, worth 10) and a ground trap.</summary>
	public static void BuildBattle()
	{
		BuildPlayerData();
		GameObject control = new GameObject("GameControl");
		control.AddComponent<GameControl>().playerLife = 20;
		control.AddComponent<ResourceManager>().startMoney = 300;
		TechnicManager technic = control.AddComponent<TechnicManager>();
		technic.ArrowTech = Technics();
		technic.CannonTech = Technics();
		technic.MagicTech = Technics();
		technic.BarrackTech = Technics();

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
		BattleTower.shootObject = arrow;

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
