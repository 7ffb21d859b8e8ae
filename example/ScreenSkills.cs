// The screen skills of the start's battle (the skill bar's slots, the ground their casts hit, the
// effect prefabs, the cinematic-camera manager the slots ask, the shaking camera and the alert
// markers), and the scene "Hazards": the battle with a hurricane, sharp ice, a desert bug and fog.
using UnityEngine;

public static partial class Example
{
	/// <summary>The skill bar: in the skill panel's "MagicPanel" one slot a skill (BMagic1 meteor 0,
	/// BMagic2 freeze 4, SMagic1 trap 2, SMagic2 electric ball 3, SMagic3 ice storm 1), each holding its
	/// icon, cooldown circle and the hidden cross, hint and glow; a click sends OnSlotClick. The casts
	/// hit the terrain, a wide "Ground" whose top is y = 0. Also the skills' effects and sounds, their
	/// messages, the shake of the main camera, the UI camera seeing the NGUI layer only, the cinematic
	/// camera manager, the spawn button's pulsing ring and two alert markers of the HUD.</summary>
	static void ScreenSkills(GameObject camera, GameObject hud, ScreenSkillManager skills, GameMainUI2 main, SpawnManager spawn)
	{
		camera.AddComponent<ShakeCamera>();
		hud.GetComponent<Camera>().cullingMask = 1 << LayerManager.LayerNGUI();
		new GameObject("DynamicMovieCameraManager").AddComponent<DynamicMovieCameraManager>().DynamicPlayerCameraPrefab = Prefab("DynamicPlayerCamera");

		GameObject ground = new GameObject("Ground") { layer = LayerManager.LayerTerrain() };
		ground.AddComponent<BoxCollider>().size = new Vector3(200, 1, 200);
		ground.GetComponent<BoxCollider>().center = new Vector3(0, -0.5f, 0);

		GameObject[] effects = { Prefab("Meteor"), Prefab("IceStorm"), BattleTrap.gameObject, Prefab("EleckBall"), Prefab("Freeze") };
		string[] slots = { "BMagic1", "SMagic3", "SMagic1", "SMagic2", "BMagic2" };
		int[] circles = { 0, 3, 1, 2, 4 };
		GameObject magic = Widget<UIPanel>("MagicPanel", main.skillPanel).gameObject;
		for(int id = 0; id < 5; id++)
		{
			skills.items[id].effectPrefab = effects[id];
			skills.items[id].effectSfx = new AudioClip { name = effects[id].name };
			skills.items[id].castLayer = 1 << LayerManager.LayerTerrain();
			ScreenSkillSlot slot = Widget<ScreenSkillSlot>(slots[id], magic);
			slot.skillID = id;
			UIButtonMessage message = slot.gameObject.AddComponent<UIButtonMessage>();
			message.target = slot.gameObject;
			message.functionName = "OnSlotClick";
			skills.icons[id].transform.parent = slot.transform;
			skills.cdCircles[circles[id]].transform.parent = slot.transform;
			foreach(string mark in new[] { "cross", "Hint", "glow" })
				Widget<UISprite>(mark, slot.gameObject).gameObject.SetActive(false);
		}
		skills.messageItems[0] = "Skill cast.";
		skills.messageItems[1] = "Tap the ground.";
		skills.messageItems[2] = "Skill put away.";
		skills.messageItems[3] = "Tap where to cast it.";
		skills.messageItems[4] = "Not ready yet.";

		iTweenEvent ring = spawn.SpawnButtonPrefab.transform.Find("Button").GetComponent<iTweenEvent>();
		ring.type = iTweenEvent.TweenType.ScaleTo;
		ring.vector = new Vector3(1.2f, 1.2f, 1);
		ring.time = 0.5f;
		ring.loopType = iTween.LoopType.pingPong;

		main.alertSign = Widget<UIPanel>("AlertSign", hud).gameObject;
		for(int i = 0; i < 2; i++)
			Widget<UISprite>("Alert" + i, main.alertSign).gameObject.AddComponent<AttatchUIToEdge>();
	}

	/// <summary>The battle with its dialog boxes (shut) and the map's hazards: the alert trigger where
	/// the path comes in (at x 2), a hurricane at (-10, 0, 10) facing +z (radius 4, 20 damage a second)
	/// with the hero "StormHero" in front of it, sharp ice that jumps within x, z in [-11, -9] with the
	/// hero "IceHero" in the middle, a desert bug showing at (-20, 0, -20) or (-25, 0, -20) beside the
	/// hero "BugHero", and fog that clouds every 3 s.</summary>
	static void BuildHazards()
	{
		BuildBattle();
		BuildDialogs(null, false, new string[0], null);

		GameObject alert = new GameObject("AlertTrigger");
		alert.transform.position = new Vector3(2, 0, 0);
		alert.AddComponent<BoxCollider>().isTrigger = true;
		alert.AddComponent<AlertSignManager>();

		GameObject storm = new GameObject("Hurricane");
		storm.SetActive(false);
		storm.transform.position = new Vector3(-10, 0, 10);
		storm.AddComponent<ParticleSystem>();
		storm.AddComponent<HurricanLogic>();
		storm.SetActive(true);
		HazardHero("StormHero", new Vector3(-10, 0, 12));

		GameObject ice = new GameObject("SharpIce");
		ice.transform.position = new Vector3(-10, 0.1f, -10);
		ice.AddComponent<MeshRenderer>().material = new Material { name = "ice" };
		iTweenEvent crack = ice.AddComponent<iTweenEvent>();
		crack.tweenName = "crack";
		crack.type = iTweenEvent.TweenType.ScaleTo;
		crack.vector = Vector3.one;
		crack.time = 0.3f;
		iTweenEvent fade = ice.AddComponent<iTweenEvent>();
		fade.tweenName = "fadeout";
		fade.type = iTweenEvent.TweenType.ColorTo;
		fade.color = new Color(1, 1, 1, 0);
		fade.delay = 3;
		SharpIceLogic sharp = ice.AddComponent<SharpIceLogic>();
		sharp.crackPS = Widget<ParticleSystem>("Crack", ice);
		sharp.mask = 1 << LayerManager.LayerCreep() | 1 << LayerManager.LayerHero() | 1 << LayerManager.LayerHeroUserControl();
		sharp.xMin = sharp.zMin = -11;
		sharp.xMax = sharp.zMax = -9;
		HazardHero("IceHero", new Vector3(-10, 0, -10));

		GameObject desert = new GameObject("DesertBug");
		desert.SetActive(false);
		DesertBugLogic bug = desert.AddComponent<DesertBugLogic>();
		bug.bug = new GameObject("Bug");
		bug.bug.transform.parent = desert.transform;
		bug.bug.transform.position = new Vector3(-20, 0, -20);
		bug.par = Widget<ParticleSystem>("Sand", desert);
		bug.showPos = new[] { Point(-20, -20), Point(-25, -20) };
		bug.unit = HazardHero("BugHero", new Vector3(-22, 0, -18));
		desert.SetActive(true);

		GameObject fog = new GameObject("Fog");
		fog.AddComponent<ParticleSystem>().duration = 1;
		TDFogControl control = fog.AddComponent<TDFogControl>();
		control.col1 = Color.grey;
		control.col2 = Color.white;
		control.showInterval = 3;
		control.cloudDur = 2;
	}

	// A hero standing still (500 HP), with its walk and attack clips.
	static UnitHero HazardHero(string name, Vector3 position)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		go.transform.position = position;
		UnitHero hero = go.AddComponent<UnitHero>();
		hero.HPAttribute.fullHPDefault = 500;
		hero.animationBody = go;
		hero.animationMove = new[] { new AnimationClip { name = "walk", length = 1f } };
		hero.animationAttack = new[] { new AnimationClip { name = "attack", length = 1f } };
		go.SetActive(true);
		return hero;
	}
}
