/*
 * Drives the encyclopedia scene, the discovery popup in battle and the achievements screen through
 * their UI, and checks what each shows. xUnit creates a new instance for every test, so the
 * constructor sets the shared statics before each test and Dispose puts them back after it. Tests
 * move between scenes with Load and read widgets by name with Text and Sprite. They compare what a
 * scene shows on a later visit to check that progress outlives the scene change.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The encyclopedia, the enemies met in battle and the achievements screen, each test in a
// persistent folder of its own (the encyclopedia and the achievements are kept there).
public class EncyclopediaTests : IDisposable
{
	/// <summary>
	/// A new GUID per instance keeps each test's files apart from those of any other test or run.
	/// </summary>
	readonly string folder = Path.Combine(Path.GetTempPath(), "encyclopedia-tests-" + Guid.NewGuid().ToString("N"));
	/// <summary>
	/// Read at construction so that Dispose can restore the earlier value. When the variable was
	/// unset this is null, and setting null removes it again.
	/// </summary>
	readonly string oldFolder = Environment.GetEnvironmentVariable("GAME_PERSISTENT_PATH");

	public EncyclopediaTests()
	{
		Environment.SetEnvironmentVariable("GAME_PERSISTENT_PATH", folder);
		Host.Reset();
		Example.AddScenes();
		// With level id 1, Level1_1 plays no boss music, which
		// BossMusicStartsAtTheLastWaveOfBossRegionsOnly relies on.
		BigMapUI.PressLevelId = 1;
		LevelDetailUI.selectMode = 0;
		SoundManager.StopMusic();
	}

	public void Dispose()
	{
		Environment.SetEnvironmentVariable("GAME_PERSISTENT_PATH", oldFolder);
		BigMapUI.PressLevelId = -1;
		Host.Reset();
		Directory.Delete(folder, true);
	}

	// The scene, once its fade-in is over.
	static void Load(string scene)
	{
		Application.LoadLevel(scene);
		Host.Run(1f);
	}

	static string Text(string name)
	{
		// GameObject.Find returns only active objects, so a name on a hidden panel throws a
		// NullReferenceException here.
		return GameObject.Find(name).GetComponent<UILabel>().text;
	}

	static string Sprite(string name)
	{
		return GameObject.Find(name).GetComponent<UISprite>().spriteName;
	}

	// The entries listed under a panel, in their order (the panel's first child is its cursor).
	static BaikeItemInformation[] Entries(UIPanel panel)
	{
		// Inactive entries are skipped because includeInactive is left false.
		return panel.GetComponentsInChildren<BaikeItemInformation>();
	}

	[Fact]
	public void BrowseTheEncyclopedia()
	{
		Load("Baike");
		BaiKeManager baike = BaiKeManager.instance;
		BaikeItemInformation[] enemies = Entries(baike.enemyPanel);
		Assert.Equal(39, enemies.Length);
		Assert.Equal("SmallCreep", enemies[0].GetComponentsInChildren<UISprite>()[0].spriteName);
		// In a fresh folder no enemy has been met: its second sprite is enabled, and clicking it
		// leaves the name empty.
		Assert.True(enemies[0].GetComponentsInChildren<UISprite>()[1].enabled);
		Assert.False(baike.friendPanel.gameObject.activeSelf);

		enemies[0].SendMessage("OnClick");
		Assert.Equal("", Text("Name"));

		// Switching tabs hides the enemy panel and shows the first friend, Friend40, without a
		// click.
		Example.Press("FriendButton");
		BaikeItemInformation[] friends = Entries(baike.friendPanel);
		Assert.Equal(35, friends.Length);
		Assert.False(baike.enemyPanel.gameObject.activeSelf);
		Assert.Equal("Friend40", Text("Name"));
		Assert.False(friends[1].GetComponentsInChildren<UISprite>()[1].enabled);

		friends[1].SendMessage("OnClick");
		Assert.Equal("Friend41", Text("Name"));
		Assert.Equal("BigFriend41", Sprite("FriendPicture"));
		Assert.Equal("A friend of the kingdom.", Text("Introduction"));
		Assert.Equal("2050", Text("HP"));
		Assert.Equal("Baike_mofaattack", Sprite("AttackType"));
		Assert.Equal("205", Text("Attack"));
		Assert.Equal("Baike_wuliarmor", Sprite("ArmorType"));
		Assert.Equal("light", Text("Armor"));
		Assert.Equal("1.5", Text("MoveSpeed"));
		// Selecting the second friend moves the cursor to (-150, 0, -10).
		Assert.Equal(new Vector3(-150, 0, -10), baike.friendcursor.localPosition);
	}

	[Fact]
	public void DiscoverAnEnemyInBattle()
	{
		Load("Level1_1");
		DiscoveryUI discovery = DiscoveryUI.instance;
		// One wave brings the first enemy, which fills the first discovery button and writes a
		// tab-separated record into Baike.txt in this test's folder.
		SpawnManager.Spawn();
		UIButton avatar = discovery.buttons[0];
		Assert.True(avatar.gameObject.activeSelf);
		Assert.False(discovery.buttons[1].gameObject.activeSelf);
		Assert.Equal("SmallCreep", avatar.transform.Find("avt").GetComponent<UISprite>().spriteName);
		Assert.Contains("Creep\tSmallCreep\tBigCreep\tAn enemy met in battle.\t50\t1\t5\t1\tlight\t2\tfalse\t",
			File.ReadAllText(Path.Combine(folder, "Baike.txt")));

		avatar.SendMessage("OnClick");
		Assert.True(discovery.infoPanel.activeSelf);
		// Opening the info panel pauses the game with a time scale of 0, and Close sets it back to
		// 1.
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal("BigCreep", discovery.bigAvt.spriteName);
		Assert.Equal("An enemy met in battle.", discovery.detailLabel.text);
		Assert.Equal("Appears in waves.", discovery.info1.text);
		Assert.Equal("Stop it before it reaches the end.", discovery.info2.text);
		Assert.False(avatar.gameObject.activeSelf);

		Example.Press("Close");
		Assert.False(discovery.infoPanel.activeSelf);
		Assert.Equal(1f, Time.timeScale);

		// The encyclopedia now reads the record written in battle, so the first enemy shows its
		// name, picture and HP.
		Load("Baike");
		Entries(BaiKeManager.instance.enemyPanel)[0].SendMessage("OnClick");
		Assert.Equal("Creep", Text("Name"));
		Assert.Equal("BigCreep", Sprite("EnemyPicture"));
		Assert.Equal("50", Text("HP"));
	}

	[Fact]
	public void BossMusicStartsAtTheLastWaveOfBossRegionsOnly()
	{
		Load("Level1_1");
		SpawnManager.Spawn();
		SpawnManager.Spawn();
		// With level id 1, two spawns do not start the boss music.
		Assert.NotEqual("BigBoss", SoundManager.connection);

		// With level id 3 and the same scene, BigBoss starts on the second spawn and not on the
		// first.
		BigMapUI.PressLevelId = 3;
		Load("Level1_1");
		SpawnManager.Spawn();
		Assert.NotEqual("BigBoss", SoundManager.connection);
		SpawnManager.Spawn();
		Assert.Equal("BigBoss", SoundManager.connection);
	}

	[Fact]
	public void AchievementsScreenShowsEachAndPaysAFinishedOneOnce()
	{
		Application.LoadLevel("Achievements");
		AchievementManager.instance.AddProgressToAchievementByID(0, 1);
		AchievementManager.instance.AddProgressToAchievementByID(1, 12);
		// Host.Frame runs before the items are read, so the screen shows the progress added above.
		Host.Frame();
		Achievement[] items = GameObject.Find("DragPanel").GetComponentsInChildren<Achievement>();
		Assert.Equal(5, items.Length);
		Assert.Equal("初次胜利", items[0].nameLabel.text);
		Assert.Equal("1/1", items[0].progressLabel.text);
		Assert.False(items[0].lockMark.enabled);
		// The first achievement needs 1 and has 1, so it is unlocked and claimable. The second
		// stands at 12 of 30 and stays locked.
		Assert.True(items[0].claimButton.activeSelf);
		Assert.Equal("12/30", items[1].progressLabel.text);
		Assert.True(items[1].lockMark.enabled);
		Assert.False(items[1].claimButton.activeSelf);
		Assert.False(items[1].rewardTakenMark.enabled);

		items[0].claimButton.SendMessage("OnClick");
		Assert.Equal(10, (int)PlayerData.instance.gems);
		Assert.False(items[0].claimButton.activeSelf);
		Assert.True(items[0].rewardTakenMark.enabled);
		// A second claim, sent straight to the item, must not pay the 10 gems again.
		items[0].SendMessage("Claim");
		Assert.Equal(10, (int)PlayerData.instance.gems);

		Load("WorldMap");
		Example.Press("AchievementsButton");
		Host.Run(1f);
		// The claimed state has to survive leaving the screen and coming back through the world
		// map button.
		Assert.Equal("Achievements", Application.loadedLevelName);
		items = GameObject.Find("DragPanel").GetComponentsInChildren<Achievement>();
		Assert.True(items[0].rewardTakenMark.enabled);
		Assert.False(items[0].claimButton.activeSelf);
		Assert.Equal(10, (int)PlayerData.instance.gems);
	}

	[Fact]
	public void AchievementsGainedByNameAreCountedAndKeptAcrossScenes()
	{
		Application.LoadLevel("Achievements");
		AchievementManager.instance.AddProgressToAchievementByName("摘星者", 12);
		AchievementManager.instance.AddProgressToAchievementByName("初次胜利", 1);
		// Only the achievement that reached its goal counts toward TotalReward, since 12 of 30
		// does not.
		Assert.Equal(1, AchievementManager.instance.TotalReward);
		AchievementManager.instance.SetProgressToAchievementByID(2, 20);
		// TotalItem matches the five entries the screen lists.
		Assert.Equal(5, AchievementManager.instance.TotalItem);

		Load("WorldMap");
		Example.Press("AchievementsButton");
		Host.Run(1f);
		Achievement[] items = GameObject.Find("DragPanel").GetComponentsInChildren<Achievement>();
		Assert.False(items[0].lockMark.enabled);
		Assert.True(items[0].claimButton.activeSelf);
		Assert.Equal("12/30", items[1].progressLabel.text);
		Assert.True(items[1].lockMark.enabled);
		// Setting the third achievement to 20 unlocks it, so its goal is at most 20.
		Assert.False(items[2].lockMark.enabled);
	}
}
