// The heroes' part of the start's battle, as its scene and prefabs hold them: the hero manager with
// its three extra spawners, the four hero prefabs (ids 0-3: Liubang, Fankuai, Chenping, Zhangliang)
// with their skills, the avatar slots of the HUD, the panel that sells an extra hero (with its close
// button), the floating texts over units, a creep that fights back and a drummer that cheers the
// heroes around it.
using UnityEngine;

public static partial class Example
{
	public static UnitHero[] BattleHeroes;
	public static UnitCreep BattleBrute;
	public static UnitCreep BattleFlyer;
	public static UnitHeroAttack BattleDrummer;

	/// <summary>Called at the end of BuildBattle. The hero picked in the save stands at (8, 0, -3) and
	/// comes back 10 s after it died; the heroes bought for the extra slots n = 1-3 stand at
	/// (8 + 4n, 0, -3). Liubang and Fankuai fight in melee (300 and 400 HP, 15 and 20 damage a second),
	/// Chenping and Zhangliang shoot arrows (200 HP, 12 damage, reach 7). Each hero has five skills:
	/// those cast on a 4 s cooldown with a one-second clip (their effect half-way), the others passive
	/// (Chenping's damage cut is his fourth, where his skills look for it). The brute (120 HP, light
	/// armour, 10 damage a second) stops to fight the heroes that come near it or hit it; the bat
	/// (30 HP) flies over the path; the drummer (a soldier) adds half to the damage of the heroes
	/// within 4. The texts over units show a random saying every 18-30 s.</summary>
	static void Heroes(GameObject hud, GameMainUI2 main, ScreenSkillManager skills)
	{
		// NGUI's camera looks straight on at the UI, without perspective
		hud.GetComponent<Camera>().orthographic = true;
		Widget<HUDRoot>("HUDRoot", hud);
		// active itself, so that its copies show, kept under an inactive holder
		GameObject hudText = Child("HUDText", Prefab("HUDTextPrefab"), true);
		hudText.AddComponent<HUDText>();
		hudText.AddComponent<UIFollowTarget>();
		Widget<UILabel>("Label", hudText);
		LevelConfiger.Instance.hudTextPrefab = hudText;
		LevelConfiger.Instance.creepRandomSpeech = new[] { "Grr!" };
		LevelConfiger.Instance.heroRandomSpeech = new[] { "For the realm!" };

		GameObject arrow = Prefab("HeroArrow");
		arrow.AddComponent<ShootObject>();
		BattleHeroes = new[] {
			Hero("Liubang", 300, 15, null, Skill("RestoreHP", false), Skill("ShieldUp", false), Skill("TowerDamageUp", false), Skill("StunSong", false), Passive("GetMoney")),
			Hero("Fankuai", 400, 20, null, Skill("Kill3Meter", true), Skill("Damage3Meter", true), Skill("DamageUpOnce", false), Passive("FastSpeed"), Passive("AttackUp")),
			Hero("Chenping", 200, 12, arrow, Skill("DevilCry", true), Skill("ShieldDown", false), Skill("NoThreat", true), Passive("PassiveDamageDown"), Skill("MoveFromBattle", true)),
			Hero("Zhangliang", 200, 12, arrow, Skill("FlyerDown", false), Skill("FireBlast", true), Skill("ArrowRain", true), Skill("FallStone", true), Passive("FastAttack")) };
		GameObject[] heroList = System.Array.ConvertAll(BattleHeroes, h => h.gameObject);
		string[] avatars = { "avtLiubang", "avtFankuai", "avtChenping", "avtZhangliang" };

		main.heroAvt = new GameObject[4];
		for(int i = 0; i < 4; i++)
		{
			main.heroAvt[i] = Child("HeroSlot" + i, hud, false);
			GameObject button = Button(i == 0 ? "Hero" : "Hero" + (i + 1), main.heroAvt[i], main.gameObject, i == 0 ? "OnHeroBtClick" : "OnHeroBtClickAuto");
			Widget<UISprite>("Avt", button);
			Widget<UISprite>("Black", button);
			Widget<UISprite>("Select", button).gameObject.SetActive(false);
			Widget<UISlider>("Slider", main.heroAvt[i]);
		}

		GameObject managerObject = new GameObject("HeroManager");
		PlayerHeroManager manager = managerObject.AddComponent<PlayerHeroManager>();
		manager.HeroList = heroList;
		manager.heroAvt = avatars;
		manager.spawnPoint = Point(8, -3);
		for(int i = 1; i < 4; i++)
		{
			AutoHeroSpawner spawner = managerObject.AddComponent<AutoHeroSpawner>();
			spawner.heroID = -1;
			spawner.avtSlotID = i;
			spawner.HeroList = heroList;
			spawner.heroAvt = avatars;
			spawner.spawnPoint = Point(8 + 4 * i, -3);
		}

		HeroSelector selector = main.heroSelector.AddComponent<HeroSelector>();
		GameObject parent = main.heroSelector.transform.Find("Parent").gameObject;
		selector.grids = new[] { Widget<UIGrid>("Backs", parent), Widget<UIGrid>("Buttons", parent), Widget<UIGrid>("Texts", parent) };
		selector.bks = new UISprite[4];
		selector.bts = new UIButton[4];
		selector.txts = new UILabel[4];
		for(int i = 0; i < 4; i++)
		{
			selector.bks[i] = Widget<UISprite>("Back" + (i + 1), selector.grids[0].gameObject);
			selector.bts[i] = Button("Bt" + (i + 1), selector.grids[1].gameObject, main.heroSelector, "SelectHero").AddComponent<UIButton>();
			selector.txts[i] = Widget<UILabel>("Text" + (i + 1), selector.grids[2].gameObject);
		}
		Button("CloseButton", parent, main.heroSelector, "CloseHeroSelector");
		selector.Msgs = new[] { "A new hero joins the battle.", "Not enough gems." };

		skills.messageItems[7] = "Heroes walk on the ground only.";
		string[] said = { "Allies healed.", "Flyers brought down.", "The boss is stunned.", "Foes around cut down.", "Foes slowed.", "Foes around hit.",
			"Allies shielded.", "The next blow hits harder.", "Foes' armour broken.", "Towers hit harder.", "Fire blast.", "Rain of arrows.",
			"Falling stone.", "This foe costs no life.", "No foe to frighten.", "Foe driven off.", "No foe to drive off." };
		for(int i = 0; i < said.Length; i++)
			skills.messageItems[9 + i] = said[i];
		skills.messageItems[36] = "Damage down ";
		skills.messageItems[37] = "Harmless!";

		GameObject brute = Prefab("Brute");
		brute.tag = "Enemy";
		brute.AddComponent<BoxCollider>().size = new Vector3(1, 2, 1);
		BattleBrute = brute.AddComponent<UnitCreep>();
		BattleBrute.moveSpeed = 2;
		BattleBrute.HPAttribute.fullHPDefault = 120;
		BattleBrute.value = new[] { 20 };
		BattleBrute.Aggressive = true;
		BattleBrute.armorType = 1;
		brute.AddComponent<UnitCreepAttack>().damage = 10;
		brute.AddComponent<UnitHUDText>();

		GameObject bat = Prefab("Bat");
		bat.tag = "EnemyFly";
		bat.AddComponent<SphereCollider>();
		BattleFlyer = bat.AddComponent<UnitCreep>();
		BattleFlyer.flying = true;
		BattleFlyer.HPAttribute.fullHPDefault = 30;

		BattleDrummer = Soldier("Drummer", 50);
		BattleDrummer.type = _AttackHeroType.Support;
		BattleDrummer.targetMode = _TargetMode.Ground;
		BattleDrummer.range = 4;
		BattleDrummer.buff = new BuffStat { damageBuff = 0.5f };
	}

	// A hero the player moves: tagged "Ally", a box the taps find, the selection ring "Select", the
	// glows of its shield ("shieldUp") and its stronger blow ("dmgUp"), its own aura (a renderer) that
	// some skills light, and its clips. It fights the creeps within 5 (7 for an archer, who shoots the arrow given).
	static UnitHero Hero(string name, float hp, float damage, GameObject arrow, params SkillItem[] skills)
	{
		GameObject go = Prefab(name);
		go.tag = "Ally";
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.size = new Vector3(1, 2, 1);
		box.center = new Vector3(0, 1, 0);
		Child("Select", go, false);
		foreach(string glow in new[] { "shieldUp", "dmgUp" })
			Child(glow, go, true).AddComponent<MeshRenderer>().enabled = false;
		go.AddComponent<MeshRenderer>().enabled = false;
		UnitHero unit = go.AddComponent<UnitHero>();
		unit.HPAttribute.fullHPDefault = hp;
		unit.Aggressive = true;
		unit.armorType = 0;
		unit.animationBody = go;
		unit.animationMove = new[] { Clip(name + "Walk", 1) };
		unit.animationDead = new[] { Clip(name + "Die", 1) };
		unit.foucsUnit = new[] { new AudioClip { name = name + "Ready" } };
		UnitHeroAttack attack = go.AddComponent<UnitHeroAttack>();
		attack.attackMethod = arrow == null ? _AttackMethod.Melee : _AttackMethod.Range;
		attack.attackMode = _AttackMode.StopNAttack;
		attack.shootObject = arrow;
		attack.damage = damage;
		attack.cooldown = 1;
		attack.range = arrow == null ? 5 : 7;
		attack.shakeCamera = false;
		attack.animationIdle = Clip(name + "Idle", 1);
		attack.animationAttacks = new[] { Clip(name + "Attack", 0.5f) };
		attack.aniAttackTimeOffset = 0.5f;
		attack.aniAttackTimeOffsets = new float[0];
		attack.attackSound = new AudioClip[0];
		attack.moveTargetPrefab = Prefab(name + "Target");
		attack.moveTargetPrefab.AddComponent<Unit>();
		UnitHeroSkill skill = go.AddComponent<UnitHeroSkill>();
		skill.heroDataKey = name;
		skill.skills = skills;
		skill.attachObjs = new[] { go };
		go.AddComponent<UnitHUDText>().speechType = 1;
		return unit;
	}

	// A skill cast on its cooldown; one aimed at the hero's foe waits till it fights.
	static SkillItem Skill(string name, bool onlyInBattle)
	{
		return new SkillItem { name = name, SkillFunc = name, cooldown = 4, heroAnim = Clip(name, 1), magicAnimOffset = 0.5f, OnlyInBattle = onlyInBattle, effectPrefab = Prefab(name + "Effect") };
	}

	static SkillItem Passive(string name)
	{
		return new SkillItem { name = name, ActiveInList = false };
	}

	static AnimationClip Clip(string name, float length)
	{
		return new AnimationClip { name = name, length = length };
	}
}
