// The story of the start: the intro comic (for the scene "Intro"), the story scene's StoryControl, the
// battles whose level scripts play their scripted beats, a battle that opens with its level-start
// dialog, the first battle with its tutorial, and the builders that give a battle its dialog boxes and
// the cinematic camera. The dialog tables are the data files under OOForm/Dialog.
using UnityEngine;

public static partial class Example
{
	/// <summary>The story's scenes, after the start's own ones.</summary>
	static void AddStoryScenes()
	{
		Host.AddScene("Level1_5", BuildLevel1_5);
		Host.AddScene("Level2_1", BuildLevel2_1);
		Host.AddScene("Level2_4", BuildLevel2_4);
		Host.AddScene("Level2_5", BuildLevel2_5);
		Host.AddScene("Level3_3", BuildLevel3_3);
		Host.AddScene("Level3_4", BuildLevel3_4);
		Host.AddScene("Level4_1", BuildLevel4_1);
		Host.AddScene("Level6_1", BuildLevel6_1);
		Host.AddScene("Level2_2", BuildLevel2_2);
	}

	/// <summary>The intro comic: pages "0".."4" under "Pages", shown in the groups "0,1", "2" and "3,4"
	/// (the first group at once); each page fades in its colour over 2 s (the first page of a group
	/// then tells the comic it is finished), fades out by its alpha tween, and all but page 2 have a
	/// scale tween. A tap area and a skip button.</summary>
	static void BuildComic()
	{
		if(FadeAnim.Instance == null)
			BuildFade();
		BuildPlayerData();
		GameObject go = new GameObject("ComicUI");
		ComicUI comic = go.AddComponent<ComicUI>();
		comic.pageParent = Widget<UIPanel>("Pages", go).gameObject;
		comic.pageGroup = new[] { "0,1", "2", "3,4" };
		for(int i = 0; i < 5; i++)
		{
			GameObject page = Widget<UISprite>(i.ToString(), comic.pageParent).gameObject;
			TweenColor fadeIn = page.AddComponent<TweenColor>();
			fadeIn.duration = 2f;
			fadeIn.from = Color.black;
			if(i == 0 || i == 2 || i == 3)
			{
				fadeIn.eventReceiver = go;
				fadeIn.callWhenFinished = "Finished";
			}
			if(i != 2)
				page.AddComponent<TweenScale>().to = new Vector3(1.1f, 1.1f, 1f);
			page.AddComponent<TweenAlpha>().enabled = false;
			page.SetActive(i < 2);
		}
		Button("TapArea", go, go, "OnTapOnce");
		Button("SkipComic", go, go, "SkipToGame");
	}

	/// <summary>The story scene's StoryControl: its clip starts the intro sequence at 0.1 s and opens the
	/// story dialog at 1.5 s; the sequence (10 s long) stops itself at 3 s; the dialog's last line
	/// sends ToNextLevel.</summary>
	static void BuildStoryControl()
	{
		if(FadeAnim.Instance == null)
			BuildFade();
		GameObject go = new GameObject("StoryControl");
		go.SetActive(false);
		StoryControl story = go.AddComponent<StoryControl>();
		story.intro = new GameObject("Intro").AddComponent<USSequencer>();
		USStopSequenceEvent stop = Widget<USStopSequenceEvent>("Stop", story.intro.gameObject);
		stop.FireTime = 3f;
		stop.clk = story.intro;
		AnimationClip clip = new AnimationClip { name = "Story", length = 2f };
		clip.AddEvent(new AnimationEvent { time = 0.1f, functionName = "StartIntro" });
		clip.AddEvent(new AnimationEvent { time = 1.5f, functionName = "ShowNextDialog" });
		go.AddComponent<Animation>().clip = clip;
		BuildDialogs(null, false, new[] { "Story" }, go);
		go.SetActive(true);
	}

	/// <summary>Map 1's last battle (DialogMsgLv1): at the start of wave 5 the camera shakes, the fire
	/// shows, and Fan Kuai and Chen Ping come; dialog 2 ends with FinishStory, which builds a tower on
	/// the second platform and sends the two heroes to their places.</summary>
	static void BuildLevel1_5()
	{
		GameObject go = new GameObject("DialogMsgLv1");
		StoryBattle(5, go, null, null, "Level1_5");
		iTweenEvent shake = Camera.main.gameObject.AddComponent<iTweenEvent>();
		shake.tweenName = "shake";
		shake.type = iTweenEvent.TweenType.ShakePosition;
		shake.vector = new Vector3(0.5f, 0.5f, 0f);
		DialogMsgLv1 script = go.AddComponent<DialogMsgLv1>();
		script.liubang = StoryHero("LiuBang", new Vector3(4, 0, 2), true);
		script.fankuai = StoryHero("FanKuai", new Vector3(18, 0, -2), false);
		script.chenping = StoryHero("ChenPing", new Vector3(18, 0, -3), false);
		script.initPos = new[] { new Vector3(12, 0, 2), new Vector3(16, 0, 2) };
		script.firefx = new GameObject("Fire");
		script.firefx.SetActive(false);
		PlatformTD platform = new GameObject("Platform2").AddComponent<PlatformTD>();
		platform.transform.position = new Vector3(14, 0, 4);
		platform.gameObject.AddComponent<BoxCollider>();
		AutoBuildTower auto = platform.gameObject.AddComponent<AutoBuildTower>();
		auto.autoStart = false;
		auto.buildPos = platform.transform;
		auto.towerID = 0;
		auto.toLevel = 1;
		script.towers = new[] { auto };
	}

	/// <summary>Map 2's first battle (DialogMsgLv2): clearing wave 0 opens dialog 1 (skippable), clearing
	/// wave 2 dialog 2, both in slow motion that their last line's ResetTimeScale ends.</summary>
	static void BuildLevel2_1()
	{
		GameObject go = new GameObject("DialogMsgLv2");
		StoryBattle(4, go, null, "Level2_1", "Level2_1");
		go.AddComponent<DialogMsgLv2>();
	}

	/// <summary>Xiang Zhuang's sword dance (DialogMsgLv2_4): clearing wave 0 plays his sequence (10 s),
	/// whose event opens dialog 0 at 2 s; the line of dialog 0 that sends DestroyAllTower fells the
	/// towers and opens dialog 1, whose FinishStory plays the sequence on.</summary>
	static void BuildLevel2_4()
	{
		GameObject go = new GameObject("DialogMsgLv2_4");
		DialogUniversal beats = StoryBattle(1, go, "Level2_4", "Level2_4_1");
		USSequencer dance = new GameObject("XiangZhuang").AddComponent<USSequencer>();
		USSendMessageEvent talk = Widget<USSendMessageEvent>("OpenDialog", dance.gameObject);
		talk.FireTime = 2f;
		talk.receiver = beats.gameObject;
		talk.action = "StartDialogByID";
		go.AddComponent<DialogMsgLv2_4>().xzSeq = dance;
	}

	/// <summary>Xiang Zhuang comes back (DialogMsgLv2_xzShow): at the start of wave 7 his particles
	/// play, he shows for a second and dialog 0 opens in slow motion.</summary>
	static void BuildLevel2_5()
	{
		GameObject go = new GameObject("DialogMsgLv2_xzShow");
		StoryBattle(7, go, "Level2_5");
		DialogMsgLv2_xzShow script = go.AddComponent<DialogMsgLv2_xzShow>();
		script.xzObj = new GameObject("XiangZhuang");
		script.xzObj.SetActive(false);
		script.xzPar = new GameObject("XiangZhuangFx").AddComponent<ParticleSystem>();
		script.xzPar.gameObject.SetActive(false);
	}

	/// <summary>Guards take the walls (DialogMsgLv3_3): at the start of wave 3 two guard towers come
	/// and dialog 1 opens in slow motion.</summary>
	static void BuildLevel3_3()
	{
		GameObject go = new GameObject("DialogMsgLv3_3");
		StoryBattle(3, go, null, "Level3_3");
		go.AddComponent<DialogMsgLv3_3>().gjs = new[] { StoryGuard(new Vector3(6, 0, 4)), StoryGuard(new Vector3(14, 0, 4)) };
	}

	/// <summary>More guards (DialogMsgLv3_4): the same at the start of wave 7.</summary>
	static void BuildLevel3_4()
	{
		GameObject go = new GameObject("DialogMsgLv3_4");
		StoryBattle(7, go, null, "Level3_4");
		go.AddComponent<DialogMsgLv3_4>().gjs = new[] { StoryGuard(new Vector3(16, 0, 8)) };
	}

	/// <summary>The fog (DialogMsgLv4_1): at the start of wave 13 the fog comes and the zoom is locked;
	/// 5 s on Lü Zhi's banner goes, 3 s later dialog 0 opens; its FinishStory unlocks the zoom.</summary>
	static void BuildLevel4_1()
	{
		GameObject go = new GameObject("DialogMsgLv4_1");
		StoryBattle(13, go, "Level4_1");
		DialogMsgLv4_1 script = go.AddComponent<DialogMsgLv4_1>();
		script.dFog = new GameObject("Fog");
		script.dFog.SetActive(false);
		script.lvzhi = new GameObject("LvZhi");
	}

	/// <summary>The bamboo (DialogMsgLv6_1): at the start of wave 4 the bamboo falls across the road.
	/// Wave 5 is the boss (BuildBoss): it casts lightning, a tower stun, a dash and a grab, and may
	/// stomp (20 damage, hitting back and throwing up for 0.5 s, burning 5 each 0.5 s for 1 s) or grab
	/// (20 damage, caught after 0.2 s, dropped 0.8 s on), each at 3 in 10; its entrance the cinematic
	/// camera shows (BossShowCamera). The level opens with the boss guide, which holds the camera
	/// until its close button.</summary>
	static void BuildLevel6_1()
	{
		GameObject go = new GameObject("DialogMsgLv6_1");
		StoryBattle(4, go);
		GameObject guide = Widget<BossGuideUI>("BossGuide", GameMainUI2.Instance.gameObject).gameObject;
		Button("CloseButton", guide, guide, "Close");
		SpecialAttackItem stomp = BossAttack("stomp");
		stomp.damage = 20;
		stomp.hitBack.duration = stomp.hitFly.duration = 0.5f;
		stomp.dotEffect = new Dot { damage = 5, interval = 0.5f, duration = 1 };
		SpecialAttackItem grab = BossAttack("grab");
		grab.damage = 20;
		grab.catchFX.useCatch = true;
		grab.catchFX.catchTime = 0.2f;
		grab.catchFX.dropTime = 0.8f;
		stomp.chance = grab.chance = 0.3f;
		GameObject boss = BuildBoss(new[] { stomp, grab }, "YBEleck", "HXStunTower", "YBCatchHero", "HXCatchHero").gameObject;
		boss.AddComponent<Animation>().AddClip(new AnimationClip { name = "attack", length = 1f }, "attack");
		boss.AddComponent<BossShowCamera>().sfx = new AudioClip { name = "roar" };
		SpawnManager.instance.waves = new[] { Wave(1, 10), Wave(1, 10), Wave(1, 10), Wave(1, 10),
			new Wave { subWaves = new[] { new SubWave { unit = boss, count = 1, interval = 1 } }, waveInterval = 5, resourceGain = new[] { 50 } } };
		DialogMsgLv6_1 script = go.AddComponent<DialogMsgLv6_1>();
		script.bamboo = new GameObject("Bamboo");
		iTweenEvent fall = script.bamboo.AddComponent<iTweenEvent>();
		fall.tweenName = "falldown";
		fall.vector = new Vector3(12, 0, 3);
	}

	/// <summary>A battle that opens with its level-start dialog, then offers the start gift and shows
	/// the new tower.</summary>
	static void BuildLevel2_2()
	{
		BuildBattle();
		BuildMovieCamera();
		GameMainUI2 main = GameMainUI2.Instance;
		main.EnableTowerPanel = Panel("EnableTowerPanel", main.gameObject);
		BuildDialogs("Level2_2", true, new string[0], null, StoryHud());
	}

	/// <summary>The first battle: the start's battle with its tutorial (DynamicGuide), which runs by
	/// itself on a save that has not finished it (or just after the intro comic) and opens the
	/// level-start dialog itself: the guide's hints, the arrow at the first platform and the road (its
	/// colour tween), the skill slots with their arrows and glows, the pause and speed buttons with
	/// their hints, the view's info with its close button, and the arrow tower to build.</summary>
	static void BuildFirstBattle()
	{
		BuildBattle();
		BuildMovieCamera();
		GameMainUI2 main = GameMainUI2.Instance;
		GameObject[] hud = StoryHud(true);
		BuildDialogs("Level1_1", false, new string[0], null, hud);

		GameObject go = new GameObject("DynamicGuide");
		go.SetActive(false);
		DynamicGuide guide = go.AddComponent<DynamicGuide>();
		guide.SkillBar = hud[0];
		guide.TopRightBar = hud[1];
		guide.pauseBt = hud[1].transform.Find("PauseButton").gameObject;
		guide.fastBt = main.speedLabel.transform.parent.gameObject;
		guide.pauseCloseBt = main.pauseMenu.transform.Find("Parent/ResumeButton").gameObject;
		StoryHints(guide.pauseCloseBt, "Cir");
		string[] slots = { "BMagic1", "BMagic2", "SMagic1", "SMagic2", "SMagic3" };
		guide.Skills = new GameObject[5];
		for(int i = 0; i < 5; i++)
			guide.Skills[i] = hud[0].transform.Find("MagicPanel/" + slots[i]).gameObject;
		guide.infos = new[] { Panel("InfoSpawn", main.gameObject), Panel("InfoView", main.gameObject) };
		UIButtonActivate close = Widget<UIButtonActivate>("CloseButton", guide.infos[1].transform.Find("Parent").gameObject);
		close.target = guide.infos[1];
		close.state = false;
		guide.arrowPoint = new GameObject("ArrowPoint");
		guide.arrowPoint.SetActive(false);
		guide.arrowRoad = new GameObject("ArrowRoad");
		guide.arrowRoad.SetActive(false);
		guide.road = new GameObject("Road");
		guide.road.AddComponent<Renderer>().sharedMaterial = new Material { name = "road", color = Color.gray };
		iTweenEvent glow = guide.road.AddComponent<iTweenEvent>();
		glow.type = iTweenEvent.TweenType.ColorTo;
		glow.color = Color.yellow;
		glow.loopType = iTween.LoopType.pingPong;
		guide.TC = Camera.main.GetComponent<TouchCamera>();
		guide.cameraCenter = Camera.main.GetComponent<MouseOrbit>().target;
		guide.platformParent = new GameObject("Platforms");
		BattlePlatform.transform.parent = guide.platformParent.transform;
		guide.firstPlatform = BattlePlatform.gameObject;
		guide.initHint = "Tap the flag to call the first wave.";
		go.SetActive(true);
	}

	/// <summary>The cinematic camera of a battle: the boss camera prefab of the battle's
	/// DynamicMovieCameraManager (a DynamicMovieCamera whose navigation flies the main camera round a
	/// circle path 3 above the unit, looking at it, after the orbit camera has placed it, with
	/// letterbox bars), the overlay camera under the
	/// main camera and the four boss-UI objects a movie hides.</summary>
	public static DynamicMovieCameraManager BuildMovieCamera()
	{
		GameObject overlay = new GameObject("OverlayCamera");
		overlay.transform.parent = Camera.main.transform;
		overlay.AddComponent<Camera>();

		GameObject prefab = Prefab("BossMovieCamera");
		ORNavigation navi = Widget<ORNavigation>("NaviRoot", prefab);
		navi.lookMode = ORLookMode.Target;
		navi.updateMode = ORUpdateMode.LateUpdate;
		navi.listeners.Add(prefab);
		ORCirclePath path = Widget<ORCirclePath>("Path0", prefab);
		path.radius = 6f;
		path.transform.localPosition = new Vector3(0, 3, 0);
		path.gameObject.AddComponent<ORPathConfig>();
		DynamicMovieCamera movie = prefab.AddComponent<DynamicMovieCamera>();
		movie.naviRoot = navi;
		movie.pathGroup = new ORPath[] { path };
		movie.blank = new Texture { name = "letterbox" };
		movie.windA = new AudioClip { name = "wind" };

		GameMainUI2 main = GameMainUI2.Instance;
		main.bossShowHideObjs = new GameObject[4];
		for(int i = 0; i < 4; i++)
			main.bossShowHideObjs[i] = Widget<UISprite>("BossHide" + i, main.gameObject).gameObject;
		DynamicMovieCameraManager.instance.DynamicBossCameraPrefab = prefab;
		return DynamicMovieCameraManager.instance;
	}

	/// <summary>The dialog boxes, as the dialog prefab holds them: the level-start box
	/// (DialogUIManager, reading startTable, opening by itself when autoStart is set) and the box of
	/// the scripted beats (DialogUniversal, reading tables by dialog number and sending each line's
	/// message to target). Each shows a portrait, a name and the text (20 letters a second), with next
	/// and close buttons, and hides the hud objects while it speaks.</summary>
	public static DialogUniversal BuildDialogs(string startTable, bool autoStart, string[] tables, GameObject target, params GameObject[] hud)
	{
		GameObject go = new GameObject("DialogUIManager");
		go.SetActive(false);
		DialogUIManager start = go.AddComponent<DialogUIManager>();
		start.autoStart = autoStart;
		start.updateInterval = 0.05f;
		start.tAsset = startTable == null ? null : Resources.Load<TextAsset>("OOForm/Dialog/" + startTable);
		start.uiPanel = DialogPanel(go, out start.leftSide, out start.rightSide);
		start.switchObjWithStory = hud;
		go.SetActive(true);

		go = new GameObject("DialogUniversal");
		go.SetActive(false);
		DialogUniversal beats = go.AddComponent<DialogUniversal>();
		beats.autoStart = false;
		beats.updateInterval = 0.05f;
		beats.messageTarget = target;
		beats.tAsset = new TextAsset[tables.Length];
		for(int i = 0; i < tables.Length; i++)
			beats.tAsset[i] = tables[i] == null ? null : Resources.Load<TextAsset>("OOForm/Dialog/" + tables[i]);
		beats.uiPanel = DialogPanel(go, out beats.leftSide, out beats.rightSide);
		beats.clostBt = beats.uiPanel.transform.Find("CloseButton").gameObject;
		beats.switchObjWithStory = hud;
		go.SetActive(true);
		return beats;
	}

	// A dialog panel: portrait "headtitle", "name", "content", the two sides the portrait stands on,
	// and the next and close buttons, which call the box's PlayNextDialogBT and CloseDialogBT.
	static UIPanel DialogPanel(GameObject box, out Transform left, out Transform right)
	{
		UIPanel panel = Widget<UIPanel>("Panel", box);
		Widget<UISprite>("headtitle", panel.gameObject);
		Widget<UILabel>("name", panel.gameObject);
		Widget<UILabel>("content", panel.gameObject);
		left = new GameObject("Left").transform;
		left.parent = panel.transform;
		left.localPosition = new Vector3(-400, 100, 0);
		right = new GameObject("Right").transform;
		right.parent = panel.transform;
		right.localPosition = new Vector3(400, 100, 0);
		Button("NextButton", panel.gameObject, box, "PlayNextDialogBT");
		Button("CloseButton", panel.gameObject, box, "CloseDialogBT");
		return panel;
	}

	// A story battle: the start's battle with the given number of one-creep waves, the cinematic
	// camera and the dialog boxes, whose beats read tables[i] as dialog i and tell the level script.
	static DialogUniversal StoryBattle(int waves, GameObject script, params string[] tables)
	{
		BuildBattle();
		Wave[] list = new Wave[waves];
		for(int i = 0; i < waves; i++)
			list[i] = Wave(1, 10);
		SpawnManager.instance.waves = list;
		BuildMovieCamera();
		return BuildDialogs(null, false, tables, script, StoryHud());
	}

	// The HUD the dialogs hide: the skill bar, whose magic slots get a hidden arrow each and, unless
	// shown, stay hidden until a dialog's end shows them, and the top right bar holding the speed
	// button (with two hidden hints) and the pause button (with its hidden circle and hint).
	static GameObject[] StoryHud(bool slotsShown = false)
	{
		GameMainUI2 main = GameMainUI2.Instance;
		foreach(Transform slot in main.skillPanel.transform.Find("MagicPanel"))
		{
			StoryHints(slot.gameObject, "Arrow");
			slot.gameObject.SetActive(slotsShown);
		}
		GameObject topRight = Widget<UIPanel>("TopRightBar", main.transform.parent.gameObject).gameObject;
		main.speedBt.transform.parent = topRight.transform;
		StoryHints(main.speedBt, "Hint", "Hint2");
		Transform pause = main.transform.Find("PauseButton");
		pause.parent = topRight.transform;
		StoryHints(pause.gameObject, "Cir", "Hint");
		return new[] { main.skillPanel, topRight };
	}

	// Hidden marks (hints, circles, arrows) under a control.
	static void StoryHints(GameObject control, params string[] names)
	{
		foreach(string name in names)
			Widget<UISprite>(name, control).gameObject.SetActive(false);
	}

	// A guard tower standing inactive on its spot until the level script calls it.
	static UnitTower StoryGuard(Vector3 position)
	{
		UnitTower guard = ((GameObject)Object.Instantiate(BattleTower.gameObject, position, Quaternion.identity)).GetComponent<UnitTower>();
		guard.name = "Guard";
		return guard;
	}

	// A hero of the story, ready to be sent where the story says (it stops to shoot, and walks where it
	// is sent; its move target is a plain unit).
	static UnitHero StoryHero(string name, Vector3 position, bool active)
	{
		GameObject go = Prefab(name);
		go.transform.position = position;
		UnitHero hero = go.AddComponent<UnitHero>();
		UnitHeroAttack attack = go.AddComponent<UnitHeroAttack>();
		attack.attackMode = _AttackMode.StopNAttack;
		attack.animationAttacks = new AnimationClip[0];
		GameObject target = Prefab(name + "Target");
		target.AddComponent<Unit>();
		attack.moveTargetPrefab = target;
		go.SetActive(active);
		return hero;
	}
}
