// The building part of the start's battle, as its inspector holds it: the looks of the ring's
// buttons, the arrow tower's levels (1, then 2, which branches to 3 or 4), a barracks with its
// soldiers of two levels, a reinforcement squad, the range ring and the rally marker of the score
// keeper, the arrow and cross that show where soldiers were sent, and the new-tower popup (shut).
using UnityEngine;

public static partial class Example
{
	public static UnitHeroTower BattleBarracks;
	public static UnitHeroAttack BattleSoldier;
	public static ReinForcePoint BattleReinforcement;
	public static EnableTowerUI NewTowerPopup;

	/// <summary>Called at the end of BuildBattle. The arrow tower (ID 0) costs 70, level 2 50, levels 3
	/// and 4 (its branches) 100 and 120; the barracks (ID 1, range 6) costs 60 and level 2 60. Its three
	/// soldiers (30 HP, 10 damage a second; 60 HP at level 2) come out at its door 2 units towards the
	/// path and stand at its rally point on the path, one every 3 s when one has died. The
	/// reinforcement brings three soldiers for 5 s.</summary>
	static void Building(GameControl control, GameObject hud, GameMainUI2 main, ScreenSkillManager skills)
	{
		GameCircleMenu ring = GameCircleMenu.instance;
		ring.upgradeTex = new Texture2D(1, 1) { name = "upgrade" };
		ring.upgradeWTex = new Texture2D(1, 1) { name = "upgradeW" };
		ring.sellTex = new Texture2D(1, 1) { name = "sell" };
		ring.sellWTex = new Texture2D(1, 1) { name = "sellW" };
		ring.rallyTex = new Texture2D(1, 1) { name = "rally" };
		ring.selectedTex = new Texture2D(1, 1) { name = "selected" };
		ring.selectedWTex = new Texture2D(1, 1) { name = "selectedW" };
		ring.lockedTex = new Texture2D(1, 1) { name = "locked" };

		TowerLooks(BattleTower, "Arrow");
		BattleTower.baseStat.nextLevels = new[] { 2 };
		BattleTower.upgradeStat = new[] {
			new TowerStat { cost = new[] { 50 }, damage = 15, cooldown = 1, range = 9, nextLevels = new[] { 3, 4 },
				overrideLevelActiveTex = new[] { new Texture2D(1, 1) { name = "level3" }, new Texture2D(1, 1) { name = "level4" } },
				overrideLevelInActiveTex = new[] { new Texture2D(1, 1) { name = "level3W" }, new Texture2D(1, 1) { name = "level4W" } } },
			new TowerStat { cost = new[] { 100 }, damage = 25, cooldown = 1, range = 10 },
			new TowerStat { cost = new[] { 120 }, damage = 20, cooldown = 0.5f, range = 9 } };

		GameObject barracks = Prefab("Barracks");
		BattleBarracks = barracks.AddComponent<UnitHeroTower>();
		TowerLooks(BattleBarracks, "Barracks");
		BattleBarracks.towerClass = _TowerClass.Barrack;
		BattleBarracks.humanTower = true;
		BattleBarracks.baseStat = new TowerStat { cost = new[] { 60 }, range = 6, nextLevels = new[] { 2 } };
		BattleBarracks.upgradeStat = new[] { new TowerStat { cost = new[] { 60 }, range = 6 } };
		BattleSoldier = Soldier("Soldier", 30);
		BattleBarracks.waves = new[] { new UnitSpawnWave {
			unitLevelPrefab = new[] { BattleSoldier.gameObject, Soldier("Soldier2", 60).gameObject },
			spawnNumber = 3, spawnUnitInterval = 3, spawnPos = Point(barracks, "Door", 0, -2), rallyPos = Point(barracks, "Rally", 0, -4) } };
		control.GetComponent<BuildManager>().towers = new UnitTower[] { BattleTower, BattleBarracks };

		GameObject reinforcement = Prefab("Reinforcement");
		BattleReinforcement = reinforcement.AddComponent<ReinForcePoint>();
		BattleReinforcement.unSpawnTime = 5;
		BattleReinforcement.waves = new[] { new UnitSpawnWave { unitLevelPrefab = new[] { BattleSoldier.gameObject }, spawnNumber = 3 } };

		control.rangeIndicator = new GameObject("RangeIndicator");
		control.rangeIndicator.SetActive(false);
		control.rallyIndicator = new GameObject("RallyIndicator");
		Animation pulse = control.rallyIndicator.AddComponent<Animation>();
		pulse.clip = new AnimationClip { name = "pulse", length = 1f, wrapMode = WrapMode.Loop };
		pulse.AddClip(pulse.clip, "pulse");
		control.rallyIndicator.SetActive(false);
		main.globalArrow = Widget<UITo3D>("GlobalArrow", hud);
		main.globalArrow.gameObject.SetActive(false);
		main.globalCross = Widget<UITo3D>("GlobalCross", hud);
		main.globalCross.gameObject.SetActive(false);

		skills.messageItems[5] = "Not enough money to upgrade.";
		skills.messageItems[6] = "Tap where the soldiers should stand.";
		skills.messageItems[8] = "The soldiers are on their way.";
		skills.messageItems[38] = "Tower upgrades open later.";

		GameObject popup = Widget<UIPanel>("NewTowerPopup", hud).gameObject;
		popup.SetActive(false);
		NewTowerPopup = popup.AddComponent<EnableTowerUI>();
		NewTowerPopup.levelToActive = Widget<UISprite>("NewTower", popup).gameObject;
		NewTowerPopup.levelToActive.SetActive(false);
		NewTowerPopup.page1 = Widget<UISprite>("Page1", popup).gameObject;
		NewTowerPopup.page2 = Widget<UISprite>("Page2", popup).gameObject;
		NewTowerPopup.page2.SetActive(false);
		NewTowerPopup.nextBt = Button("NextButton", popup, popup, "NextPage");
		NewTowerPopup.prevBt = Button("PrevButton", popup, popup, "PrevPage");
		NewTowerPopup.prevBt.SetActive(false);
		NewTowerPopup.clostBt = Button("CloseButton", popup, popup, "Close");
		NewTowerPopup.clostBt.SetActive(false);
	}

	// The tower's tag "Ally" and box, by which the game, the taps and the search for towers find it, its
	// ring's place over it and its icons.
	static void TowerLooks(UnitTower tower, string name)
	{
		tower.gameObject.tag = "Ally";
		BoxCollider box = tower.gameObject.AddComponent<BoxCollider>();
		box.size = new Vector3(1.2f, 2, 1.2f);
		box.center = new Vector3(0, 1, 0);
		if(tower.towerPos == null)
			tower.towerPos = tower.transform;
		tower.icon = new Texture2D(1, 1) { name = name };
		tower.iconBW = new Texture2D(1, 1) { name = name + "BW" };
	}

	// A soldier: it fights creeps in melee (10 damage a second) and walks to the places it is sent.
	static UnitHeroAttack Soldier(string name, float hp)
	{
		GameObject go = Prefab(name);
		UnitHero unit = go.AddComponent<UnitHero>();
		unit.userControl = false;
		unit.Aggressive = true;
		unit.HPAttribute.fullHPDefault = hp;
		UnitHeroAttack attack = go.AddComponent<UnitHeroAttack>();
		attack.attackMethod = _AttackMethod.Melee;
		attack.attackMode = _AttackMode.StopNAttack;
		attack.damage = 10;
		attack.cooldown = 1;
		attack.shakeCamera = false;
		attack.animationAttacks = new AnimationClip[0];
		attack.aniAttackTimeOffsets = new float[0];
		attack.attackSound = new AudioClip[0];
		attack.moveTargetPrefab = Prefab(name + "Target");
		attack.moveTargetPrefab.AddComponent<Unit>();
		return attack;
	}

	static Transform Point(GameObject parent, string name, float x, float z)
	{
		Transform point = new GameObject(name).transform;
		point.parent = parent.transform;
		point.localPosition = new Vector3(x, 0, z);
		return point;
	}
}
