/*
 * In-battle panel that sells an extra hero for gems. OnEnable hides the entries of heroes already
 * in play: the active hero and those held by the first three AutoHeroSpawner components.
 * SelectHero then spends the gems and gives the hero to whichever receiver the static id names.
 */
using UnityEngine;

public class HeroSelector : MonoBehaviour {

	public PlayerHeroManager heroManager;
    public UIGrid[] grids;
    public UISprite[] bks;
    public UIButton[] bts;
    public UILabel[] txts;
    public GameObject[] heroBts;
    /// <summary>
    /// A value of 1 sends the hero to PlayerHeroManager, 2 and above to AutoHeroSpawner number
    /// id-2, and -1 blocks buying.
    /// </summary>
    public static int id = -1;
    int[] ps = new int[4] { 0, 1, 2, 3 };
    int[] curps;
    public string[] Msgs;
    /// <summary>
    /// Price multiplier: each hero costs 80 * hgems gems, which is 80 while hgems stays 1.
    /// </summary>
    int hgems = 1;
	// Use this for initialization
	void Awake () {
        heroManager = FindObjectOfType(typeof(PlayerHeroManager)) as PlayerHeroManager;
    }
    void OnEnable()
    {
        curps = ps;
        if ((int)PlayerData.instance.selectedHero > -1)
        {
            curps[getPanelID((int)PlayerData.instance.selectedHero)] = -1;
        }
        for (int i = 0; i < 3; i++)
        {
            // Needs at least three AutoHeroSpawner components on the manager; a heroID of -1 means
            // that spawner holds no hero.
            int heroId = heroManager.gameObject.GetComponents<AutoHeroSpawner>()[i].heroID;
            if ( heroId > -1)
            {
                curps[getPanelID(heroId)] = -1;
            }
        }
        for (int i = 0; i < 4; i++)
        {
            if (curps[i] == -1)
            {
                bks[i].gameObject.SetActive(false);
                bts[i].gameObject.SetActive(false);
                txts[i].gameObject.SetActive(false);
            }
        }
        // The grids are laid out again after entries have been hidden.
        grids[0].Reposition();
        grids[1].Reposition();
        grids[2].Reposition();
    }

    /// <summary>
    /// Maps hero id to panel slot: 0 to 2, 1 to 1, 2 to 0, 3 to 3, and anything else to 0.
    /// SelectHero uses the reverse mapping, so button BtN always matches slot N-1.
    /// </summary>
    int getPanelID(int i)
    {
        if (i == 0)
        {
            return 2;
        }
        else if (i == 1)
        {
            return 1;
        }
        else if (i == 2)
        {
            return 0;
        }
        else if (i == 3)
        {
            return 3;
        }
        return 0;
    }
	// Update is called once per frame
	void Update () 
	{
	
	}

    void SelectHero(GameObject g)
    {
        int heroid = -1;

        if (g.name == "Bt1")
        {
            heroid = 2;
        }
        if (g.name == "Bt2")
        {
            heroid = 1;
        }
        if (g.name == "Bt3")
        {
            heroid = 0;
        }
        if (g.name == "Bt4")
        {
            heroid = 3;
        }

        if (heroid > -1 && id > -1)
        {
            // On success the panel closes and Msgs[0] is shown; otherwise the small shop opens
            // with Msgs[1]. Only the id 1 path marks the hero's slot as taken in curps.
            if ((int)PlayerData.instance.gems >= 80 * hgems)
            {
                if (id == 1)
                {
                    PlayerHeroManager.Instance.AddHero(heroid);

                    curps[getPanelID(heroid)] = -1;

                }
                else
                {
                    heroManager.gameObject.GetComponents<AutoHeroSpawner>()[id-2].AddHero(heroid);
                }
                PlayerData.instance.gems = (int)PlayerData.instance.gems - 80 * hgems;
                GameMainUI2.Instance.ShowHeroSelector(false);
                NGUINotify.instance.AddNotify(Msgs[0]);
                GameMainUI2.Instance.UpdateGemsText();
            }
            else
            {
                GameMainUI2.Instance.ShowSmallShop(true);
                NGUINotify.instance.AddNotify(Msgs[1]);
            }
        }
    }
    private void CloseHeroSelector()
    {
        GameMainUI2.Instance.ShowHeroSelector(false);
    }
}
