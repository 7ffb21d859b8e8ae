using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// Heroes in battle: the saved hero and the extra ones spawned and brought back, moved by taps,
// fighting by themselves with the soldiers, casting their skills, bought for gems, and the floating
// texts over units. Each test keeps its save in a persistent folder of its own.
public class HeroTests : IDisposable
{
	static readonly string[] names = { "Liubang", "Fankuai", "Chenping", "Zhangliang" };
	readonly string folder = Path.Combine(Path.GetTempPath(), "hero-tests-" + Guid.NewGuid().ToString("N"));
	readonly string oldFolder = Environment.GetEnvironmentVariable("GAME_PERSISTENT_PATH");

	public HeroTests()
	{
		Environment.SetEnvironmentVariable("GAME_PERSISTENT_PATH", folder);
	}

	public void Dispose()
	{
		Environment.SetEnvironmentVariable("GAME_PERSISTENT_PATH", oldFolder);
		Host.Reset();
		if(Directory.Exists(folder))
			Directory.Delete(folder, true);
	}

	// The battle with the hero picked on the hero screen and the levels of its skills learned, as
	// that screen saves them, a few frames in; the hero comes out.
	static UnitHero Battle(int hero, params int[] levels)
	{
		Host.Reset();
		Example.AddScenes();
		Application.LoadLevel("Level1_1");
		Host.Frame();
		PlayerData.instance.selectedHero = hero;
		for(int i = 0; i < levels.Length; i++)
			PlayerData.instance.plHero[names[hero]][i] = levels[i];
		PlayerData.instance.SavePlayerData();
		Application.LoadLevel("Level1_1");
		Host.Run(0.2f);
		return Heroes().Find(h => h.name == names[Math.Max(hero, 0)] + "(Clone)");
	}

	static List<UnitHero> Heroes()
	{
		List<UnitHero> heroes = new List<UnitHero>();
		foreach(GameObject go in GameObject.FindGameObjectsWithTag("Ally"))
			heroes.Add(go.GetComponent<UnitHero>());
		return heroes;
	}

	static Transform Avatar(int slot, string part)
	{
		return GameMainUI2.Instance.heroAvt[slot].transform.Find(part);
	}

	// Taps a point of the battlefield.
	static void Tap(Vector3 world)
	{
		Vector3 s = Camera.main.ViewportToScreenPoint(Camera.main.WorldToViewportPoint(world));
		Host.Click(new Vector2(s.x, s.y));
	}

	// Taps the avatar of the given slot; the hero is selected a frame later.
	static void TapAvatar(int slot)
	{
		Avatar(slot, slot == 0 ? "Hero" : "Hero" + (slot + 1)).gameObject.SendMessage("OnClick");
		Host.Run(0.1f);
	}

	static string Notified()
	{
		NGUINotify notify = NGUINotify.instance;
		return notify.labels[(notify.index + notify.labels.Length - 1) % notify.labels.Length].text;
	}

	static T Spawn<T>(Component prefab, Vector3 position) where T : Component
	{
		return ObjectPoolManager.Spawn(prefab.gameObject, position, Quaternion.identity).GetComponent<T>();
	}

	static bool RunUntil(Func<bool> done, float seconds)
	{
		for(float end = Time.time + seconds; !done() && Time.time < end;)
			Host.Frame();
		return done();
	}

	static UnitCreep Spawn(UnitCreep prefab)
	{
		UnitCreep creep = ObjectPoolManager.Spawn(prefab.gameObject).GetComponent<UnitCreep>();
		creep.Init(Example.BattlePath, 0);
		return creep;
	}

	// A creep that lasts through a few casts.
	static UnitCreep Tough(UnitCreep prefab)
	{
		UnitCreep creep = Spawn(prefab);
		creep.HPAttribute.full = creep.HPAttribute.current = 1000;
		return creep;
	}

	// The floating text object over the unit, its texts, and the last of them.
	static UIFollowTarget Over(Unit unit)
	{
		foreach(UIFollowTarget follow in HUDRoot.go.GetComponentsInChildren<UIFollowTarget>(true))
			if(follow.target == unit.transform)
				return follow;
		return null;
	}

	static List<HUDText.Entry> Texts(Unit unit)
	{
		return Over(unit).GetComponent<HUDText>().list;
	}

	static HUDText.Entry LastText(Unit unit)
	{
		return Texts(unit)[Texts(unit).Count - 1];
	}

	[Fact]
	public void TheSavedHeroComesOutWithItsHpOnTheAvatarAndComesBackAfterItsRebornTime()
	{
		UnitHero hero = Battle(2);
		Assert.Equal(new Vector3(8, 0, -3), hero.transform.position);
		Assert.Equal("avtChenping", Avatar(0, "Hero/Avt").GetComponent<UISprite>().spriteName);
		UISlider hp = Avatar(0, "Slider").GetComponent<UISlider>();
		Assert.Equal(1f, hp.sliderValue);
		hero.ApplyDamage(50);
		Host.Frame();
		Assert.Equal(0.75f, hp.sliderValue);

		hero.ApplyDamage(500);
		Host.Run(5f);
		Assert.False(hero.gameObject.activeSelf);
		Assert.Equal(0f, hp.sliderValue);
		Assert.InRange(Avatar(0, "Hero/Black").GetComponent<UISprite>().fillAmount, 0.45f, 0.55f);
		Assert.Equal(1, GameMainUI2.FailedCount);
		Host.Run(5.1f);
		Assert.True(hero.gameObject.activeSelf);
		Assert.Equal(200f, hero.HPAttribute.current);
		Assert.Equal(1f, hp.sliderValue);
		Assert.Equal(0f, Avatar(0, "Hero/Black").GetComponent<UISprite>().fillAmount);
	}

	[Fact]
	public void AHeroPickedByItsAvatarWalksWhereTheGroundIsTappedAndAttacksATappedCreep()
	{
		UnitHero hero = Battle(0);
		TapAvatar(0);
		Assert.True(hero.selected);
		Assert.True(Avatar(0, "Hero/Select").gameObject.activeSelf);
		Tap(new Vector3(4, 0, -6));
		Assert.True(hero.ForceMoving);
		Assert.True(GameMainUI2.Instance.globalArrow.gameObject.activeSelf);
		Host.Run(3f);
		Assert.False(hero.ForceMoving);
		Assert.True(Vector3.Distance(hero.transform.position, new Vector3(4, 0, -6)) < 0.5f);
		Vector3 held = hero.transform.position;
		Host.Run(2f);
		Assert.Equal(held, hero.transform.position);

		UnitCreep creep = Spawn(Example.BattleBrute);
		Host.Run(1f);
		TapAvatar(0);
		Tap(creep.transform.position);
		Host.Run(3f);
		Assert.Same(creep, hero.PS.target);
		Assert.True(creep.HPAttribute.current < 120);

		TapAvatar(0);
		Camera.main.GetComponent<MouseOrbit>().y = 10;
		Host.Frame();
		Host.Click(new Vector2(640, 715));
		Assert.Equal("Heroes walk on the ground only.", Notified());
		Assert.True(GameMainUI2.Instance.globalCross.gameObject.activeSelf);
		Assert.False(hero.selected);
	}

	[Fact]
	public void HeroesAndTheDrummerFightACreepThatHitsBackTillItDies()
	{
		UnitHero fankuai = Battle(1);
		UnitHero chenping = Spawn<UnitHero>(Example.BattleHeroes[2], new Vector3(11, 0, -3));
		Spawn<UnitHero>(Example.BattleDrummer, new Vector3(6, 0, -6));
		Host.Run(0.5f);
		Assert.Equal(30f, fankuai.PS.damage);
		Assert.Equal(12f, chenping.PS.damage);

		UnitCreep brute = Spawn(Example.BattleBrute);
		Assert.True(RunUntil(() => GameObject.Find("HeroArrow(Clone)") != null, 10));
		Assert.True(RunUntil(() => brute.IsDead(), 10));
		Assert.True(fankuai.HPAttribute.current < 400);
		Assert.Equal(320, ResourceManager.GetMoney());
		Host.Run(1f);
		Assert.False(brute.gameObject.activeSelf);

		fankuai.PS.MoveHeroTo(new Vector3(8, 0, -12));
		Host.Run(5f);
		Assert.Equal(20f, fankuai.PS.damage);
	}

	// Liubang's skills learned at level 2, cast in turn on their 4 s cooldowns: allies healed by 65
	// (towers too, up to their full HP), heroes around shielded, towers around made stronger by 3.
	[Fact]
	public void LiubangHealsShieldsAndStrengthensTheTowersAround()
	{
		UnitHero hero = Battle(0, 2, 2, 2);
		UnitTower tower = Spawn<UnitTower>(Example.BattleTower, Example.BattlePlatform.transform.position);
		tower.InitTower(0, true);
		hero.ApplyDamage(100);
		tower.HPAttribute.current = 1;
		Assert.True(RunUntil(() => hero.HPAttribute.current == 265, 5));
		Assert.Equal(tower.HPAttribute.full, tower.HPAttribute.current);
		Assert.Equal("Allies healed.", Notified());
		Assert.True(RunUntil(() => hero.armorType == 1, 5));
		Assert.True(hero.transform.Find("shieldUp").renderer.enabled);
		Assert.True(RunUntil(() => tower.GetSimpleDamage() == 13, 5));
		Assert.Equal("Towers hit harder.", Notified());
	}

	// Fankuai's passives add 200 HP (level 3) and 6 damage at the start; his skills hit the foes
	// within 3 for 35 (28 through light armour) and make his next blow 10 stronger.
	[Fact]
	public void FankuaisPassivesApplyAtTheStartAndHisSkillsHitHarder()
	{
		UnitHero hero = Battle(1, 0, 2, 2, 3, 2);
		Assert.Equal(600f, hero.HPAttribute.current);
		Assert.Equal(26f, hero.PS.damage);
		UnitCreep brute = Tough(Example.BattleBrute);
		Assert.True(RunUntil(() => Notified() == "Foes around hit.", 10));
		float hp = brute.HPAttribute.current;
		Host.Run(0.55f);
		Assert.Equal(28f, hp - brute.HPAttribute.current);
		Assert.True(RunUntil(() => hero.PS.damage == 36, 10));
		Assert.True(hero.transform.Find("dmgUp").renderer.enabled);
		Assert.True(RunUntil(() => hero.PS.damage == 26, 3));
		Assert.False(hero.transform.Find("dmgUp").renderer.enabled);
	}

	// Chenping, sent onto the path, takes 15% off the damage of the foe he fights (passive), slows
	// the foes around by a quarter, breaks their armour, makes his foe cost no life and drives it off.
	// Learned past level 1, the last two of these would wait 100 and 50 s.
	[Fact]
	public void ChenpingWeakensSlowsDisarmsAndDrivesOffHisFoe()
	{
		UnitHero hero = Battle(2, 2, 2, 1, 3, 1);
		hero.PS.MoveHeroTo(new Vector3(8, 0, -1.5f));
		UnitCreep brute = Tough(Example.BattleBrute);
		Assert.True(RunUntil(() => Texts(brute).Count > 0, 5));
		Assert.Equal(8.5f, brute.atkAi.damage, 3);
		Assert.Equal("Damage down 15%", LastText(brute).text);
		Assert.True(RunUntil(() => brute.GetSlowModifier() == 0.75f, 10));
		Assert.Equal("!!!", LastText(brute).text);
		Assert.Equal(Color.red, LastText(brute).color);
		Assert.True(RunUntil(() => brute.armorType == 0, 10));
		Assert.True(RunUntil(() => brute.lifeCost == 0, 10));
		Assert.Equal("Harmless!", LastText(brute).text);
		Assert.True(RunUntil(() => brute.IsDead(), 10));
		Assert.Equal("Foe driven off.", Notified());
	}

	// Zhangliang, sent onto the path, shoots faster (passive, 0.3 s off his 1 s), hits the foes around
	// his target with a fire blast (50, 40 through light armour) and his target with a falling stone
	// (60, 48), and brings the flyers down to the ground.
	[Fact]
	public void ZhangliangShootsFasterHitsWithFireAndStoneAndBringsFlyersDown()
	{
		UnitHero hero = Battle(3, 1, 2, 0, 2, 2);
		Assert.Equal(0.7f, hero.PS.cooldown, 3);
		hero.PS.MoveHeroTo(new Vector3(8, 0, -1.5f));
		UnitCreep brute = Tough(Example.BattleBrute);
		Assert.True(RunUntil(() => Notified() == "Fire blast.", 10));
		float hp = brute.HPAttribute.current;
		Host.Run(0.55f);
		Assert.Equal(40f, hp - brute.HPAttribute.current);
		Assert.True(RunUntil(() => Notified() == "Falling stone.", 10));
		hp = brute.HPAttribute.current;
		Host.Run(0.55f);
		Assert.Equal(48f, hp - brute.HPAttribute.current);
		UnitCreep bat = Tough(Example.BattleFlyer);
		Assert.True(RunUntil(() => !bat.flying, 10));
		Assert.Equal(0f, bat.transform.position.y, 3);
		Assert.Equal(LayerManager.LayerCreep(), bat.gameObject.layer);
	}

	// Liubang (id 0) bought in battle learns his skills: on the main avatar at level 1, as a hero not
	// yet unlocked does, and on an extra avatar at the levels its spawner holds (heal 35, then 65).
	[Fact]
	public void LiubangBoughtInBattleHealsAtTheLevelOfHisSkills()
	{
		foreach(int slot in new[] { 0, 1 })
		{
			Battle(-1);
			PlayerData.instance.gems = 100;
			PlayerHeroManager.Instance.GetComponents<AutoHeroSpawner>()[0].skillLevel = new[] { 2, 0, 0, 0, 0 };
			TapAvatar(slot);
			GameMainUI2.Instance.heroSelector.transform.Find("Parent/Buttons/Bt3").gameObject.SendMessage("OnClick");
			Host.Run(0.2f);
			UnitHero hero = Heroes().Find(h => h.name == "Liubang(Clone)");
			hero.ApplyDamage(100);
			Assert.True(RunUntil(() => hero.HPAttribute.current == (slot == 0 ? 235 : 265), 6));
		}
	}

	// Fankuai's deadly blow, learned at level 1, cuts the foes around down 3 times in 100: the tough
	// brute outlasts his first tries.
	[Fact]
	public void FankuaisDeadlyBlowSeldomLandsAtItsFirstLevel()
	{
		Battle(1, 1);
		UnitCreep brute = Tough(Example.BattleBrute);
		Host.Run(15f);
		Assert.InRange(brute.HPAttribute.current, 1, 999);
	}

	// Liubang's shield (level 2, within 2) wears off Chenping beside him after 5 s, though Liubang
	// fell in the meantime.
	[Fact]
	public void LiubangsShieldWearsOffAfterHeFalls()
	{
		UnitHero hero = Battle(0, 0, 2);
		UnitHero chenping = Spawn<UnitHero>(Example.BattleHeroes[2], new Vector3(9, 0, -3));
		Assert.True(RunUntil(() => chenping.armorType == 1, 6));
		hero.ApplyDamage(1000);
		Host.Run(6f);
		Assert.False(hero.gameObject.activeSelf);
		Assert.Equal(0, chenping.armorType);
		Assert.False(chenping.transform.Find("shieldUp").renderer.enabled);
	}

	// A hero under the player's control is on the layer of such heroes, and back on the heroes' one after.
	[Fact]
	public void AHeroUnderThePlayersControlGoesOntoItsLayerAndBack()
	{
		UnitHero hero = Battle(2);
		hero.PS.SetUserControl(true);
		Assert.Equal(LayerManager.LayerHeroUserControl(), hero.gameObject.layer);
		hero.PS.SetUserControl(false);
		Assert.Equal(LayerManager.LayerHero(), hero.gameObject.layer);
	}

	// Chenping sent to one place and then another walks to the second; with stunning arrows, one that
	// lands on another brute than the one he fights stuns the brute it hit.
	[Fact]
	public void ChenpingWalksWhereHeIsSentLastAndHisArrowStunsTheBruteItHits()
	{
		UnitHero hero = Battle(2);
		hero.PS.MoveHeroTo(new Vector3(8, 0, -6));
		Host.Run(3f);
		hero.PS.MoveHeroTo(new Vector3(4, 0, -6));
		Host.Run(3f);
		Assert.True(Vector3.Distance(hero.transform.position, new Vector3(4, 0, -6)) < 0.5f);

		hero.PS.stun = 1;
		UnitCreep fought = Tough(Example.BattleBrute);
		Assert.True(RunUntil(() => hero.PS.target == fought, 10));
		UnitCreep other = Tough(Example.BattleBrute);
		Spawn<ShootObject>(hero.PS.shootObject.transform, hero.transform.position).Shoot(other, hero.PS, hero.transform);
		Assert.True(RunUntil(() => other.stunned, 1));
	}

	// With no hero picked, the avatar opens the hero panel: 80 gems buy the hero of the button pressed,
	// who joins on the avatar; the extra avatar then opens the panel without him, where too few gems
	// call the small shop.
	[Fact]
	public void AnExtraHeroIsBoughtForGemsAndTooFewGemsCallTheSmallShop()
	{
		Battle(-1);
		PlayerData.instance.gems = 100;
		PlayerData.instance.currentLevel = 3;
		GameMainUI2 main = GameMainUI2.Instance;
		TapAvatar(0);
		Assert.True(main.heroSelector.activeSelf);
		Assert.Equal(0f, Time.timeScale);
		main.heroSelector.transform.Find("Parent/Buttons/Bt1").gameObject.SendMessage("OnClick");
		Host.Run(0.2f);
		Assert.False(main.heroSelector.activeSelf);
		Assert.Equal(20, (int)PlayerData.instance.gems);
		Assert.Equal("20", main.gemText.text);
		Assert.Equal("A new hero joins the battle.", Notified());
		Assert.Equal("Chenping(Clone)", Heroes()[0].name);
		Assert.Equal("avtChenping", Avatar(0, "Hero/Avt").GetComponent<UISprite>().spriteName);

		TapAvatar(1);
		Assert.True(main.heroSelector.activeSelf);
		Assert.False(main.heroSelector.transform.Find("Parent/Buttons/Bt1").gameObject.activeSelf);
		main.heroSelector.transform.Find("Parent/Buttons/Bt2").gameObject.SendMessage("OnClick");
		Assert.True(main.smallShop.activeSelf);
		Assert.Equal("Not enough gems.", Notified());
		Assert.Equal(20, (int)PlayerData.instance.gems);
		Assert.Single(Heroes());
	}

	// The texts floating over a creep follow it as it walks; it and the hero it fights say something
	// now and then.
	[Fact]
	public void FloatingTextsOverUnitsFollowThem()
	{
		UnitHero hero = Battle(1);
		UnitCreep brute = Tough(Example.BattleBrute);
		Host.Run(1f);
		Vector3 before = Over(brute).transform.position;
		Host.Run(1f);
		Assert.NotEqual(before, Over(brute).transform.position);
		Host.Run(29f);
		Assert.Equal("For the realm!", Texts(hero)[0].text);
		Assert.Equal(Color.white, Texts(hero)[0].color);
		Assert.Equal("Grr!", Texts(brute)[0].text);
		Assert.Equal(Color.yellow, Texts(brute)[0].color);
	}
}
