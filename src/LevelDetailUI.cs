/*
 * Runs the detail screen of one world chosen on the big map, identified by BigMapUI.PressLevelId.
 * Start sets the world icon and records the world as the player's last. InitSubMap then reads the
 * saved per-sub-level values (negative, zero or a star count) to draw locks, stars and bonus icons
 * and to preselect the furthest reachable sub-level, and SetInfo fills the reward panels for it.
 * Button handlers change the selected sub-level or mode and refresh through PlayAnim, and
 * StartFight loads the chosen scene. The static currentLevel and currentIndex carry the choice
 * into the stage, where FinishCurrentLevel records stars, unlocks the next sub-level and may open
 * the next world.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Reward data for one world, held in levelBonus at world id minus one. gemBonus and skillBonus are
/// read at sub-level index minus one (0 to 5) and unlockStr at 0 to 4, so each array needs that
/// many entries.
/// </summary>
[System.Serializable]
public class levelBonusItem
{
    [SerializeField]
    public string lvlName;
    [SerializeField]
    public string[] unlockStr;
    [SerializeField]
    public int[] gemBonus;
    [SerializeField]
    public int[] skillBonus;
}

public class LevelDetailUI : MonoBehaviour {

    /// <summary>
    /// Start uses world2 for the icons of worlds 8 to 14 and world for every other world.
    /// </summary>
    public UIAtlas world;
    public UIAtlas world2;

    public UISprite icon;
    public UILabel info;

    public UILabel winBossNo;

    public Transform starParent;
    public GameObject EAGBt;
    public GameObject BossBt;

    public Transform subMapPanel;
    public GameObject[] selectArrows;
    public GameObject[] selectFrame;

    public GameObject fightBt;
    public GameObject EAGInfo;
    public GameObject BossInfo;

    public GameObject bonusInfo;  
    public Transform  bonusIconInfo;
    public Transform  gemPart;
    public Transform  skillPart;
    public levelBonusItem[] levelBonus;
    /// <summary>
    /// SetInfo hides all five and then shows at most one, chosen from currentIndex.
    /// </summary>
    public UILabel[] modeLabels;
    public UILabel unLocklabel;
    public string finishInfo;
    public string gameFinishInfo;
    public string replaySkillPointInfo;
    public string randomPickInfo;

    public GameObject bonusNormalInfo;
    public Transform  bonusIconInfoN;
    public Transform  gemPartN;
    public Transform  skillPartN;

    /// <summary>
    /// One story text per world, read at world id minus one and left showing only when the
    /// bonusInfo panel is not active.
    /// </summary>
    public string[] storyInfo;
    public string hardModeInfo;

    /// <summary>
    /// SelectMode resets this to 1 on every call and sets 1.25 only for StoryBt2.
    /// </summary>
    public static float hardModeGemMult = 1.0f;

    /// <summary>
    /// These are static, so the chosen world and sub-level outlive the scene change and
    /// FinishCurrentLevel can read them from the stage; -1 means nothing is chosen yet, which that
    /// method ignores.
    /// </summary>
    public static int currentLevel = -1;
    public static int currentIndex = -1;
    /// <summary>
    /// Rewards that SetInfo works out for the selected sub-level; each SetInfo call sets them to
    /// zero first.
    /// </summary>
    public static ObscuredInt tempGemNo = 0;
    public static ObscuredInt tempSkillNo = 0;

    /// <summary>
    /// Set by SelectMode from the button name: 0 for StoryBt, 1 for StoryBt2, 2 for EAGBt, 3 for
    /// BossBt.
    /// </summary>
    public static int selectMode;

    public AudioClip audioClick;
    public AudioClip audioItem;

    /// <summary>
    /// InitSubMap sets currentLevel and currentIndex before SetInfo runs, and SetInfo indexes
    /// levelBonus and plCountItem with them.
    /// </summary>
    private void Start () {
        if (BigMapUI.PressLevelId > 0 && icon != null) {
            // For example, PressLevelId 9 takes world2 and sprite "9", while 15 takes world.
            if( BigMapUI.PressLevelId > 7 && BigMapUI.PressLevelId < 15) icon.atlas = world2;
            else icon.atlas = world;
            icon.spriteName = BigMapUI.PressLevelId.ToString();
            icon.MakePixelPerfect();
        }
        ReadData();
        InitSubMap();
        SetInfo();
    }

    /// <summary>
    /// While this is true, SelectMode ignores the EAGBt button; isBossInfoMissing does the same for
    /// BossBt.
    /// </summary>
    private bool isEditFromStoryLevelIndex = true;
    private bool isBossInfoMissing = true;
    /// <summary>
    /// The scene StartFight loads; it stays empty until InitSubMap or SelectSubMapLevel sets it,
    /// and while it is empty StartFight loads nothing.
    /// </summary>
    private string levelScene = string.Empty;

    /// <summary>
    /// Draws the sub-level nodes from plLevelItem. A zero value gets a frame and the atk2 sprite on
    /// its lock, and a positive value hides the lock and lights that many stars. A non-positive
    /// value shows a bonus icon when the sub-level has a gem or skill bonus. currentIndex and
    /// levelScene end on the last sub-level whose value is zero or more.
    /// </summary>
    private void InitSubMap()
    {
        currentLevel = BigMapUI.PressLevelId;

        // World 1 uses Map0 for its intro (plLevelItem index 0, scene Intro) and hides Map1. Map2
        // to Map6 map onto indexes 1 to 5 and scenes Level1_1 to Level1_5.
        if (BigMapUI.PressLevelId == 1)
        {
            subMapPanel.Find("Grid/Map0").gameObject.SetActive(true);
            subMapPanel.Find("Grid/Map1").gameObject.SetActive(false);
            levelScene = "Intro";

            // If the intro has not been played, its frame is shown and the fight button and both
            // reward panels are hidden.
            if ((int)PlayerData.instance.plLevelItem["Level1"][0] == 0)
            {
                subMapPanel.Find("Grid/Map0/frame").gameObject.SetActive(true);
                fightBt.SetActive(false);
                iTweenEvent.GetEvent(subMapPanel.Find("Grid/Map0").gameObject, "pop").Play();
                bonusInfo.SetActive(false);
                bonusNormalInfo.SetActive(false);
            }

            // Example: values [1, 3, 2, 0, -1, -1] light 3 stars on Map2 and 2 on Map3 and frame
            // Map4. They leave currentIndex 4 and levelScene Level1_3, since Map5 and Map6 change
            // neither.
            for (int i = 2; i <= 6; i++)
            {
                if ((int)PlayerData.instance.plLevelItem["Level1"][i - 1] == 0)
                {
                    subMapPanel.Find("Grid/Map" + i + "/frame").gameObject.SetActive(true);
                    subMapPanel.Find("Grid/Map" + i + "/Lock").GetComponent<UISprite>().spriteName = "atk2";
                    subMapPanel.Find("Grid/Map" + i + "/Lock").GetComponent<UISprite>().transform.localScale = new Vector3(36, 36, 1);
                    levelScene = "Level1_" + (i - 1);
                    currentIndex = i;
                }
                // A zero value also falls into the else branch, so an open but unstarred sub-level
                // shows its bonus icon too.
                if ((int)PlayerData.instance.plLevelItem["Level1"][i - 1] > 0)
                {
                    subMapPanel.Find("Grid/Map" + i + "/Lock").gameObject.SetActive(false);
                    for (int j = 0; j < (int)PlayerData.instance.plLevelItem["Level1"][i - 1]; j++)
                    {
                        subMapPanel.Find("Grid/Map" + i + "/Stars/Star" + (j + 1)).GetComponent<UISprite>().enabled = true;
                    }
                    currentIndex = i;
                    levelScene = "Level1_" + (i - 1);
                }
                else
                {
                    if (levelBonus[currentLevel - 1].gemBonus[i - 1] > 0)
                    {
                        subMapPanel.Find("Grid/Map" + i + "/Bonus").GetComponent<UISprite>().enabled = true;
                    }
                    // This is checked after the gem bonus, so when both apply the skill sprite
                    // replaces the gem one.
                    if (levelBonus[currentLevel - 1].skillBonus[i - 1] > 0)
                    {
                        subMapPanel.Find("Grid/Map" + i + "/Bonus").GetComponent<UISprite>().enabled = true;
                        subMapPanel.Find("Grid/Map" + i + "/Bonus").GetComponent<UISprite>().spriteName = "IconskillB";
                    }
                }
            }
        }
        else
        {
            // Other worlds map Map(i+1) to index i and to scene LevelN_(i+1), for i from 0 to 5.
            for (int i = 0; i < 6; i++)
            {
                if ((int)PlayerData.instance.plLevelItem["Level" + BigMapUI.PressLevelId][i] == 0)
                {
                    subMapPanel.Find("Grid/Map" + (i + 1) + "/frame").gameObject.SetActive(true);
                    subMapPanel.Find("Grid/Map" + (i + 1) + "/Lock").GetComponent<UISprite>().spriteName = "atk2";
                    subMapPanel.Find("Grid/Map" + (i + 1) + "/Lock").GetComponent<UISprite>().transform.localScale = new Vector3(36, 36, 1);
                    levelScene = "Level" + BigMapUI.PressLevelId + "_" + (i + 1);
                    currentIndex = i + 1;
                }
                if ((int)PlayerData.instance.plLevelItem["Level" + BigMapUI.PressLevelId][i] > 0)
                {
                    subMapPanel.Find("Grid/Map" + (i + 1) + "/Lock").gameObject.SetActive(false);
                    for (int j = 0; j < (int)PlayerData.instance.plLevelItem["Level" + BigMapUI.PressLevelId][i]; j++)
                    {
                        subMapPanel.Find("Grid/Map" + (i + 1) + "/Stars/Star" + (j + 1)).GetComponent<UISprite>().enabled = true;
                    }
                    currentIndex = i + 1;
                    levelScene = "Level" + BigMapUI.PressLevelId + "_" + (i + 1);
                }
                else
                {
                    if (levelBonus[currentLevel - 1].gemBonus[i] > 0)
                    {
                        subMapPanel.Find("Grid/Map" + (i + 1) + "/Bonus").GetComponent<UISprite>().enabled = true;
                    }
                    if (levelBonus[currentLevel - 1].skillBonus[i] > 0)
                    {
                        subMapPanel.Find("Grid/Map" + (i + 1) + "/Bonus").GetComponent<UISprite>().enabled = true;
                        subMapPanel.Find("Grid/Map" + (i + 1) + "/Bonus").GetComponent<UISprite>().spriteName = "IconskillB";
                    }
                    // This runs after the gem and skill checks, so its hero or tower sprite
                    // replaces theirs.
                    ShowSpecialIcon(i);
                }
            }
        }

        // If no sub-level has a value of zero or more, currentIndex keeps the value it held before
        // this call.
        if (currentIndex > 0) {
            subMapPanel.Find("Grid/Map" + currentIndex + "/frame").gameObject.SetActive(true);
        }

        Debug.Log(currentIndex);

        SetInfo();
    }

    /// <summary>
    /// Marks the first sub-level (i of 0, which is Map1) of worlds 2, 7 and 12 with a hero or tower
    /// icon. Worlds 7 and 12 are the ones whose first clear sets a tower flag in
    /// FinishCurrentLevel.
    /// </summary>
    private void ShowSpecialIcon(int i)
    {
        if (currentLevel == 2 && i == 0)
        {
            subMapPanel.Find("Grid/Map1/Bonus").GetComponent<UISprite>().enabled = true;
            subMapPanel.Find("Grid/Map1/Bonus").GetComponent<UISprite>().spriteName = "IconheroB";
        }
        if (currentLevel == 7 && i == 0)
        {
            subMapPanel.Find("Grid/Map1/Bonus").GetComponent<UISprite>().enabled = true;
            subMapPanel.Find("Grid/Map1/Bonus").GetComponent<UISprite>().spriteName = "IcontowerB";
        }
        if (currentLevel == 12 && i == 0)
        {
            subMapPanel.Find("Grid/Map1/Bonus").GetComponent<UISprite>().enabled = true;
            subMapPanel.Find("Grid/Map1/Bonus").GetComponent<UISprite>().spriteName = "IcontowerB";
        }
    }

    /// <summary>
    /// Fills the reward panels for currentIndex: bonusInfo for later sub-levels, and
    /// bonusNormalInfo for the first real one (index 2 in world 1, index 1 elsewhere). A
    /// never-finished sub-level gives its gem bonus, plus its skill bonus and the replay skill
    /// points. A finished one gives no gems and only the replay points.
    /// </summary>
    private void SetInfo()
    {
        info.text = string.Empty;
        info.text = storyInfo[BigMapUI.PressLevelId - 1];

        tempGemNo = 0;
        tempSkillNo = 0;

        if (BigMapUI.PressLevelId == 1)
        {
            // With no sub-level chosen (currentIndex -1 or 0), both panels keep their current
            // state.
            if (currentIndex > 0)
            {
                bonusInfo.SetActive(currentIndex != 2);
                bonusNormalInfo.SetActive(currentIndex == 2);
            }

            if (currentIndex == 2) {
                bonusNormalInfo.transform.Find("uLabel").GetComponent<UILabel>().text = levelBonus[currentLevel - 1].unlockStr[0];
            }

            if (bonusInfo.activeInHierarchy) {
                info.text = string.Empty;
                for (int i = 0; i < 5; i++) {
                    modeLabels[i].gameObject.SetActive(false);
                }

                // Sub-level 3 shows label 0, and sub-levels 4, 5 and 6 show labels 2, 3 and 4, so
                // label 1 is never shown in world 1.
                if (currentIndex == 3) {
                    modeLabels[0].gameObject.SetActive(true);
                }
                if (currentIndex > 3) {
                    modeLabels[currentIndex - 2].gameObject.SetActive(true);
                }

                // FinishCurrentLevel raises plCountItem on each finish, so a count below 1 means
                // the sub-level was never finished.
                if ((int)PlayerData.instance.plCountItem["Level1"][currentIndex - 1] < 1)
                {
                    if (levelBonus[0].gemBonus[currentIndex - 1] > 0)
                    {
                        tempGemNo = levelBonus[0].gemBonus[currentIndex - 1];
                    }
                    else
                    {
                        tempGemNo = 0;
                    }
                    // Example in world 1: a skillBonus of 1 gives 1 + 2 = 3 skill points on the
                    // first clear and 2 on replays.
                    tempSkillNo = levelBonus[0].skillBonus[currentIndex - 1] + GetReplayBonusSkillPoint();
                }
                else {
                    tempGemNo = 0;
                    tempSkillNo = GetReplayBonusSkillPoint();
                }
            }
        }
        else
        {
            bonusInfo.SetActive(currentIndex != 1);
            bonusNormalInfo.SetActive(currentIndex == 1);

            if (currentIndex == 1) {
                bonusNormalInfo.transform.Find("uLabel").GetComponent<UILabel>().text = levelBonus[currentLevel - 1].unlockStr[0];
            }

            if (bonusInfo.activeInHierarchy) {
                info.text = string.Empty;
                for (int i = 0; i < 5; i++) {
                    modeLabels[i].gameObject.SetActive(false);
                }
                   
                // Sub-level 2 shows label 0, and so on up to sub-level 6, which shows label 4.
                if (currentIndex >= 2) {
                    modeLabels[currentIndex - 2].gameObject.SetActive(true);
                }

                if ((int)PlayerData.instance.plCountItem["Level" + currentLevel][currentIndex - 1] < 1)
                {
                    if (levelBonus[currentLevel - 1].gemBonus[currentIndex - 1] > 0)
                    {
                        tempGemNo = levelBonus[currentLevel - 1].gemBonus[currentIndex - 1];
                    }
                    else
                    {
                        tempGemNo = 0;
                    }
                    tempSkillNo = levelBonus[currentLevel - 1].skillBonus[currentIndex - 1] + GetReplayBonusSkillPoint();
                }
                else
                {
                    tempGemNo = 0;
                    tempSkillNo = GetReplayBonusSkillPoint();
                }
            }
        }

        // activeInHierarchy is also false when a parent is inactive, so this block is skipped in
        // that case even after the SetActive(true) above.
        if (bonusInfo.activeInHierarchy)
        {
            
            // The gem slot is always shown; with no fixed gems it shows randomPickInfo instead of
            // a count.
            if (tempGemNo > 0) {
                gemPart.gameObject.SetActive(true);
                gemPart.Find("label").GetComponent<UILabel>().text = "+ " + tempGemNo;
            } else {
                gemPart.gameObject.SetActive(true);
                gemPart.Find("label").GetComponent<UILabel>().text = randomPickInfo;
            }

            if (tempSkillNo > 0) {
                skillPart.gameObject.SetActive(true);
                skillPart.Find("label").GetComponent<UILabel>().text = "x " + tempSkillNo;
            } else {
                skillPart.gameObject.SetActive(false);
            }

            // Sub-levels 1 to 5 show the unlock text at their own index. Sub-level 6 shows
            // finishInfo, or gameFinishInfo in world 15.
            if (currentIndex < 6) {
                if (levelBonus[currentLevel - 1].unlockStr[currentIndex - 1] != string.Empty) {
                    unLocklabel.text = levelBonus[currentLevel - 1].unlockStr[currentIndex - 1];
                } else {
                    unLocklabel.text = string.Empty;
                }
            } else {
                unLocklabel.text = finishInfo;
                if (BigMapUI.PressLevelId == 15) unLocklabel.text = gameFinishInfo;
            }
        }

        // Repeats the reward rule for the first-sub-level panel. In world 1, currentLevel is 1, so
        // the Level1 key and levelBonus[0] match the branch above.
        if ( bonusNormalInfo.activeInHierarchy ) {
            
            if ((int)PlayerData.instance.plCountItem["Level" + currentLevel][currentIndex - 1] < 1)
            {
                if (levelBonus[currentLevel - 1].gemBonus[currentIndex - 1] > 0)
                {
                    tempGemNo = levelBonus[currentLevel - 1].gemBonus[currentIndex - 1];
                }
                else
                {
                    tempGemNo = 0;
                }
                tempSkillNo = levelBonus[currentLevel - 1].skillBonus[currentIndex - 1] + GetReplayBonusSkillPoint();
            }
            else
            {
                tempGemNo = 0;
                tempSkillNo = GetReplayBonusSkillPoint();
            }

            if (tempGemNo > 0) {
                gemPartN.gameObject.SetActive(true);
                gemPartN.Find("label").GetComponent<UILabel>().text = "+ " + tempGemNo;
            } else {
                gemPartN.gameObject.SetActive(true);
                gemPartN.Find("label").GetComponent<UILabel>().text = randomPickInfo;
            }

            if (tempSkillNo > 0) {
                skillPartN.gameObject.SetActive(true);
                skillPartN.Find("label").GetComponent<UILabel>().text = "x " + tempSkillNo;
            } else {
                skillPartN.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Replay skill points by world tier: worlds up to 5 give 2, worlds 6 to 10 give 3, worlds 11
    /// to 15 give 4, and higher worlds give 0. A currentLevel of -1 falls in the first tier.
    /// </summary>
    private int GetReplayBonusSkillPoint() {
        if (currentLevel <= 5) {
            return 2;
        } else if (currentLevel <= 10) {
            return 3;
        } else if (currentLevel <= 15) {
            return 4;
        } else {
            return 0;
        }
    }

    private void ReadData() 
    {
        // Records the pressed world as the player's last world.
        PlayerData.instance.lastLv = (ObscuredInt)BigMapUI.PressLevelId;
    }

    /// <summary>
    /// Picks a mode from the clicked button's name; a name not listed changes nothing except
    /// resetting the multiplier.
    /// </summary>
    public void SelectMode(GameObject go) {
        hardModeGemMult = 1.0f;

        switch (go.name) {
            
            case "StoryBt":
                selectMode = 0;
                PlayAnim();
                break;
            case "StoryBt2":
                selectMode = 1;
                hardModeGemMult = 1.25f;
                PlayAnim();
                break;
            case "EAGBt":
                if (!isEditFromStoryLevelIndex) {
                    selectMode = 2;
                    PlayAnim();
                }
                break;
            case "BossBt":
                if (!isBossInfoMissing) {
                    selectMode = 3;
                    PlayAnim();
                }
                break;
        }
    }

    /// <summary>
    /// Plays the fight button's background tween, refreshes the reward panels, and plays the item
    /// sound capped by its clip name.
    /// </summary>
    private void PlayAnim()
    {
        // iTween keeps an iTween component on the object while a tween runs, so this check skips
        // restarting a tween that is still in progress.
        if (fightBt.transform.Find("Background").GetComponent<iTween>() == null)
        {
            fightBt.transform.Find("Background").GetComponent<iTweenEvent>().Play();
        }

        SetInfo();

        SoundManager.PlayCappedSFX(audioItem, audioItem.name);
    }

    public void StartFight()
    {
        SoundManager.PlayCappedSFX(audioClick, audioClick.name);

        if (levelScene != string.Empty)
        {
            FadeAnim.Instance.FadeAnimToScene(levelScene);
        }
    }

    /// <summary>
    /// Hides every arrow and every selectFrame object, then shows the Select child of go and the
    /// arrow at index, which must lie within selectArrows.
    /// </summary>
    public void ActiveArrow(int index, GameObject go)
    {
        foreach (GameObject g in selectArrows)
        {
            g.SetActive(false);
        }

        foreach (GameObject g in selectFrame)
        {
            g.SetActive(false);
        }

        go.transform.Find("Select").gameObject.SetActive(true);
        selectArrows[index].SetActive(true);
    }

    /// <summary>
    /// Marks the intro as played (Level1 index 0 set to 1) and opens Map2 if its value was still
    /// negative. It then saves and fades into the Intro scene.
    /// </summary>
    private void GotoStory()
    {
        levelScene = "Intro";
        PlayerData.instance.plLevelItem["Level1"][0] = 1;
        if ((int)PlayerData.instance.plLevelItem["Level1"][1] < 0)
        {
            PlayerData.instance.plLevelItem["Level1"][1] = 0;
        }
        PlayerData.instance.SavePlayerData();
        FadeAnim.Instance.FadeAnimToScene(levelScene);
    }

    /// <summary>
    /// Handles a tap on a sub-level node. It sets currentIndex and levelScene from the node's name,
    /// moves the frame to that node and refreshes the panels through PlayAnim.
    /// </summary>
    private void SelectSubMapLevel(GameObject go)
    {
        // Drops the first three characters of the name, so Map4 gives 4; if the rest of the name
        // is not a number, Convert.ToInt32 throws.
        int mapNo = System.Convert.ToInt32(go.name.Remove(0, 3));

        currentLevel = BigMapUI.PressLevelId;
        // A negative value hides the fight button.
        if ((int)PlayerData.instance.plLevelItem["Level" + BigMapUI.PressLevelId][mapNo - 1] < 0)
        {
            fightBt.SetActive(false);
        }
        else
        {
            fightBt.SetActive(true);
        }

        // In world 1 the scene number is one less than the map number, matching InitSubMap.
        if (BigMapUI.PressLevelId == 1)
        {
            currentIndex = mapNo;
            levelScene = "Level1_" + (mapNo - 1);
        }
        else
        {
            currentIndex = mapNo;
            levelScene = "Level" + BigMapUI.PressLevelId + "_" + mapNo;
        }

        // Clears the frames of Map1 to Map6 only, so Map0 keeps its frame.
        for (int i = 1; i < 7; i++)
        {
            subMapPanel.Find("Grid/Map" + i + "/frame").gameObject.SetActive(false);
        }
        go.transform.Find("frame").gameObject.SetActive(true);
        PlayAnim();

        Debug.Log(currentIndex);
    }

    /// <summary>
    /// Called with the stars earned in the stage. It updates plLevelItem and plCountItem for the
    /// static currentLevel and currentIndex, and sets GameMainUI2.LevelName to the screen to return
    /// to.
    /// </summary>
    public static void FinishCurrentLevel(int starNumber)
    {
        GameMainUI2.LevelName = "WorldMap";

        // With no chosen sub-level (-1 or 0), nothing is recorded and the return screen stays
        // WorldMap.
        if (currentLevel > 0 && currentIndex > 0)
        {
            // Keeps the best result: a 2-star run after a 3-star run leaves 3.
            if ((int)PlayerData.instance.plLevelItem["Level" + currentLevel][currentIndex - 1] < starNumber)
            {
                PlayerData.instance.plLevelItem["Level" + currentLevel][currentIndex - 1] = starNumber;
            }

            // Index currentIndex is the next sub-level's slot. For example, finishing sub-level 3
            // raises slot 3 (sub-level 4) from negative to 0; sub-level 6 has no next slot.
            if (currentIndex + 1 <= 6)
            {
                if ((int)PlayerData.instance.plLevelItem["Level" + currentLevel][currentIndex] < 0)
                {
                    PlayerData.instance.plLevelItem["Level" + currentLevel][currentIndex] = 0;
                }
            }

            // Counted on every finish, so SetInfo shows replay rewards from then on.
            PlayerData.instance.plCountItem["Level" + currentLevel][currentIndex - 1]++;

            // World 1 returns to the world map after sub-levels 2 and 6, and other worlds after 1
            // and 6; the other sub-levels return to this detail screen.
            if (currentLevel == 1)
            {
                if (currentIndex == 2 || currentIndex == 6)
                {
                    GameMainUI2.LevelName = "WorldMap";
                }
                else {
                    GameMainUI2.LevelName = "LevelDetail";
                }

                // Only the first real sub-level of a world goes on to the world unlock below.
                if (currentIndex != 2) return;
            }
            else {

                if (currentIndex == 1 || currentIndex == 6) {
                    GameMainUI2.LevelName = "WorldMap";
                } else {
                    GameMainUI2.LevelName = "LevelDetail";
                }

                if (currentIndex != 1) return;
            }

            // The region played stays as the level page set it, for a restart to play it again.
            int level = currentLevel;
            // Opens the next world only when this is the player's furthest world. Finishing world
            // 3 with currentLevel 3 makes it 4 and sets Level4 index 0 to 0, while a replay with
            // currentLevel 5 changes nothing.
            if (level < 15 && (int)PlayerData.instance.currentLevel == level)
            {
                level++;
                if ((int)PlayerData.instance.currentLevel < 15)
                {
                    PlayerData.instance.currentLevel++;
                }
                PlayerData.instance.lastLv = PlayerData.instance.currentLevel;
                PlayerData.instance.plLevelItem["Level" + level][0] = 0;
            }

            // Clearing the first sub-level of world 7 or 12 sets the SGT or SST tower flag.
            if (currentLevel == 7) {
                PlayerData.instance.plTower["SGT"] = true;
            }

            if (currentLevel == 12) {
                PlayerData.instance.plTower["SST"] = true;
            }
        }
    }
}
