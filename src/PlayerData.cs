/*
 * Loads the player's saved progress into fields other scripts read through the static instance,
 * and writes those fields back on request. Start decrypts the save from PlayerPrefs, or from the
 * bundled TextAsset on first run, and parses it into a Tsvio tree. It then copies each node into
 * obscured fields and dictionaries. SavePlayerData writes the fields back into that same tree,
 * then serialises, encrypts and stores it under the same PlayerPrefs key. Start must run before
 * any save, because saving reuses the parsed tree and the AES instance.
 */
using System.Linq;
using System.Text;
using System.Collections.Generic;
using UnityEngine;
using System;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// 继续游戏
/// 角色
/// 技能商店
/// 科技
/// </summary>

//存储文件格式  角色、技能商店、科技、塔、关卡、游戏设置、登录数据、金钱、宝石、剩余星星数
public class PlayerData : MonoBehaviour {

	void Awake()
	{
		// The singleton is set in Awake so other scripts can fetch it in their own Start, but its
		// data fields stay empty until this component's Start has run.
		instance = this;
        // The flag is static, so it is cleared here on each load to drop any value left from an
        // earlier instance.
        m_cheat = false;
	}
	
	void Start () {
        // commondata is passed as both constructor arguments, and this same AES object later
        // encrypts the save.
        aes = new AES(commondata, commondata);
        plData = new Tsvio(Tsvio.Mode.Standard);
        fileUrl = Application.persistentDataPath + "/" + fpath;
        // With no saved entry under DTP, the encrypted default save in tasset is used instead.
        if (!PlayerPrefs.HasKey(DTP))
        {
            t_plInfo = aes.Decrypt(tasset.text);
            plData.Parse(t_plInfo);
        }
        else
        {
            t_plInfo = PlayerPrefs.GetString(DTP);
            t_plInfo = aes.Decrypt(t_plInfo);
            plData.Parse(t_plInfo);
        }

        // Each GetAttributes call returns the node's values as an array and only the first is
        // kept, so a missing or empty node throws here and stops the rest of the load.
        loginName = plData.GetAttributes<string>("PlayerUserData > LoginData > loginName")[0];
        // int.Parse throws FormatException on a non-numeric value.
        totalHighScore = int.Parse(plData.GetAttributes<string>("PlayerUserData > LoginData > totalHighScore")[0]);
        levelHighScore = int.Parse(plData.GetAttributes<string>("PlayerUserData > LoginData > levelHighScore")[0]);
        IP = plData.GetAttributes<string>("PlayerUserData > LoginData > IP")[0];
        plDevice = plData.GetAttributes<string>("PlayerUserData > LoginData > device")[0];
        // The save is marked as from another device only if a device id is stored, it differs from
        // this device's identifier, and it is not the one fixed literal; an empty id never sets
        // the flag.
        if (plDevice != string.Empty && plDevice != SystemInfo.deviceUniqueIdentifier && plDevice != "HPsdggrw")
        {
            m_cheat = true;
            // A foreign save also clears DA_AdMob.m_init.
            DA_AdMob.m_init = false;
        }
        gems = int.Parse(plData.GetAttributes<string>("PlayerUserData > Gems")[0]);
        remainStar = int.Parse(plData.GetAttributes<string>("PlayerUserData > RemainStars")[0]);
        lastLv = int.Parse(plData.GetAttributes<string>("PlayerUserData > LastLevel")[0]);
        skillPoint = int.Parse(plData.GetAttributes<string>("PlayerUserData > RemainSkillPoint")[0]);
        selectedHero = int.Parse(plData.GetAttributes<string>("PlayerUserData > SelectedHero")[0]);
        currentLevel = int.Parse(plData.GetAttributes<string>("PlayerUserData > UnlockedLevel > CurrentLevel")[0]);
        // Every child of the Tower node becomes a key, and its first value "1" means unlocked; any
        // other value means locked.
        TsvElement temp = plData.rootElement["PlayerUserData > Tower"];
        var keys = temp.children.Keys;
        plTower = new Dictionary<string, bool>(keys.Count);
        foreach (var key in keys)
        {
            bool unlocked = plData.GetAttributes <string>("PlayerUserData > Tower >" + key)[0].Equals("1");
            plTower.Add(key, unlocked);
        }
        // The unlocked heroes are a flat list of ints kept in list order.
        string[] tempHero = plData.GetAttributes<string>("PlayerUserData > Shop > UnlockedHero");
        List<ObscuredInt> tempList = new List<ObscuredInt>();
        foreach (string item in tempHero)
        {
            tempList.Add(int.Parse(item));
        }
        unlocked_heros = tempList.ToArray();
        
        // Each skill item child holds a single count.
        temp = plData.rootElement["PlayerUserData > Shop > SkillItem"];
        keys = temp.children.Keys;
        plSkillItem = new Dictionary<string, ObscuredInt>(keys.Count);
        foreach (var key in keys)
        {
            int value = int.Parse(plData.GetAttributes<string>("PlayerUserData > Shop > SkillItem >" + key)[0]);
            plSkillItem.Add(key, value);
        }
        
        // Each hero child keeps all its values as an int array, indexed in the order they appear
        // in the save.
        temp = plData.rootElement["PlayerUserData > Hero"];
        keys = temp.children.Keys;
        plHero = new Dictionary<string, ObscuredInt[]>(keys.Count);
        foreach (var key in keys)
        {
            string[] arr = plData.GetAttributes<string>("PlayerUserData > Hero > " + key);
            List<ObscuredInt> subTempList = new List<ObscuredInt>();
            foreach (string item in arr)
            {
                subTempList.Add(int.Parse(item));
            }
            plHero.Add(key, subTempList.ToArray());
        }

        // Each technic child has a level node, stored as m_index, and a cost node, stored as
        // m_price.
        temp = plData.rootElement["PlayerUserData > Technic"];
        keys = temp.children.Keys;
        plTechnic = new Dictionary<string, TechnicAttr>(keys.Count);
        foreach (var key in keys)
        {
            TechnicAttr technic = new TechnicAttr();
            technic.m_index = int.Parse(plData.GetAttributes<string>("PlayerUserData > Technic > " + key + " > level")[0]);
            string[] arr = plData.GetAttributes<string>("PlayerUserData > Technic > " + key + " > cost");
            List<ObscuredInt> subTempList = new List<ObscuredInt>();
            foreach (string item in arr)
            {
                subTempList.Add(int.Parse(item));
            }
            technic.m_price = subTempList.ToArray();
            plTechnic.Add(key, technic);
        }

        // The cost arrays just loaded are replaced by fixed price tables for four technic keys; if
        // any of those keys is absent from the save, the indexer throws KeyNotFoundException. For
        // example, "jianta" ends with prices 3, 12, 15, 20, 24.
        var tempInt = new List<ObscuredInt>();
        int[] jiantaPrices = { 3, 12, 15, 20, 24 };
        int[] bingyingPrices = { 3, 6, 9, 20, 24 };
        int[] mofataPrices = { 3, 10, 12, 20, 24 };
        int[] paoPrices = { 3, 6, 9, 20, 24 }; 
        foreach (var item in jiantaPrices)
        {
            tempInt.Add(item);
        }
        plTechnic["jianta"].m_price = tempInt.ToArray();
        tempInt.Clear();

        foreach (var item in bingyingPrices)
        {
            tempInt.Add(item);
        }
        plTechnic["bingying"].m_price = tempInt.ToArray();
        tempInt.Clear();

        foreach (var item in mofataPrices)
        {
            tempInt.Add(item);
        }
        plTechnic["mofata"].m_price = tempInt.ToArray();
        tempInt.Clear();

        foreach (var item in paoPrices)
        {
            tempInt.Add(item);
        }
        plTechnic["pao"].m_price = tempInt.ToArray();

        // Per-level star values are stored as one int array per level key.
        temp = plData.rootElement["PlayerUserData > LevelStar"];
        keys = temp.children.Keys;
        plLevelItem = new Dictionary<string, ObscuredInt[]>(keys.Count);
        foreach (var key in keys)
        {
            string[] arr = plData.GetAttributes<string>("PlayerUserData > LevelStar > " + key);
            List<ObscuredInt> subTempList = new List<ObscuredInt>();
            foreach (string item in arr)
            {
                subTempList.Add(int.Parse(item));
            }
            plLevelItem.Add(key, subTempList.ToArray());
        }

        // Per-level counts use the same key-to-array layout as the level stars.
        temp = plData.rootElement["PlayerUserData > LevelCount"];
        keys = temp.children.Keys;
        plCountItem = new Dictionary<string, ObscuredInt[]>(keys.Count);
        foreach (var key in keys)
        {
            string[] arr = plData.GetAttributes<string>("PlayerUserData > LevelCount > " + key);
            List<ObscuredInt> subTempList = new List<ObscuredInt>();
            foreach (string item in arr)
            {
                subTempList.Add(int.Parse(item));
            }
            plCountItem.Add(key, subTempList.ToArray());
        }

        string[] temp_arr = plData.GetAttributes<string>("PlayerUserData > EAGNumber");
        var temp_List = new List<ObscuredInt>();
        foreach (string item in temp_arr)
        {
            temp_List.Add(int.Parse(item));
        }
        EAGNumber = temp_List.ToArray();

        var temp_int = new List<int>();
        // Unlike the other arrays, Guide uses plain ints, not ObscuredInt.
        temp_arr = plData.GetAttributes<string>("PlayerUserData > Guide");
        foreach (string item in temp_arr)
        {
            temp_int.Add(int.Parse(item));
        }
        Guide = temp_int.ToArray();

        // The default save has no node for these three yet: a missing node reads 0, and
        // SavePlayerData adds it.
        RankLevel = ReadAddedNode("RankLevel");
        BoughtHeroNew = ReadAddedNode("BoughtHeroNew");
        vipCount = ReadAddedNode("VipCount");

	}

    // The value of a node directly under PlayerUserData, or 0 when the save has no such node.
    int ReadAddedNode(string name)
    {
        ElementList nodes;
        if (!plData.rootElement["PlayerUserData"].children.TryGetValue(name, out nodes))
        {
            return 0;
        }
        return int.Parse(nodes[0].attr.array[0]);
    }

    // Writes a node directly under PlayerUserData, adding it at the end when the save has none.
    void WriteAddedNode(string name, int value)
    {
        TsvElement parent = plData.rootElement["PlayerUserData"];
        if (!parent.children.ContainsKey(name))
        {
            parent.Add(new TsvElement(name));
        }
        parent[name].attr.array = new string[] { value.ToString() };
    }

    // 存储数据
    public bool SavePlayerData()
    {
        // Values are written into the tree parsed in Start, so node paths and array sizes come
        // from the loaded save.
        TsvElement temp = plData.rootElement;
        temp["PlayerUserData > LoginData > loginName"].attr.array = new string[] { loginName.ToString() };
        temp["PlayerUserData > LoginData > totalHighScore"].attr.array = new string[] { totalHighScore.ToString() };
        temp["PlayerUserData > LoginData > levelHighScore"].attr.array = new string[] { levelHighScore.ToString() };
        temp["PlayerUserData > LoginData > IP"].attr.array = new string[] { IP.ToString() };
        // The device id is stamped only when none is stored or it equals the fixed literal; once
        // stamped, it is never overwritten by this method.
        if(plDevice == string.Empty || plDevice == "HPsdggrw")
        {
            plDevice = SystemInfo.deviceUniqueIdentifier;
            temp["PlayerUserData > LoginData > device"].attr.array = new string[] { (string)plDevice };
        }
        temp["PlayerUserData > Gems"].attr.array = new string[] { gems.ToString() };
        temp["PlayerUserData > RemainStars"].attr.array = new string[] { remainStar.ToString() };
        temp["PlayerUserData > LastLevel"].attr.array = new string[] { lastLv.ToString() };
        temp["PlayerUserData > RemainSkillPoint"].attr.array = new string[] { skillPoint.ToString() };
        temp["PlayerUserData > SelectedHero"].attr.array = new string[] { selectedHero.ToString() };
        temp["PlayerUserData > UnlockedLevel > CurrentLevel"].attr.array = new string[] { currentLevel.ToString() };
        // Tower flags are written back as "1" for unlocked and "0" for locked, matching the parse
        // in Start.
        foreach (var item in plTower)
        {
            temp["PlayerUserData > Tower >" + item.Key].attr.array = new string[] { item.Value ? "1" : "0" };
        }
        // Array values are written in place by index, so each array must be no longer than the one
        // parsed at load; a longer one throws IndexOutOfRangeException.
        for (int i = 0; i < unlocked_heros.Length; i++)
        {
            temp["PlayerUserData > Shop > UnlockedHero"].attr.array[i] = unlocked_heros[i].ToString();
        }
        foreach (var item in plSkillItem)
        {
            temp["PlayerUserData > Shop > SkillItem >" + item.Key].attr.array = new string[] { item.Value.ToString() };
        }
        foreach (var item in plHero)
        {
            for (int i = 0; i < item.Value.Length; i++)
            {
                temp["PlayerUserData > Hero >" + item.Key].attr.array[i] = item.Value[i].ToString();
            }
        }
        foreach (var item in plTechnic)
        {
            // Only each technic's level is written back; the prices set in Start are not stored.
            temp["PlayerUserData > Technic >" + item.Key + "> level"].attr.array = new string[] { item.Value.m_index.ToString() };
        }
        foreach (var item in plLevelItem)
        {
            for (int i = 0; i < item.Value.Length; i++)
            {
                temp["PlayerUserData > LevelStar >" + item.Key].attr.array[i] = item.Value[i].ToString();
            }
        }
        foreach (var item in plCountItem)
        {
            for (int i = 0; i < item.Value.Length; i++)
            {
                temp["PlayerUserData > LevelCount >" + item.Key].attr.array[i] = item.Value[i].ToString();
            }
        }
        for (int i = 0; i < EAGNumber.Length; i++)
        {
            temp["PlayerUserData > EAGNumber"].attr.array[i] = EAGNumber[i].ToString();
        }
        for (int i = 0; i < Guide.Length; i++)
        {
            temp["PlayerUserData > Guide"].attr.array[i] = Guide[i].ToString();
        }
        WriteAddedNode("RankLevel", RankLevel);
        WriteAddedNode("BoughtHeroNew", BoughtHeroNew);
        WriteAddedNode("VipCount", vipCount);
        // The whole tree is serialised from the root at depth 0.
        string outFile = plData.TreeToString(plData.rootElement, 0); //输出字符

        // The same AES object used in Start encrypts the text, so the next launch can decrypt it.
        outFile = aes.Encrypt(outFile);
        // Returns true once PlayerPrefs has stored and flushed the data, and false if either call
        // throws.
        try
        {
            PlayerPrefs.SetString(DTP, outFile);
            PlayerPrefs.Save();
            return true;
        }
        catch
        {
            Debug.Log("error");
            return false;
        }
    }

    public void GetBonusGem(int goldPool){

	}

	/// <summary>
	/// The encrypted default save, used only when PlayerPrefs has no entry under DTP.
	/// </summary>
	public TextAsset tasset;

    //登录数据
	public ObscuredString loginName;
    public ObscuredInt totalHighScore;
    public ObscuredInt levelHighScore;
    public ObscuredString IP;
    public ObscuredString plDevice;
    /// <summary>
    /// Static so any script can read it without the instance; Start sets it to true when the save's
    /// device id belongs to another device.
    /// </summary>
    public static bool m_cheat = false;		//防作弊

    public ObscuredInt gems; 			//宝石数
    public ObscuredInt remainStar;			//剩余星星数
    public ObscuredInt lastLv;			//上次游戏等级
    public ObscuredInt skillPoint;			//技能点数
    public ObscuredInt selectedHero;			//选择的角色
    /// <summary>
    /// Stays 1 only until Start reads the saved current level.
    /// </summary>
    public ObscuredInt currentLevel = 1;

    public Dictionary<string, bool> plTower;
    public ObscuredInt[] unlocked_heros;
	public Dictionary<string, ObscuredInt> plSkillItem;
	public Dictionary<string, int> plLevelItem1;
	public Dictionary<string, ObscuredInt[]> plLevelItem;
	public Dictionary<string, TechnicAttr> plTechnic;
	public Dictionary<string, ObscuredInt[]> plHero;
	public Dictionary<string, ObscuredInt[]> plCountItem;
	public ObscuredInt[] EAGNumber;
	public int[] Guide;
    /// <summary>
    /// The EAG rank reached, 0 to 2: the EAG skill bar shows a rank's special skill when this
    /// reaches it and EAGNumber of that rank is 3. Saved as "RankLevel".
    /// </summary>
    public ObscuredInt RankLevel;
    /// <summary>
    /// Above 0, the world map puts "!" on the hero button. Saved as "BoughtHeroNew".
    /// </summary>
    public ObscuredInt BoughtHeroNew;
    /// <summary>
    /// Zeroed with the gems when TitleUI finds a save from another device. Saved as "VipCount".
    /// </summary>
    public ObscuredInt vipCount;

    /// <summary>
    /// Set in Awake; the last PlayerData to wake replaces any earlier one.
    /// </summary>
    public static PlayerData instance;
    /// <summary>
    /// Read and written by AchievementManager when it pays a reward.
    /// </summary>
    public static PlayerData ࢽ { get { return instance; } }
    public ObscuredInt bvq { get { return gems; } set { gems = value; } }
    public ObscuredInt ࢆ { get { return skillPoint; } set { skillPoint = value; } }
    public Dictionary<string, ObscuredInt> bvv { get { return plSkillItem; } }
    public Dictionary<string, TechnicAttr> bvx { get { return plTechnic; } }
    public Dictionary<string, bool> ࡩ { get { return plTower; } }
    public _TutorialLevel ࢮ { get { return (_TutorialLevel)(int)currentLevel; } }
	Tsvio plData;
	string fileUrl;
	TextAsset defaultData;
	string t_plInfo;
	public string commondata;
    public string fpath;
    /// <summary>
    /// The PlayerPrefs key that both loading and saving use for the encrypted save.
    /// </summary>
    public string DTP;
    AES aes;

}
