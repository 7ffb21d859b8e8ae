/*
 * Runs the hero screen. Start copies skill levels and skill points from PlayerData into local
 * working state, then fills the labels and sprites for the current hero from heroPanel. Clicks
 * call SetCurrentHero and SetCurrentHeroSkill, which change selectHeroId and selectHeroSkillId and
 * redraw. HeroSkillLevelUp and ResetSkillPoint change only the local copies saveheroskill and
 * herotskillpoint, and only SaveHeroSkillLevel writes those back into PlayerData and saves them.
 * SetSelectedHero instead acts on PlayerData directly, either toggling the active hero or buying a
 * locked one with gems.
 */
using UnityEngine;
using System;
using CodeStage.AntiCheat.ObscuredTypes;

public class HeroUI : MonoBehaviour {
	public AudioClip clickA;
	public AudioClip upgradeA;
	public AudioClip closeA;
	public AudioClip resetA;
	
	public AudioClip[] heroClick;
	public AudioClip[] heroConfirm;
	
	/// <summary>
	/// Indexed by hero id, the same index used for unlocked_heros, heroClick and heroConfirm.
	/// </summary>
	public HeroItem[] heroPanel;
	public UILabel heroskillpoint;
    public UILabel heroname;
    public UILabel heroblood;
    public UISprite heroattacksprite;
    public UILabel heroattack;
    public UISprite heroarmorsprite;
    public UILabel heroarmor;
    public UILabel herospeed;
    public UISprite heroSprite;
    /// <summary>
    /// Five icon slots, one for each of a hero's five skills.
    /// </summary>
    public UISprite[] heroskills;
    public UISprite heroselectskill;
    public UILabel heroskilldetail;
    public UILabel heroskilldetail1;

    public UISprite saveheroselectid;
    public Transform uigrid;
    public GameObject skillstudysprite;
    public UILabel skillcost;
    
    public GameObject activeherofocus;
    public GameObject activefocus;
    
    /// <summary>
    /// Index of the hero on display, which is also the row used in saveheroskill.
    /// </summary>
    private int selectHeroId;
    /// <summary>
    /// Index 0 to 4 of the skill in focus; it starts at 0, so the first skill is shown until
    /// another is clicked.
    /// </summary>
    private int selectHeroSkillId;
    /// <summary>
    /// Working copy of skill levels, with one row per key of plHero and five columns;
    /// each level runs from 0 to 4.
    /// </summary>
    private int[,] saveheroskill;
    /// <summary>
    /// Unspent skill points while the screen is open; SaveHeroSkillLevel is the only place they are
    /// written back.
    /// </summary>
    private int herotskillpoint;
    /// <summary>
    /// Entry L is the cost of raising a skill from level L to L+1, so taking one skill to level 4
    /// costs 0+15+30+55 = 100 points.
    /// </summary>
    private int[] skillCostPoint = new int[]{0,15,30,55};

	// Use this for initialization
	void Start () {
		// Only heroes flagged 1 get their list button enabled; a flag of 0 leaves the button
		// untouched.
		for(int i=0;i<PlayerData.instance.unlocked_heros.Length;i++)
		{
			if((int)PlayerData.instance.unlocked_heros[i]==0)
				continue;
			if((int)PlayerData.instance.unlocked_heros[i]==1)
			{
				transform.Find("Camera").Find("DragPanel").Find("Heros").Find("Item"+i).GetComponent<UIButtonMessage>().enabled=true;
			}
		}
        // Rows are filled in the enumeration order of plHero's keys, and
        // SaveHeroSkillLevel walks the keys in that same order to write them back. The other
        // methods index rows by selectHeroId, so this order is what ties a row to a hero.
        saveheroskill = new int[PlayerData.instance.plHero.Keys.Count, 5];
        int index = 0;
        foreach (string key in PlayerData.instance.plHero.Keys)
        {
            for (int i = 0; i < 5;i++ )
            {
                saveheroskill[index,i] = (int)PlayerData.instance.plHero[key][i];
            }
            index++;
        }
        heroskillpoint.text = PlayerData.instance.skillPoint.ToString();
		
        herotskillpoint=(int)PlayerData.instance.skillPoint;
        // With no active hero (-1), the screen opens on hero 0.
        if((int)PlayerData.instance.selectedHero==-1)
        {
            selectHeroId=0;
        }
        else
        {
            selectHeroId = (int)PlayerData.instance.selectedHero;
        }
        heroname.text = heroPanel[selectHeroId].name;
        heroblood.text = heroPanel[selectHeroId].blood.ToString();
        heroattacksprite.spriteName = heroPanel[selectHeroId].attacksprite;
        heroattack.text = heroPanel[selectHeroId].attack.ToString();
        heroarmorsprite.spriteName = heroPanel[selectHeroId].armorsprite;
        heroarmor.text = heroPanel[selectHeroId].armor;
        herospeed.text = heroPanel[selectHeroId].speed.ToString();
        heroSprite.spriteName = heroPanel[selectHeroId].bsprite;
        for (int i = 0; i < 5; i++)
        {
            heroskills[i].spriteName = heroPanel[selectHeroId].skillsspritename[i];
        }

        heroselectskill.spriteName = heroPanel[selectHeroId].skillsspritename[0];
        // A locked hero shows the goumaitubiao sprite. An unlocked hero shows general_unselect if
        // it is already the active one and general_select otherwise, which matches what
        // SetSelectedHero does on the next press.
        saveheroselectid.spriteName = (int)PlayerData.instance.unlocked_heros[selectHeroId] == 0 ? "goumaitubiao" : ((int)PlayerData.instance.selectedHero == selectHeroId ? "general_unselect" : "general_select");

        heroselectskill.spriteName = heroPanel[selectHeroId].skillsspritename[0];
        // The marker appears only when a hero is active, and sits at x = -255 + 135 * id, so hero
        // 2 is at 15.
        if ((int)PlayerData.instance.selectedHero != -1)
        {
            activeherofocus.SetActive(true);
            activeherofocus.transform.localPosition = new Vector3(-255+135*(int)PlayerData.instance.selectedHero,0,0);
        }
        // The study button can be live only for an unlocked hero.
        if ((int)PlayerData.instance.unlocked_heros[selectHeroId] == 1)
        {
            CheckStudyBt();
        }
        else
        {
            skillstudysprite.GetComponent<UIButtonMessage>().enabled = false;
            skillstudysprite.GetComponentInChildren<UISprite>().enabled = false;
        }
        // The detail text and skill pips both depend on selectHeroId and selectHeroSkillId, which
        // are set above.
        SetSkillDetail();
        ShowSkillItem();
	}

    /// <summary>
    /// Refunds every level of every skill of the hero on display. A skill at level L returns
    /// skillCostPoint[0] through skillCostPoint[L-1], so level 3 returns 0+15+30 = 45 points.
    /// Levels drop to 0, but nothing is saved until SaveHeroSkillLevel runs.
    /// </summary>
    public void ResetSkillPoint()
    {
        for (int i = 0; i < 5;i++ )
        {
            if (saveheroskill[selectHeroId, i] > 0)
            {
                for (int j = 0; j < saveheroskill[selectHeroId, i]; j++)
                {
                    herotskillpoint += skillCostPoint[j];
                }
                saveheroskill[selectHeroId, i] = 0;
            }
        }
        heroskillpoint.text = herotskillpoint.ToString();
        ShowSkillItem();
        CheckStudyBt();
		SoundManager.PlayCappedSFX(resetA, "reset");
    }

    /// <summary>
    /// Called from a hero list item. The hero id is the name after its first four characters, so
    /// "Item3" gives 3. selectHeroSkillId keeps its previous value.
    /// </summary>
    public void SetCurrentHero(GameObject g)
    {
        selectHeroId = Convert.ToInt32(g.name.Substring(4));
		SoundManager.PlayCappedSFX(heroClick[selectHeroId], "heroClick"+selectHeroId);
        // The study button is worked out for the new hero, using the skill index carried over from
        // before.
        if ((int)PlayerData.instance.unlocked_heros[selectHeroId] == 1)
        {
            CheckStudyBt();
        }
        else
        {
            skillstudysprite.GetComponent<UIButtonMessage>().enabled = false;
            skillstudysprite.GetComponentInChildren<UISprite>().enabled = false;
        }
        heroname.text = heroPanel[selectHeroId].name;
        heroblood.text = heroPanel[selectHeroId].blood.ToString();
        heroattacksprite.spriteName = heroPanel[selectHeroId].attacksprite;
        heroattack.text = heroPanel[selectHeroId].attack.ToString();
        heroarmorsprite.spriteName = heroPanel[selectHeroId].armorsprite;
        heroarmor.text = heroPanel[selectHeroId].armor;
        herospeed.text = heroPanel[selectHeroId].speed.ToString();
        heroSprite.spriteName = heroPanel[selectHeroId].bsprite;
        for (int i = 0; i < 5; i++)
        {
            heroskills[i].spriteName = heroPanel[selectHeroId].skillsspritename[i];
        }

        heroselectskill.spriteName = heroPanel[selectHeroId].skillsspritename[0];
        saveheroselectid.spriteName = (int)PlayerData.instance.unlocked_heros[selectHeroId] == 0 ? "goumaitubiao" : ((int)PlayerData.instance.selectedHero == selectHeroId ? "general_unselect" : "general_select");

        // Keeps the marker at the active hero's slot; whether the marker is visible is left to
        // Start and SetSelectedHero.
        activeherofocus.transform.localPosition = new Vector3(-255 + 135 * (int)PlayerData.instance.selectedHero, 0, 0);
        saveheroselectid.MakePixelPerfect();
        SetSkillDetail();
        ShowSkillItem();
    }
    /// <summary>
    /// For an unlocked hero, toggles whether it is the active one: pressing on the active hero sets
    /// selectedHero to -1 and hides the marker. For a locked hero, 69 gems buy it and the
    /// purchase is saved at once; with fewer gems the scene fades to Shop.
    /// </summary>
    public void SetSelectedHero()
    {
        if ((int)PlayerData.instance.unlocked_heros[selectHeroId] == 1)
        {
            if ((int)PlayerData.instance.selectedHero == selectHeroId)
            {
                activeherofocus.SetActive(false);
                PlayerData.instance.selectedHero = -1;
                saveheroselectid.spriteName = "general_select";
				SoundManager.PlayCappedSFX(resetA, "reset");
            }
            else
            {
                PlayerData.instance.selectedHero = selectHeroId;
                activeherofocus.SetActive(true);
                activeherofocus.transform.localPosition = new Vector3(-255 + 135 * selectHeroId, 0, 0);
                saveheroselectid.spriteName = "general_unselect";
				SoundManager.PlayCappedSFX(heroConfirm[selectHeroId], "heroConfirm"+selectHeroId);
            }
        }
        else 
        {
            if((int)PlayerData.instance.gems >= 69)
            {
                PlayerData.instance.unlocked_heros[selectHeroId] = 1;
                PlayerData.instance.gems = (int)PlayerData.instance.gems - 69;
                PlayerData.instance.SavePlayerData();
                saveheroselectid.spriteName = "general_select";
                saveheroselectid.MakePixelPerfect();
            }
            else
            {
                // The time scale is set back to 1 before the fade to Shop.
                Time.timeScale = 1.0f;
                FadeAnim.Instance.FadeAnimToScene("Shop");
            }
        }
    }
    /// <summary>
    /// Called from a skill icon; the skill index is the name after its first nine characters. The
    /// focus marker moves to x = 10 + 92 * index, so index 3 sits at 286.
    /// </summary>
    public void SetCurrentHeroSkill(GameObject g)
    {
        selectHeroSkillId = Convert.ToInt32(g.name.Substring(9));
        heroselectskill.spriteName = heroPanel[selectHeroId].skillsspritename[selectHeroSkillId];
        activefocus.transform.localPosition = new Vector3(10 + 92 * selectHeroSkillId, -81, 0);
        if ((int)PlayerData.instance.unlocked_heros[selectHeroId] == 1)
        {
            // Below level 4, the button is live only if the next level's cost fits the points
            // left; at level 4 it is always off.
            if (saveheroskill[selectHeroId, selectHeroSkillId] < 4)
            {
                SetSkillDetail();
                if (skillCostPoint[saveheroskill[selectHeroId, selectHeroSkillId]] <= herotskillpoint)
                {
                    skillstudysprite.GetComponent<UIButtonMessage>().enabled = true;
                    skillstudysprite.GetComponentInChildren<UISprite>().enabled = true;
                }
                else
                {
                    skillstudysprite.GetComponent<UIButtonMessage>().enabled = false;
                    skillstudysprite.GetComponentInChildren<UISprite>().enabled = false;
                }
            }
            else
            {
                SetSkillDetail();
                skillstudysprite.GetComponent<UIButtonMessage>().enabled = false;
                skillstudysprite.GetComponentInChildren<UISprite>().enabled = false;
            }
        }
        else
        {
            skillstudysprite.GetComponent<UIButtonMessage>().enabled = false;
            skillstudysprite.GetComponentInChildren<UISprite>().enabled = false;
            SetSkillDetail();
        }
		SoundManager.PlayCappedSFX(clickA, "clickItem");
    }
    /// <summary>
    /// Raises the focused skill one level and spends skillCostPoint[level], but only when the skill
    /// is under level 4 and the cost fits. For example, a skill at level 1 with 20 points costs 15,
    /// goes to level 2 and leaves 5.
    /// </summary>
    public void HeroSkillLevelUp()
    {
        if (saveheroskill[selectHeroId, selectHeroSkillId] < 4 && skillCostPoint[saveheroskill[selectHeroId, selectHeroSkillId]] <= herotskillpoint)
        {
            herotskillpoint -= skillCostPoint[saveheroskill[selectHeroId, selectHeroSkillId]];
            saveheroskill[selectHeroId, selectHeroSkillId]++;
            // Pip children are named by skill number followed by pip number, so raising skill 0 to
            // level 2 lights "12".
            uigrid.Find((selectHeroSkillId+1).ToString()+saveheroskill[selectHeroId, selectHeroSkillId].ToString()).GetComponent<UISprite>().enabled = true;
            heroskillpoint.text = herotskillpoint.ToString();
        }
        // The button is checked again against the new level and the points left, so it turns off
        // once the next level costs more than remains.
        if (saveheroskill[selectHeroId, selectHeroSkillId] < 4)
        {
            if (skillCostPoint[saveheroskill[selectHeroId, selectHeroSkillId]] <= herotskillpoint)
            {
                skillstudysprite.GetComponent<UIButtonMessage>().enabled = true;
                skillstudysprite.GetComponentInChildren<UISprite>().enabled = true;
            }
            else
            {
                skillstudysprite.GetComponent<UIButtonMessage>().enabled = false;
                skillstudysprite.GetComponentInChildren<UISprite>().enabled = false;
            }
        }
        else
        {
            skillstudysprite.GetComponent<UIButtonMessage>().enabled = false;
            skillstudysprite.GetComponentInChildren<UISprite>().enabled = false;
        }
        SetSkillDetail();
		SoundManager.PlayCappedSFX(upgradeA, "upgrade");
    }
    /// <summary>
    /// The shared button rule: live only for an unlocked hero whose focused skill is under level 4
    /// and whose next cost fits herotskillpoint.
    /// </summary>
    private void CheckStudyBt()
    {
        if (saveheroskill[selectHeroId, selectHeroSkillId] < 4 && (int)PlayerData.instance.unlocked_heros[selectHeroId] == 1)
        {
            if (skillCostPoint[saveheroskill[selectHeroId, selectHeroSkillId]] <= herotskillpoint)
            {
                skillstudysprite.GetComponent<UIButtonMessage>().enabled = true;
                skillstudysprite.GetComponentInChildren<UISprite>().enabled = true;
            }
            else
            {
                skillstudysprite.GetComponent<UIButtonMessage>().enabled = false;
                skillstudysprite.GetComponentInChildren<UISprite>().enabled = false;
            }
        }
        else
        {
            skillstudysprite.GetComponent<UIButtonMessage>().enabled = false;
            skillstudysprite.GetComponentInChildren<UISprite>().enabled = false;
        }
    }
    /// <summary>
    /// For a skill at level L, lights the first L of its four pips and turns the rest off, which
    /// also clears pips left over from the previous hero.
    /// </summary>
    private void ShowSkillItem()
    {
        for (int i = 0; i < 5;i++ )
        {
            for (int j = 0; j < 4; j++)
            {
                if(j < saveheroskill[selectHeroId,i])
                {
                    uigrid.Find((i+1).ToString()+(j+1).ToString()).GetComponent<UISprite>().enabled = true;
                }
                else
                {
                    uigrid.Find((i + 1).ToString() + (j + 1).ToString()).GetComponent<UISprite>().enabled = false;
                }
            }
        }
    }
    /// <summary>
    /// Copies the working levels and points back into PlayerData, saves, then fades to WorldMap.
    /// When FadeAnim.isFading is true, the save is skipped but the fade still runs.
    /// </summary>
    public void SaveHeroSkillLevel()
    {
		if (!FadeAnim.isFading)
		{
	        int index = 0;
	        foreach (string key in PlayerData.instance.plHero.Keys)
	        {
	            for (int i = 0; i < 5; i++)
	            {
	                PlayerData.instance.plHero[key][i] = saveheroskill[index,i];
	            }
	            index++;
	        }
	        PlayerData.instance.skillPoint = herotskillpoint;
	        PlayerData.instance.SavePlayerData();
			SoundManager.PlayCappedSFX(closeA, "clickMove");
		}
        FadeAnim.Instance.FadeAnimToScene("WorldMap");
    }
    /// <summary>
    /// Shows the focused skill's name and the description at skilldetail[skillIndex * 4 + level],
    /// so skill 2 at level 1 reads entry 9. At level 4 it reads entry skillIndex * 4 + 3 and shows
    /// the last cost, 55.
    /// </summary>
    void SetSkillDetail()
    {
        if (saveheroskill[selectHeroId, selectHeroSkillId] < 4)
        {
            heroskilldetail1.text = heroPanel[selectHeroId].skillschinesename[selectHeroSkillId]+":";
            heroskilldetail.text = heroPanel[selectHeroId].skilldetail[selectHeroSkillId * 4 + saveheroskill[selectHeroId, selectHeroSkillId]];
            skillcost.text = skillCostPoint[saveheroskill[selectHeroId, selectHeroSkillId]].ToString();
        }
        else
        {
            heroskilldetail1.text = heroPanel[selectHeroId].skillschinesename[selectHeroSkillId] + ":";
            heroskilldetail.text = heroPanel[selectHeroId].skilldetail[selectHeroSkillId * 4 + (saveheroskill[selectHeroId, selectHeroSkillId])-1];
            skillcost.text = skillCostPoint[3].ToString();
        }
    }
}
