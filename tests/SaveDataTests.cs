/*
 * Covers loading and saving PlayerData, achievement progress and rewards, the two text-table
 * lookups, the build check and the anti-cheat obscured types. Each test points the persistent-data
 * variable at a new folder and resets the host. StartPlayerData builds the player data through
 * Example and runs one frame, after which PlayerData.instance holds the loaded or default save. A
 * restart is simulated by Host.Reset followed by another StartPlayerData, which reads back the
 * "DTP" PlayerPrefs entry.
 */
using System;
using System.IO;
using CodeStage.AntiCheat.ObscuredTypes;
using CodeStage.AntiCheat.Signing;
using UnityEngine;
using Xunit;

// The player save, the achievements, the text tables and the anti-cheat types, each in a
// persistent folder of its own.
public class SaveDataTests : IDisposable
{
	/// <summary>
	/// Used as both AES arguments to build a save in the form the loader accepts.
	/// </summary>
	const string CommonData = "game-common-data";
	readonly string folder = Path.Combine(Path.GetTempPath(), "save-tests-" + Guid.NewGuid().ToString("N"));
	readonly string oldFolder = Environment.GetEnvironmentVariable("GAME_PERSISTENT_PATH");

	public SaveDataTests()
	{
		Environment.SetEnvironmentVariable("GAME_PERSISTENT_PATH", folder);
		Host.Reset();
	}

	public void Dispose()
	{
		Environment.SetEnvironmentVariable("GAME_PERSISTENT_PATH", oldFolder);
		// The host is reset again after the variable is restored, so no state outlives the folder
		// deleted next.
		Host.Reset();
		Directory.Delete(folder, true);
	}

	// As the scene holds it: the default save in tasset, the key and the PlayerPrefs entry set.
	static PlayerData StartPlayerData()
	{
		PlayerData data = Example.BuildPlayerData();
		// The loading runs on this frame; before it the instance and values are not set.
		Host.Frame();
		return data;
	}

	[Fact]
	public void FirstRunReadsTheDefaultSave()
	{
		PlayerData data = StartPlayerData();

		// With no "DTP" entry the values come from the default save in the PlayerData text asset.
		Assert.False(PlayerPrefs.HasKey("DTP"));
		Assert.Same(data, PlayerData.instance);
		Assert.Equal(0, (int)data.gems);
		Assert.Equal(0, (int)data.remainStar);
		Assert.Equal(1, (int)data.currentLevel);
		Assert.Equal(-1, (int)data.selectedHero);
		Assert.Equal(new[] { 0, -1, -1, -1, -1, -1 }, Array.ConvertAll(data.plLevelItem["Level1"], v => (int)v));
		Assert.Equal(15, data.plCountItem.Count);
		Assert.Equal(20, data.plTower.Count);
		Assert.False(data.plTower["SGT"]);
		Assert.Equal(new[] { "Liubang", "Fankuai", "Chenping", "Zhangliang" }, data.plHero.Keys);
		Assert.Equal(4, data.unlocked_heros.Length);
		Assert.Equal(0, (int)data.plTechnic["mofata"].m_index);
		Assert.Equal(new[] { 3, 10, 12, 20, 24 }, Array.ConvertAll(data.plTechnic["mofata"].m_price, v => (int)v));
		Assert.Equal(0, (int)data.plSkillItem["storm"]);
		Assert.Equal(6, data.Guide.Length);
		Assert.False(PlayerData.m_cheat);
	}

	[Fact]
	public void SavedProgressComesBackEncrypted()
	{
		PlayerData data = StartPlayerData();
		data.gems = 25;
		data.plTechnic["pao"].m_index = 2;
		data.plLevelItem["Level1"][1] = 3;

		Assert.True(data.SavePlayerData());
		string stored = PlayerPrefs.GetString("DTP");
		// The stored text lacks the plain field name, showing the save is not written as readable
		// text.
		Assert.DoesNotContain("Gems", stored);

		Host.Reset();
		PlayerData again = StartPlayerData();
		Assert.NotSame(data, again);
		Assert.Equal(25, (int)again.gems);
		Assert.Equal(2, (int)again.plTechnic["pao"].m_index);
		Assert.Equal(3, (int)again.plLevelItem["Level1"][1]);
		// A reloaded save carries this device's identifier and is not flagged as cheating.
		Assert.Equal(SystemInfo.deviceUniqueIdentifier, (string)again.plDevice);
		Assert.False(PlayerData.m_cheat);
	}

	[Theory]
	[InlineData("someone-elses-phone", true)]
	[InlineData("HPsdggrw", false)]
	[InlineData("", false)]
	public void OnlyASaveStampedByAnotherDeviceIsFlagged(string device, bool flagged)
	{
		// The default save is decrypted, its device field replaced, re-encrypted and stored under
		// "DTP", so the next load reads a save stamped with the given device.
		AES aes = new AES(CommonData, CommonData);
		Tsvio save = new Tsvio(Tsvio.Mode.Standard);
		save.Parse(aes.Decrypt(Resources.Load<TextAsset>("PlayerData").text));
		save["PlayerUserData > LoginData > device"].attr.array = new[] { device };
		PlayerPrefs.SetString("DTP", aes.Encrypt(save.TreeToString(save.rootElement, 0)));
		// Set true beforehand so the test can see the load clear it exactly when the save is
		// flagged.
		DA_AdMob.m_init = true;

		StartPlayerData();

		Assert.Equal(flagged, PlayerData.m_cheat);
		Assert.Equal(!flagged, DA_AdMob.m_init);
	}

	[Fact]
	public void ObscuredValuesReadBackAfterAKeyChange()
	{
		ObscuredInt i = 1234;
		ObscuredLong l = 9000000000L;
		ObscuredDouble d = 2.5;
		ObscuredString s = "Zhangliang";
		ObscuredInt loaded = 5;
		ObscuredLong loadedLong = 5L;
		// The stored form of 2.5 differs from its raw bits.
		Assert.NotEqual(BitConverter.DoubleToInt64Bits(2.5), d.GetEncrypted());

		ObscuredInt.SetNewCryptoKey(77);
		ObscuredLong.SetNewCryptoKey(78);
		ObscuredDouble.SetNewCryptoKey(79);
		ObscuredString.SetNewCryptoKey("k2");
		// Values made before the key change still read back, and copies step correctly under the
		// new keys: 2.5 + 1 = 3.5, 1234 + 1 = 1235, 9000000000 - 1 = 8999999999.
		ObscuredDouble d2 = d;
		d2++;
		ObscuredInt i2 = i;
		i2++;
		ObscuredLong l2 = l;
		l2--;
		ObscuredString s2 = "Liubang";

		Assert.Equal(1234, (int)i);
		Assert.Equal(9000000000L, (long)l);
		Assert.Equal(2.5, (double)d);
		Assert.Equal(3.5, (double)d2);
		Assert.Equal(1235, (int)i2);
		Assert.Equal(8999999999L, (long)l2);
		Assert.Equal("Zhangliang", (string)s);
		Assert.True(s2 == "Liubang");
		ObscuredInt i3 = 1234;
		ObscuredLong l3 = 9000000000L;
		// Equals compares decrypted values, both typed and through object.
		Assert.True(i.Equals(i3) && i.Equals((object)i3) && !i.Equals((ObscuredInt)(1234 ^ 444444 ^ 77)));
		Assert.True(l.Equals(l3) && l.Equals((object)l3));
		// Raw values moved with GetEncrypted and SetEncrypted under one key give back the same
		// numbers.
		loaded.SetEncrypted(i3.GetEncrypted());
		loadedLong.SetEncrypted(l3.GetEncrypted());
		Assert.Equal(1234, (int)loaded);
		Assert.Equal(9000000000L, (long)loadedLong);
		Assert.Equal(0, (int)new ObscuredInt());
		Assert.Equal(0L, (long)new ObscuredLong());
		// Only the int and long keys are set again; the double and string keys stay at 79 and "k2"
		// while ObscuredDoubleTest runs.
		ObscuredInt.SetNewCryptoKey(444444);
		ObscuredLong.SetNewCryptoKey(444444);

		StringWriter log = new StringWriter();
		TextWriter console = Console.Out;
		// Console output is captured for the sample's first frame, and finally restores
		// Console.Out even if that frame throws.
		Console.SetOut(log);
		try
		{
			new GameObject("ObscuredDoubleTest").AddComponent<ObscuredDoubleTest>();
			Host.Frame();
		}
		finally
		{
			Console.SetOut(console);
		}
		Assert.Contains("Level progress: 41.676854323%, until finish: 58.323145677%", log.ToString());
	}

	[Fact]
	public void AchievementsCountProgressAndPayFinishedOnes()
	{
		PlayerData data = StartPlayerData();
		AchievementManager achievements = StartAchievements();
		Assert.Equal(5, achievements.achievements.Count);

		achievements.AddProgressToAchievementByID(3, 5);
		// After this claim the eleck item count is still 0.
		achievements.GotReward("雷电之主");
		Assert.Equal(0, (int)data.plSkillItem["eleck"]);
		Assert.True(achievements.achievements[3].ࡽ);

		achievements.AddProgressToAchievementByID(0, 1);
		achievements.GotReward("初次胜利");
		achievements.AddProgressToAchievementByID(1, 10);
		achievements.AddProgressToAchievementByID(1, 20);
		achievements.GotReward("摘星者");
		achievements.AddProgressToAchievementByID(2, 20);
		achievements.GotReward("陷阱大师");
		// The three claims above together pay 10 gems, 5 skill points and 3 traps.
		Assert.Equal(10, (int)data.gems);
		Assert.Equal(5, (int)data.skillPoint);
		Assert.Equal(3, (int)data.plSkillItem["trap"]);

		// After the restart gems and skill points come back from the save, and achievement
		// progress is read from Achievement.txt in the test folder.
		Host.Reset();
		data = StartPlayerData();
		Assert.Equal(10, (int)data.gems);
		Assert.Equal(5, (int)data.skillPoint);
		achievements = StartAchievements();
		Assert.True(File.Exists(Path.Combine(folder, "Achievement.txt")));
		Assert.False(achievements.achievements[0].ࡽ);
		Assert.True(achievements.achievements[0].ne);
		Assert.Equal(5, achievements.achievements[3].nf);
		Assert.True(achievements.achievements[3].ࡽ);
	}

	// Its record is an inspector field, set before Awake as the engine does.
	static AchievementManager StartAchievements()
	{
		GameObject go = new GameObject("Achievements");
		// Adding a component to an inactive object holds back Awake, which is what lets tasset be
		// assigned first.
		go.SetActive(false);
		AchievementManager manager = go.AddComponent<AchievementManager>();
		manager.tasset = Resources.Load<TextAsset>("AchievementRecord");
		go.SetActive(true);
		return manager;
	}

	[Fact]
	public void TextTablesTranslate()
	{
		// language is static, so its old value is put back in finally even if an assertion fails.
		SystemLanguage language = StringTableManager.language;
		try
		{
			StringTableManager.language = SystemLanguage.English;
			Assert.Equal("Attack", StringTableManager.GetString(EStringTable.String_Attack));
			StringTableManager.language = SystemLanguage.Chinese;
			Assert.Equal("提示", StringTableManager.GetString(EStringTable.String_Tips));
		}
		finally
		{
			StringTableManager.language = language;
		}

		PpLanguage.Init();
		PpLanguage.Setup("English", "Chinese");
		// The argument replaces "@" in the key; with true, "Quit" comes back in Chinese, the
		// second language set up; an unknown key is returned unchanged.
		Assert.Equal("Level 3", PpLanguage.Get("Level @", "3"));
		Assert.Equal("退出", PpLanguage.Get("Quit", true));
		Assert.Equal("Unknown key", PpLanguage.Get("Unknown key"));
	}

	[Fact]
	public void WithoutSignaturesTheBuildIsNotVerified()
	{
		// The test build carries no signatures, so the integrity check reports false.
		Assert.False(IntegrityChecker.Valid());
	}
}
