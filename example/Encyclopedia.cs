// The encyclopedia and the achievements of the start: the scene "Baike" that the world map's
// encyclopedia button loads, the scene "Achievements", and the battle's part that shows newly met
// enemies and unlocks their entries. The entries are the data file Baike.txt (copied to the
// persistent folder on first use), the achievements the data file AchievementRecord.txt.
using UnityEngine;

public static partial class Example
{
	/// <summary>The enemies each region's battles bring for the first time, as "wave-name+name,...":
	/// the wave counts from 0, the names are the encyclopedia's first column.</summary>
	public static readonly string[] LevelNewUnits = { "0-Creep", "0-Enemy2", "0-Enemy3", "0-Enemy4", "0-Enemy5",
		"0-Enemy6", "0-Enemy7", "0-Enemy8", "0-Enemy9", "0-Enemy10", "0-Enemy11", "0-Enemy12", "0-Enemy13", "0-Enemy14", "0-Enemy15" };

	/// <summary>The encyclopedia: BaiKeManager on "BaikeUI" with the enemy and friend panels (each
	/// holding its cursor, the entries are added under them), the entry's name, picture (one for each
	/// panel), text, HP, attack, armour and speed, the buttons "EnemyButton" and "FriendButton", and
	/// the way back to the world map. The prefab "BaikeItem": an entry's icon and lock mark.</summary>
	public static void BuildEncyclopedia()
	{
		if(FadeAnim.Instance == null)
			BuildFade();
		GameObject item = Child("BaikeItem", Prefab("Prefabs"), true);
		item.AddComponent<BaikeItemInformation>();
		Widget<UISprite>("Icon", item);
		Widget<UISprite>("Lock", item);
		Host.resources["BaikeItem"] = item;

		GameObject root = new GameObject("BaikeUI");
		BaiKeManager baike = root.AddComponent<BaiKeManager>();
		baike.tAsset = Resources.Load<TextAsset>("Baike");
		baike.clickA = new AudioClip { name = "clickItem" };
		baike.closeA = new AudioClip { name = "clickMove" };
		baike.resetA = new AudioClip { name = "reset" };
		baike.enemyPanel = Widget<UIPanel>("EnemyPanel", root);
		baike.enemycursor = Widget<UISprite>("Cursor", baike.enemyPanel.gameObject).transform;
		baike.friendPanel = Widget<UIPanel>("FriendPanel", root);
		baike.friendcursor = Widget<UISprite>("Cursor", baike.friendPanel.gameObject).transform;
		baike.name = Widget<UILabel>("Name", root);
		baike.picSprite = Widget<UISprite>("Picture", root);
		baike.bSprite = Widget<UISprite>("EnemyPicture", root);
		baike.bSprite2 = Widget<UISprite>("FriendPicture", root);
		baike.introduction = Widget<UILabel>("Introduction", root);
		baike.HP = Widget<UILabel>("HP", root);
		baike.attackSprite = Widget<UISprite>("AttackType", root);
		baike.attack = Widget<UILabel>("Attack", root);
		baike.armorSprite = Widget<UISprite>("ArmorType", root);
		baike.armor = Widget<UILabel>("Armor", root);
		baike.moveSpeed = Widget<UILabel>("MoveSpeed", root);
		Button("EnemyButton", root, root, "ShowEnemyPanel");
		Button("FriendButton", root, root, "ShowFriendPanel");
		GoToScene back = Widget<GoToScene>("Back", root);
		back.ToScene = "WorldMap";
		back.closeA = baike.closeA;
	}

	/// <summary>The achievements: the save, AchievementManager with its record, AchievementsUIManager
	/// on "AchievementsUI" laying the list out under "Camera/Anchor/DragPanel", and the way back to
	/// the world map. The prefab "Achievement": the name, description, progress, icon, lock mark,
	/// the claim button ("Claim") and the mark of a reward taken.</summary>
	public static void BuildAchievements()
	{
		if(FadeAnim.Instance == null)
			BuildFade();
		BuildPlayerData();
		GameObject item = Child("Achievement", Prefab("Prefabs"), true);
		Achievement achievement = item.AddComponent<Achievement>();
		achievement.nameLabel = Widget<UILabel>("Name", item);
		achievement.descriptionLabel = Widget<UILabel>("Description", item);
		achievement.progressLabel = Widget<UILabel>("Progress", item);
		achievement.icon = Widget<UISprite>("Icon", item);
		achievement.lockMark = Widget<UISprite>("Lock", item);
		achievement.claimButton = Button("Claim", item, item, "Claim");
		Widget<UISprite>("Background", achievement.claimButton);
		achievement.rewardTakenMark = Widget<UISprite>("Taken", item);
		Host.resources["Achievement"] = item;

		GameObject records = new GameObject("AchievementManager");
		records.SetActive(false);
		records.AddComponent<AchievementManager>().tasset = Resources.Load<TextAsset>("AchievementRecord");
		records.SetActive(true);

		GameObject root = new GameObject("AchievementsUI");
		Widget<UIPanel>("DragPanel", Child("Anchor", Widget<UICamera>("Camera", root).gameObject, true));
		root.AddComponent<AchievementsUIManager>();
		Widget<GoToScene>("Back", root).ToScene = "WorldMap";
	}

	/// <summary>The battle's discoveries: BaikeLockManager with the encyclopedia, and DiscoveryUI on
	/// the HUD with the new enemies of each region, a grid of four hidden avatar buttons (each an "avt"
	/// sprite; a tap sends ShowInfo) and the shut info panel, whose "Panel" plays its opening tween and
	/// shows the big avatar, the text and two notes, with a "Close" button.</summary>
	static void BuildDiscovery(GameObject hud)
	{
		new GameObject("BaikeLock").AddComponent<BaikeLockManager>().tAsset = Resources.Load<TextAsset>("Baike");
		DiscoveryUI discovery = Widget<DiscoveryUI>("Discovery", hud);
		GameObject ui = discovery.gameObject;
		discovery.levelNewUnits = LevelNewUnits;
		discovery.grid = Widget<UIGrid>("Grid", ui);
		discovery.buttons = new UIButton[4];
		for(int i = 0; i < discovery.buttons.Length; i++)
		{
			GameObject button = Button("NewEnemy" + i, discovery.grid.gameObject, ui, "ShowInfo");
			Widget<UISprite>("avt", button);
			discovery.buttons[i] = button.AddComponent<UIButton>();
			button.SetActive(false);
		}
		discovery.infoPanel = Widget<UIPanel>("DiscoveryInfo", ui).gameObject;
		GameObject panel = Widget<iTweenEvent>("Panel", discovery.infoPanel).gameObject;
		discovery.bigAvt = Widget<UISprite>("BigAvatar", panel);
		discovery.detailLabel = Widget<UILabel>("Detail", panel);
		discovery.info1 = Widget<UILabel>("Info1", panel);
		discovery.info2 = Widget<UILabel>("Info2", panel);
		Button("Close", panel, ui, "CloseInfo");
		discovery.infoPanel.SetActive(false);
	}
}
