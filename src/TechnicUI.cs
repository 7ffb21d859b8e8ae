/*
 * Drives the star-spending upgrade grid, which has four rows and five columns: each row is one
 * attribute from PlayerData.instance.plTechnic and each column is one of its levels. Start caches the
 * row titles and the cost of each level. After that, the fields i and j hold the selected row and
 * column; SetCurrentItem writes them and LevelUp reads them. After any change to stars or levels,
 * EnableItem restyles every cell, and a re-selection refreshes the detail labels, the cost label
 * and the level-up button.
 */
using UnityEngine;
using System;
using CodeStage.AntiCheat.ObscuredTypes;

public class TechnicUI : MonoBehaviour {

    //playSound
	
	public AudioClip clickA;
    public AudioClip upgradeA;
    public AudioClip closeA;
    public AudioClip resetA;

    public UILabel remainstars;
    public UISprite currentTechnic;
    public UILabel currentDetail;
    public UILabel currentDetail1;
    public UILabel currentcost;
    public UISprite levelup;
    public GameObject activefocus;

    /// <summary>
    /// Selected row (attribute index 0–3) and column (level index 0–4). SetCurrentItem sets them,
    /// and LevelUp reads and advances them, so LevelUp acts on whatever was last selected.
    /// </summary>
    private int i;
    private int j;
    /// <summary>
    /// Description text per [row, column]. Every display splits an entry at character 5 between
    /// currentDetail1 and currentDetail, so each entry needs at least five characters.
    /// </summary>
    private string[,] currentTechnicDetail;
    private string[] currentTechnicTitle;
    /// <summary>
    /// Star cost per [row, column], copied once in Start; affordability checks and refunds use this
    /// copy.
    /// </summary>
    private int[,] currentCosts;

    private void Start()
    {
        //allocate memory.
        currentTechnicDetail = new string[4, 5] {
                                                    {"资源回收：弓箭塔出售时可回收更多的金额","箭弩强化：增加所有弓弩塔的攻击威力","射程优化：增加所有弓弩塔的射程","百步穿杨：大幅度增加所有弓弩塔的射程","工艺改良：建造升级箭塔所花费的金额大幅度减少"}
                                                    ,{"巡逻警戒：提升兵营结集点的范围", "体能训练：增加兵营出兵的生命值上限","急速训练：缩短士兵的训练时间","耐力强化：大幅度增加兵营出兵的生命值上限","联营策略：如果近处有兵营，则相邻兵营出兵数量+1"}
                                                    ,{"天时地利：减少建造和升级魔法塔花费","法力延伸：增加所有魔法塔的攻击射程","点石成金：敌兵被魔法塔杀死会额外奖励1个金币","施术精进：增加所有魔法塔的攻击威力","夺魂摄魄：大幅度提升所有魔法塔的攻击威力"}
                                                    ,{"火药秘方：改良黑火药秘方，增加炮塔攻击力威力","让炮弹飞：小幅度增加炮塔的攻击频率","炮膛改良：通过改造，使其炮塔具有更远的射程","黑火秘术：大幅度增加炮塔攻击力","火气时代：减少炮塔的技能升级花费"}
                                                };
        currentTechnicTitle = new string[4];
        currentCosts = new int[4, 5];
	
        //For each technic attribute store its title and the star cost of each level (0~4); the index is the type of technic
        i = 0;
        // Row order follows the enumeration order of the plTechnic keys. The arrays hold exactly four
        // keys with five requirements each, so a fifth key would overflow currentTechnicTitle.
        foreach (string key in PlayerData.instance.plTechnic.Keys)
        {
            currentTechnicTitle[i] = key;
            for (j = 0; j < 5; j++)
            {
                currentCosts[i, j] = (int)(PlayerData.instance.plTechnic[key].m_price[j]);
            }
            i++;
        }

        remainstars.text = PlayerData.instance.remainStar.ToString();
        //set info box with first technic's detail
        currentDetail1.text = currentTechnicDetail[0, 0].Substring(0, 5);
        currentDetail.text = currentTechnicDetail[0, 0].Substring(5);
        EnableItem();

        // Selecting Item11 sets i and j to 0, so LevelUp has a valid selection before any click.
        SetCurrentItem("Item11");
    }

    /// <summary>
    /// Preview technic related fields when clicking target item
    /// </summary>
    /// <param name="target"></param>
	public void SetCurrentItem(GameObject target)
    {
        remainstars.text = PlayerData.instance.remainStar.ToString();
        currentTechnic.spriteName = target.transform.Find("Background").GetComponent<UISprite>().spriteName;

        // Cells are named "Item" plus a row digit and a column digit, so characters 4 and 5 hold
        // them; for "Item23", i = 1 and j = 2.
        i = Convert.ToInt16(target.name[4].ToString())-1;
        j = Convert.ToInt16(target.name[5].ToString())-1;

        // Only the next unbought level (the column equal to the current Level) can be bought, and
        // only when the remaining stars cover its cost.
        if (j == PlayerData.instance.plTechnic[currentTechnicTitle[i]].m_index && currentCosts[i, j] <= PlayerData.instance.remainStar)
        {
            levelup.enabled = true;
        }
        else
        {
            levelup.enabled = false;
        }

        // Cells sit 100 units apart; for i = 1 and j = 2 the focus moves to (150, 5).
        activefocus.transform.localPosition = new Vector3((-50) + (j) * 100, 105 - (i) * 100, 0);

        currentDetail1.text = currentTechnicDetail[i, j].Substring(0, 5);
        currentDetail.text = currentTechnicDetail[i, j].Substring(5);
        currentcost.text = PlayerData.instance.plTechnic[currentTechnicTitle[i]].m_price[j].ToString();
        SoundManager.PlayCappedSFX(clickA, "clickItem");
    }

    public void LevelUp()
    {
        if (j == PlayerData.instance.plTechnic[currentTechnicTitle[i]].m_index && currentCosts[i, j] <= PlayerData.instance.remainStar)
        {
            // Charges the live m_price value, while the check above compares against the
            // cached currentCosts.
            ObscuredInt targetCost = PlayerData.instance.plTechnic[currentTechnicTitle[i]].m_price[j];
            PlayerData.instance.remainStar -= targetCost;

            ObscuredInt incValue = 1;
            PlayerData.instance.plTechnic[currentTechnicTitle[i]].m_index += incValue;

            remainstars.text = PlayerData.instance.remainStar.ToString();
            EnableItem();

            // Moves the selection to the next level, staying on column 4 after the last one;
            // buying Item13 leaves j = 3.
            if (j < 4) j++;
            // Sprite names are "tg70" + row + "0" + column, so row 1, column 4 gives "tg70104".
            currentTechnic.spriteName = "tg70" + (i + 1).ToString() + "0" + (j+ 1).ToString();
            if (j == PlayerData.instance.plTechnic[currentTechnicTitle[i]].m_index && currentCosts[i, j] <= PlayerData.instance.remainStar)
            {
                levelup.enabled = true;
            }
            else
            {
                levelup.enabled = false;
            }
            currentDetail1.text = currentTechnicDetail[i, j].Substring(0, 5);
            currentDetail.text = currentTechnicDetail[i, j].Substring(5);

            currentcost.text = PlayerData.instance.plTechnic[currentTechnicTitle[i]].m_price[j].ToString();
            // The string overload redoes the label, button and focus updates using the advanced j.
            SetCurrentItem("Item"+(i+1).ToString()+(j+1).ToString());
            SoundManager.PlayCappedSFX(upgradeA, "upgrade");
        }
    }

	/// <summary>
	/// Restyles all 20 cells from each row's Level: cells below Level are bought, the cell at Level
	/// is the next purchase, and cells above it are locked.
	/// </summary>
	private void EnableItem()
	{
		for(int a=0; a<4; a++)
		{
			if((int)PlayerData.instance.plTechnic[currentTechnicTitle[a]].m_index<=5)
			{
				for(int b=0;b<5;b++)
				{
					if(b<PlayerData.instance.plTechnic[currentTechnicTitle[a]].m_index)
					{
						// Bought cell: clickable and white, with its label and second sprite
						// hidden and its third sprite shown. The child indexes depend on the
						// sibling order inside each cell.
						transform.Find("Camera/Anchor2/Panel/UIGrid").Find("Item"+(a+1).ToString()+(b+1).ToString()).GetComponent<UIButtonMessage>().enabled = true;
						transform.Find("Camera/Anchor2/Panel/UIGrid").Find("Item"+(a+1).ToString()+(b+1).ToString()).GetComponentsInChildren<UISprite>()[0].color = Color.white;
                        transform.Find("Camera/Anchor2/Panel/UIGrid").Find("Item" + (a + 1).ToString() + (b + 1).ToString()).GetComponentsInChildren<UILabel>()[0].enabled = false;//it means text
						transform.Find("Camera/Anchor2/Panel/UIGrid").Find("Item"+(a+1).ToString()+(b+1).ToString()).GetComponentsInChildren<UISprite>()[1].enabled = false;
						transform.Find("Camera/Anchor2/Panel/UIGrid").Find("Item"+(a+1).ToString()+(b+1).ToString()).GetComponentsInChildren<UISprite>()[2].enabled = true;
					}
					else if(b==PlayerData.instance.plTechnic[currentTechnicTitle[a]].m_index)
					{
						// Here b equals Level, so Level is below 5 and the index is in range. The
						// cell is white and clickable only when the stars cover its cached cost;
						// otherwise it is gray, like a locked cell.
						if(currentCosts[a,(int)PlayerData.instance.plTechnic[currentTechnicTitle[a]].m_index]<=PlayerData.instance.remainStar)
						{
							transform.Find("Camera/Anchor2/Panel/UIGrid").Find("Item"+(a+1).ToString()+(b+1).ToString()).GetComponent<UIButtonMessage>().enabled = true;
							transform.Find("Camera/Anchor2/Panel/UIGrid").Find("Item"+(a+1).ToString()+(b+1).ToString()).GetComponentsInChildren<UISprite>()[0].color = Color.white;
                            transform.Find("Camera/Anchor2/Panel/UIGrid").Find("Item" + (a + 1).ToString() + (b + 1).ToString()).GetComponentsInChildren<UILabel>()[0].enabled = true;//it means text
							transform.Find("Camera/Anchor2/Panel/UIGrid").Find("Item"+(a+1).ToString()+(b+1).ToString()).GetComponentsInChildren<UISprite>()[1].enabled = true;
							transform.Find("Camera/Anchor2/Panel/UIGrid").Find("Item"+(a+1).ToString()+(b+1).ToString()).GetComponentsInChildren<UISprite>()[2].enabled = false;
						}
						else
						{
							transform.Find("Camera/Anchor2/Panel/UIGrid").Find("Item"+(a+1).ToString()+(b+1).ToString()).GetComponentsInChildren<UISprite>()[0].color = Color.gray;
                            transform.Find("Camera/Anchor2/Panel/UIGrid").Find("Item" + (a + 1).ToString() + (b + 1).ToString()).GetComponentsInChildren<UILabel>()[0].enabled = true;//it means text
							transform.Find("Camera/Anchor2/Panel/UIGrid").Find("Item"+(a+1).ToString()+(b+1).ToString()).GetComponentsInChildren<UISprite>()[1].enabled = true;
							transform.Find("Camera/Anchor2/Panel/UIGrid").Find("Item"+(a+1).ToString()+(b+1).ToString()).GetComponentsInChildren<UISprite>()[2].enabled = false;
						}
					}
					else if(b>PlayerData.instance.plTechnic[currentTechnicTitle[a]].m_index)
					{
						transform.Find("Camera/Anchor2/Panel/UIGrid").Find("Item"+(a+1).ToString()+(b+1).ToString()).GetComponentsInChildren<UISprite>()[0].color = Color.gray;
                        transform.Find("Camera/Anchor2/Panel/UIGrid").Find("Item" + (a + 1).ToString() + (b + 1).ToString()).GetComponentsInChildren<UILabel>()[0].enabled = true;//it means text
						transform.Find("Camera/Anchor2/Panel/UIGrid").Find("Item"+(a+1).ToString()+(b+1).ToString()).GetComponentsInChildren<UISprite>()[1].enabled = true;
						transform.Find("Camera/Anchor2/Panel/UIGrid").Find("Item"+(a+1).ToString()+(b+1).ToString()).GetComponentsInChildren<UISprite>()[2].enabled = false;
					}
				}
			}
		}
	}
	
    /// <summary>
    /// Refunds each row's bought levels at their cached costs, then sets Level to 0. For example,
    /// Level 3 with costs 1, 2 and 3 returns 6 stars.
    /// </summary>
    public void ResetStars()
    {
        for(int a=0;a<4;a++)
        {
            if(PlayerData.instance.plTechnic[currentTechnicTitle[a]].m_index>0)
            {
                for(int b=0;b<PlayerData.instance.plTechnic[currentTechnicTitle[a]].m_index;b++)
                {
                    PlayerData.instance.remainStar += currentCosts[a,b];
                }
                PlayerData.instance.plTechnic[currentTechnicTitle[a]].m_index = 0;
            }
        }
        remainstars.text = PlayerData.instance.remainStar.ToString();
        EnableItem();
        SetCurrentItem("Item11");
        SoundManager.PlayCappedSFX(resetA, "reset");
    }
	
	/// <summary>
	/// Same selection logic as the GameObject overload, but driven by a name string, so code can
	/// call it without a click. It builds the sprite name from the digits and plays no sound.
	/// </summary>
	private void SetCurrentItem(String itemName)
    {
        remainstars.text = PlayerData.instance.remainStar.ToString();
        currentTechnic.spriteName = "tg70"+itemName[4]+"0"+itemName[5];

        i = Convert.ToInt16(itemName[4].ToString()) - 1;
        j = Convert.ToInt16(itemName[5].ToString()) - 1;

        if (j == PlayerData.instance.plTechnic[currentTechnicTitle[i]].m_index && currentCosts[i, j] <= PlayerData.instance.remainStar)
        {
            levelup.enabled = true;
        }
        else
        {
            levelup.enabled = false;
        }

        activefocus.transform.localPosition = new Vector3((-50) + (j) * 100, 105 - (i) * 100, -1);

        currentDetail1.text = currentTechnicDetail[i, j].Substring(0, 5);
        currentDetail.text = currentTechnicDetail[i, j].Substring(5);
        currentcost.text = PlayerData.instance.plTechnic[currentTechnicTitle[i]].m_price[j].ToString();
    }
	
    /// <summary>
    /// Saves and plays the close sound unless FadeAnim.isFading is set; the fade to
    /// WorldMap runs either way.
    /// </summary>
    private void SaveAndQuit()
    {
        if (!FadeAnim.isFading)
        {
            PlayerData.instance.SavePlayerData();
            SoundManager.PlayCappedSFX(closeA, "clickMove");
        }
        FadeAnim.Instance.FadeAnimToScene("WorldMap");
    }

}
