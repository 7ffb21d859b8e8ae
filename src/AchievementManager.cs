/*
 * Keeps achievement records in a Tsvio document saved as Achievement.txt under the persistent data
 * path, copying the bundled TextAsset there on first run and then reading the saved copy. Awake
 * parses each child of AchievementRecord into an AchievementItem keyed by load order. The progress
 * methods find an item by that key or by name and pass it the change. They then write the changed
 * attributes back into the same tdata and save the whole file. GotReward marks a reward as taken
 * and credits it to PlayerData.ࢽ. Awake must run first, because every other method relies on
 * instance, tdata, dataFile and achievements.
 */
using UnityEngine;
using System.IO;
using System.Linq;
using System.Text;
using System;
using System.Collections.Generic;


public class AchievementManager : MonoBehaviour {
	
	public TextAsset tasset;
	/// <summary>
	/// Set in Awake; AchievementsUIManager reads it in Start, so this object's Awake has to have
	/// run before then.
	/// </summary>
	public static AchievementManager instance;
	
	private int totalReward;
	private int totalItem;
	/// <summary>
	/// Keys are 0-based positions in the order the AchievementRecord children are enumerated, not
	/// the children's own names.
	/// </summary>
	public Dictionary <int, AchievementItem> achievements = new  Dictionary < int, AchievementItem > ();
	private Tsvio tdata;
	private string dataFile;
	private TextAsset textAsset;
	private string sAchList;
	string currentText = string.Empty;
	GameObject newitem;
	
	public int TotalReward
	{
		get
		{
			{
				return totalReward;
			}
		}
	}
	public int TotalItem
	{
		get
		{
			{
				return totalItem;
			}
		}
	}

	/// <summary>
	/// The bundled data is written out only when no saved file exists; after that the file on disk
	/// is parsed, so saved progress takes precedence over the asset.
	/// </summary>
	void Awake() {
		instance = this;		
		tdata = new Tsvio (Tsvio.Mode.Advanced);
		dataFile = Application.persistentDataPath + "/Achievement.txt";
		if (!File.Exists(dataFile)){
			tdata.Parse(System.Text.Encoding.UTF8.GetString(tasset.bytes));
			tdata.SaveTo(dataFile);
			
		}
		sAchList = File.ReadAllText( dataFile, System.Text.Encoding.UTF8);
		tdata.Parse(sAchList );
		TsvElement root = tdata["AchievementRecord"];
		
		Dictionary<string, ElementList>.KeyCollection AchKeys =  root.children.Keys; 
		int index = 0;
		foreach (string AchKey in AchKeys)
		{
			AchievementItem achItem = new AchievementItem();
			// Name and description may hold several attribute values, which are joined with no
			// separator, so the values "a" and "b" become "ab".
			achItem.ࡵ = string.Join("",tdata["AchievementRecord > "+AchKey+" > name"].attr.array);
			achItem.ࢣ = string.Join("",tdata["AchievementRecord > "+AchKey+" > description"].attr.array);
			// The reward attribute needs at least two values: the first is the type string that
			// GotReward looks up in rewardTypes, the second an amount; a non-numeric amount throws
			// and stops Awake.
			achItem.ࣀ = tdata.GetAttributes<string>("AchievementRecord > "+AchKey+" > reward")[0];
			achItem.nd = System.Convert.ToInt16(tdata.GetAttributes<string>("AchievementRecord > "+AchKey+" > reward")[1]);
			achItem.ng = string.Join("",tdata["AchievementRecord > "+AchKey+" > aUISpriteName"].attr.array);
			// Only the exact text "1" gives true; "0", "true" or anything else gives false.
			achItem.ࡽ =  tdata.GetAttributes<string>("AchievementRecord > "+AchKey+" > locked")[0].Equals("1");
			achItem.ne = tdata.GetAttributes<string>("AchievementRecord > "+AchKey+" > gotReward")[0].Equals("1");
			// int.Parse throws on empty or non-numeric progress values, which aborts the loading
			// loop.
			achItem.nf = int.Parse(tdata.GetAttributes<string>("AchievementRecord > "+AchKey+" > currentProgress")[0]);
			achItem.ࠋ = int.Parse(tdata.GetAttributes<string>("AchievementRecord > "+AchKey+" > maxProgress")[0]);
			achievements.Add(index,achItem);
			index+=1;
		}

	}

	/// <summary>
	/// Replaces the saved file and tdata with the bundled data; the achievements dictionary and its
	/// items are left as they are.
	/// </summary>
	internal void ResetAchievement () {
		tdata = new Tsvio (Tsvio.Mode.Advanced);
		dataFile = Application.persistentDataPath + "/Achievement.txt";
		tdata.Parse(System.Text.Encoding.UTF8.GetString(tasset.bytes));
		tdata.SaveTo(dataFile);
	}
		
	/// <summary>
	/// Scans every entry, so when names repeat the last match wins; returns -1 when nothing
	/// matches, which GetAchievementByID turns into null because keys start at 0.
	/// </summary>
	private int GetAchievementByName(string aachName) {
		int achId = -1;
		try {
			foreach (KeyValuePair<int,AchievementItem> kvp  in achievements){
				if (aachName == kvp.Value.ࡵ){
					achId = kvp.Key;
				}
			}
		} catch (Exception e){
			Debug.LogWarning("achievement not found - return default value");
			Debug.LogWarning(e);
		}
		if (achId == -1) {
			Debug.LogWarning("achievement not found - return default value");
			
		}
		return achId;
	}
	
	private AchievementItem GetAchievementByID(int aachID) {
		AchievementItem achItem;
		try{
			if (achievements.ContainsKey(aachID)) {
				achItem = achievements[aachID];
				return achItem;
			} else {
				return null;
			}
		} catch (Exception e){
			Debug.LogWarning("achievement not found - return default value");
			Debug.LogWarning(e);
			return null;
		}

	}
	
	/// <summary>
	/// When AddProgress returns true, the item is saved with "false", which writes locked as 0, and
	/// the totals are recounted. Otherwise progress is saved only while ࡽ is still true, and
	/// nothing is written at all if it is false.
	/// </summary>
	internal void AddProgressToAchievementByID(int aachID, int aprogress) {
		AchievementItem achItem = GetAchievementByID(aachID);
		if (achItem == null || achItem.ࡵ == null) {
			Debug.LogWarning("achievemnet that doesn't exist: " + aachID);
			return;
		}
		if(achItem.AddProgress(aprogress)){
			Debug.LogWarning("achievement earned");
			SaveAchievement(achItem,aachID, "false");
			UpdateTotalReward();
		}else if(achItem.ࡽ){
			Debug.LogWarning("achievement UPDATED");
			SaveAchievement(achItem,aachID);
		}
		
	}
	
	internal void AddProgressToAchievementByName(string aachName, int aprogress) {
		int achID = GetAchievementByName(aachName);
		AchievementItem achItem = GetAchievementByID(achID);
		if (achItem == null || achItem.ࡵ == null) {
			Debug.LogWarning("achievemnet that doesn't exist: " + aachName);
			return;
		}
		if(achItem.AddProgress(aprogress)){
			Debug.LogWarning("achievement earned");
			SaveAchievement(achItem,achID, "false");
			UpdateTotalReward();
		}else if(achItem.ࡽ){
			Debug.LogWarning("achievement UPDATED");
			SaveAchievement(achItem,achID);
		}
		
	}
	/// <summary>
	/// Built lazily on the first GotReward and shared by all instances; each reward type string
	/// maps to a case below.
	/// </summary>
	static Dictionary<string, int> rewardTypes;
	internal void GotReward(string aRewardName)
	{
		int achID  = GetAchievementByName(aRewardName);
		AchievementItem aAchItem = GetAchievementByID(achID);
		// Acts only once per achievement: ne is set and gotReward written as 1 before crediting,
		// so a repeat call does nothing. An unknown type string still marks the reward as taken
		// but credits nothing. Example: reward values "gem" and "50" add 50 to bvq.
		if (!aAchItem.ࡽ && !aAchItem.ne)
		{
			aAchItem.ne = true;
			this.SaveAchievement(aAchItem, achID, "true");

			String rewardName = aAchItem.ࣀ;
			
			if (rewardName != null)
			{		
				
				int rewardType;
				if (rewardTypes == null)
				{
					rewardTypes = new Dictionary<string, int>(5);
					rewardTypes.Add("gem", 0);
					rewardTypes.Add("skillpoint", 1);
					rewardTypes.Add("skill3", 2);
					rewardTypes.Add("skill4", 3);
					rewardTypes.Add("skill5", 4);
				}
				if (rewardTypes.TryGetValue(rewardName, out rewardType))
				{
					switch (rewardType)
					{
						case 0:
						{
							PlayerData playerData = PlayerData.ࢽ;
							playerData.bvq = playerData.bvq + aAchItem.nd;
							PlayerData.ࢽ.SavePlayerData();
							break;
						}
						case 1:
						{
							PlayerData playerData = PlayerData.ࢽ;
							playerData.ࢆ = playerData.ࢆ + aAchItem.nd;
							PlayerData.ࢽ.SavePlayerData();
							break;
						}
						case 2:
						{
							// The three skill reward types add nd to the "trap", "eleck" and
							// "storm" entries of bvv; each entry must already exist, or the
							// indexer throws.
							PlayerData.ࢽ.bvv["trap"] = PlayerData.ࢽ.bvv["trap"] + aAchItem.nd;
							PlayerData.ࢽ.SavePlayerData();
							break;
						}
						case 3:
						{
							PlayerData.ࢽ.bvv["eleck"] = PlayerData.ࢽ.bvv["eleck"] + aAchItem.nd;
							PlayerData.ࢽ.SavePlayerData();
							break;
						}
						case 4:
						{
							PlayerData.ࢽ.bvv["storm"] = PlayerData.ࢽ.bvv["storm"] + aAchItem.nd;
							PlayerData.ࢽ.SavePlayerData();
							break;
						}
					}
				}			
			}
		}
	}
	
	/// <summary>
	/// Unlike the Add methods, this saves only when SetProgress returns true and does not recount
	/// the totals.
	/// </summary>
	public void SetProgressToAchievementByID(int aachID, int aprogress) {
		AchievementItem achItem = GetAchievementByID(aachID);
		if (achItem == null) {
			Debug.LogWarning("Trying to add progress to an achievemnet that doesn't exist: " + aachID);
			return;
		}
		if(achItem.SetProgress(aprogress)){
			Debug.LogWarning("achievement earned");
			SaveAchievement(achItem,aachID, "false");
		}
		
	}

	/// <summary>
	/// The path is built as "Achievement" plus the dictionary key, so writes land on the right
	/// record only when the file's children are named Achievement0, Achievement1 and so on, in load
	/// order.
	/// </summary>
	private void SaveAchievement(AchievementItem a, int aAchievementId) {
		TsvElement root = tdata.rootElement;
		
		root [ "AchievementRecord > Achievement" + aAchievementId +" > currentProgress"].attr.array = new string[]{a.nf.ToString () };
		
		tdata.SaveTo(dataFile);
	}

	/// <summary>
	/// aLock "false" also writes locked as 0 and "true" writes gotReward as 1; any other string
	/// saves only the progress.
	/// </summary>
	private void SaveAchievement(AchievementItem a, int aAchievementId, string aLock) {
		TsvElement root = tdata.rootElement;
		
		root [ "AchievementRecord > Achievement" + aAchievementId +" > currentProgress"].attr.array = new string[]{a.nf.ToString () };
		
		if(aLock.ToString().Equals("false")) {
			root[ "AchievementRecord > Achievement" + aAchievementId +" > locked"].attr.array = new string[]{"0" };
	
		}
		if (aLock.ToString().Equals("true")){
			root[ "AchievementRecord > Achievement" + aAchievementId +" > gotReward"].attr.array = new string[]{"1" };

		}
		tdata.SaveTo(dataFile);
	}
	
	
	/// <summary>
	/// totalReward counts the items whose ࡽ is false and totalItem counts all of them; four items
	/// with one such entry give 1 and 4. Both stay 0 until the first earned achievement calls this.
	/// </summary>
	private void UpdateTotalReward() {
		totalReward = 0;
		totalItem = 0;
		foreach (KeyValuePair<int, AchievementItem> k in achievements) {
			if (!k.Value.ࡽ) {
				totalReward += 1;
			}
			totalItem += 1;
		}
	}
	
	
}
