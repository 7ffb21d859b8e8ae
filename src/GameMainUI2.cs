/*
 * Runs the HUD and menus during a level. Each frame it copies life, money and wave progress from
 * GameControl, ResourceManager and SpawnManager into labels. The pause, shop, hero-selector and
 * purchase windows freeze play by setting Time.timeScale to 0, and they restore it through
 * ForceSpeedToNormal. Start subscribes to GameControl.onGameOverE and Unit.onDeadE, and OnDisable
 * removes both handlers. A game-over event leads, after two seconds, to the win, boss-win or fail
 * panel, star or milestone rewards added to PlayerData, and a recount of spendable stars.
 * Purchases take two steps: a Buy method records cycleID and buyingPay, then OnPBack grants the
 * matching reward.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using System;

public class GameMainUI2 : MonoBehaviour
{

    /// <summary>
    /// Assigned in Awake, so whichever GameMainUI2 wakes last in a scene is the one reached through
    /// this static.
    /// </summary>
    public static GameMainUI2 Instance;
    public UICamera uiCam;

    public UILabel heartLabel;
    public UILabel moneyLabel;
    public UILabel waveLabel;
    public UISlider waveSlider;

    public UILabel speedLabel;
    public UISprite audioSp;
    public GameObject pauseMenu;
    public GameObject topBar;
    public GameObject unitInfoPanel;
    public GameObject skillPanel;

    public GameObject[] heroAvt;
    public UILabel hpLabel;
    public UILabel atkLabel;
    public UILabel spdLabel;
    public UILabel shieldLabel;
    public GameObject winPanel;
    public GameObject winBonusPanel;
    public UILabel dieLabel;
    public UILabel killLabel;
    public UILabel escapeLabel;
    public GameObject winBossPanel;
    public GameObject winBossBonusPanel;
    public UILabel winCountLabel;
    public UILabel timeCostLabel;
    public GameObject bigStar;
    public GameObject starLeft;
    public GameObject starRight;
    public GameObject failPanel;
    public GameObject subTitleParent;
    public GameObject DynamicGuide;
    public GameObject EnableTowerPanel;
    public UILabel trapLabel;
    public UILabel eleckLabel;
    public UILabel stormLabel;
    public GameObject alertSign;
    public GameObject bossKill;
    public GameObject bossShow;
    public GameObject speedBt;

    public GameObject[] showBonus;

    public GameObject spawnMarkPrefab;
    public UITo3D globalCross;
    public UITo3D globalArrow;
    public GameObject legalSave;
    public GameObject spawnButtonParent;
    /// <summary>
    /// Scene that OnWinContinueButton fades to. Being static, a value assigned elsewhere outlasts
    /// scene reloads, and the "WorldMap" initializer applies only once per run.
    /// </summary>
    [HideInInspector]
    public static string LevelName = "WorldMap";

    /// <summary>
    /// True while the pause menu is open. OnSpeedClick refuses to change speed while it is set.
    /// </summary>
    private bool IsPause;
    private bool isAudio = true;

    public AudioClip clickPoint;
    public AudioClip winSfx;
    public AudioClip failSfx;
    public UICheckbox sfxCheck;
    public UICheckbox bgmCheck;
    public GameObject gemsPrefab;
    public Color gemColor;

    public GameObject[] bossShowHideObjs;

    /// <summary>
    /// Read from realtimeSinceStartup, which ignores timeScale, so time spent paused or in shops
    /// counts toward the boss-win time shown by CaculateWinBossCount.
    /// </summary>
    public float startTime;
    /// <summary>
    /// The "Cir" child next to speedLabel, looked up in Start. Only OnSpeedForceClick shows or
    /// hides it.
    /// </summary>
    private Transform speedCircle;

    /// <summary>
    /// Read through (int) casts. DiaWinCount is added to the gem reward by both CaculateStars and
    /// CaculateBonus.
    /// </summary>
    public static ObscuredInt DiaWinCount = 0;
    public static ObscuredInt GoldWinCount = 0;
    
    /// <summary>
    /// CaculateStars shows these on the win panel as the kill, die and escape labels. Statics keep
    /// their values across scene loads, so Awake zeroes them at each level start.
    /// </summary>
    public static int EnterCount = 0;
    public static int OperateCount = 0;
    public static int FailedCount = 0;
    
    /// <summary>
    /// Player life read once in Start. It is the denominator of the heart label and is checked by
    /// the one-life three-star rule.
    /// </summary>
    private int lifeOrign;
    /// <summary>
    /// Last values written to the labels, so Update rewrites a label only when its source changes.
    /// Because they start at 0, a life or money of 0 at level start leaves that label as laid out
    /// in the scene until the value moves.
    /// </summary>
    private int oldLife;
    private int oldMoney;
    private float oldWaveSlider;
    private string divStr = "/";
    /// <summary>
    /// True means muted. OnActivateSFX and OnActivateBGM set these, and the pause menu seeds its
    /// checkboxes from their negation.
    /// </summary>
    public static bool SFX_LOCK=false;
    public static bool BGM_LOCK=false;

    public UISprite btShop;
    public UISprite btTech;
    public UISprite btHero;
    public GameObject smallShop;
    public GameObject heroSelector;
    public GameObject noCDWin;
    public GameObject recoverWin;
    public GameObject startGiftWin;

    public UILabel gemText;

    //cycleID 0:开始礼包 1:去除cd 2:续命
    private int cycleID = -1;

    void Awake()
    {
        Instance = this;
        // Statics survive scene loads, so each level's counters are restarted here rather than
        // accumulating across levels.
        EnterCount = 0;
        OperateCount = 0;
        FailedCount = 0;
        DiaWinCount = 0;
        GoldWinCount = 0;
        startTime = Time.realtimeSinceStartup;
    }

    void Start()
    {
        // Captured once, before the first Update, so later damage changes only the numerator of
        // "life/lifeOrign".
        lifeOrign=GameControl.GetPlayerLife();
        // Both handlers are removed again in OnDisable.
        GameControl.onGameOverE += GameOverUI;
        Unit.onDeadE += OnCreepKilled;
        speedCircle = speedLabel.transform.parent.Find("Cir");

        ReadSkillCount();

        ShowBossBonus();
    }

    public void ReadSkillCount()
    {
        // The trap, eleck, storm order fixes indexes 0, 1 and 2 used below. The array is rebuilt
        // on every call, so calling this after a purchase picks up the new PlayerData counts.
        ScreenSkillManager.instance.itemsCount = new ObscuredInt[3] { PlayerData.instance.plSkillItem["trap"], PlayerData.instance.plSkillItem["eleck"], PlayerData.instance.plSkillItem["storm"] };
        
        
		trapLabel.text = ScreenSkillManager.instance.itemsCount[0].ToString();
		eleckLabel.text = ScreenSkillManager.instance.itemsCount[1].ToString();
		stormLabel.text = ScreenSkillManager.instance.itemsCount[2].ToString();
		
		// A count below 1 shows "+" instead of a number. For example, trap 0 and eleck 4 display
		// "+" and "4".
		if((int)ScreenSkillManager.instance.itemsCount[0]<1)
		{
            trapLabel.text = "+";			
		}
		
		if((int)ScreenSkillManager.instance.itemsCount[1]<1)
		{
            eleckLabel.text = "+";
		}
		if((int)ScreenSkillManager.instance.itemsCount[2]<1)
		{
            stormLabel.text = "+";
		}

        UpdateGemsText();
    }

    void Update()
    {

        // With life 15 out of a starting 20, the label reads "15/20".
        if (oldLife != GameControl.GetPlayerLife())
        {
            oldLife = GameControl.GetPlayerLife();
            heartLabel.text = oldLife+divStr+lifeOrign;
        }

        if (oldMoney != ResourceManager.GetMoney())
        {
            oldMoney = ResourceManager.GetMoney();
            moneyLabel.text = oldMoney + "";
        }

        // Wave 3 of 10 gives 0.3 on the slider. With a total of 0, the float division yields NaN
        // or infinity, and NaN never equals itself, so the slider is reassigned every frame.
        if (oldWaveSlider != ((float)SpawnManager.GetCurrentWaveID() / (float)SpawnManager.GetTotalWaveCount()))
        {
            oldWaveSlider = (float)SpawnManager.GetCurrentWaveID() / (float)SpawnManager.GetTotalWaveCount();
            waveSlider.sliderValue = oldWaveSlider;
        }
        // Rebuilt every frame without the change check used for the labels above.
        waveLabel.text = SpawnManager.GetCurrentWaveID() + divStr + SpawnManager.GetTotalWaveCount();

        // Escape only opens the pause menu through ForcePause and never closes it. It is ignored
        // while a DialogUniversal dialog is showing.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (DialogUniversal.ShowingDialog())
                return;
            ForcePause();
        }
    }



    /// <summary>
    /// Ignored during a movie, after the game has ended, while the pointer is over circular-menu
    /// buttons, or when timeScale is already 0, as it is while a shop, the hero selector or a
    /// purchase window is open.
    /// </summary>
    public void OnPauseClick()
    {
        if (DynamicMovieCameraManager.instance.PlayingMovie)
            return;
        if (GameControl.gameState == _GameState.Ended)
            return;
        if (CircularMenu.instance.mouseOverButtons)
            return;

        if (Time.timeScale == 0f)
            return;

        HideAllSpawnBtLabel();

        SoundManager.PlaySFX(SoundManager.Load("clickItem"));
        // Opening clears and disables the circle menu, seeds the sound checkboxes and plays the
        // menu's "Parent" tween. Both ways, the countdown follows IsPause before UI.TogglePause
        // runs.
        IsPause = !IsPause;

        pauseMenu.SetActive(IsPause);
        if (IsPause)
        {
            // Checkboxes show checked when the matching sound is not muted.
            sfxCheck.startsChecked = !SFX_LOCK;
            bgmCheck.startsChecked = !BGM_LOCK;
            GameCircleMenu.instance.ClearAllButtons();
            GameCircleMenu.instance.menu.enabled = false;

            pauseMenu.transform.Find("Parent").GetComponent<iTweenEvent>().Play();
        }
        else
        {

        }
        // The countdown is paused or resumed only when CountDownTime.c exists and is active in the
        // hierarchy.
        if (CountDownTime.c && CountDownTime.c.gameObject.activeInHierarchy)
        {
            CountDownTime.c.PausedTime(IsPause);
        }
        UI.instance.TogglePause();
    }

    /// <summary>
    /// Same guards as OnPauseClick, but it always opens the menu instead of toggling it.
    /// </summary>
    private void ForcePause()
    {
        if (DynamicMovieCameraManager.instance.PlayingMovie)
            return;
        if (GameControl.gameState == _GameState.Ended)
            return;
        if (CircularMenu.instance.mouseOverButtons)
            return;

        if (Time.timeScale == 0f)
            return;

        pauseMenu.SetActive(true);
        IsPause = true;

        HideAllSpawnBtLabel();

        sfxCheck.startsChecked = !SFX_LOCK;
        bgmCheck.startsChecked = !BGM_LOCK;
        GameCircleMenu.instance.ClearAllButtons();
        GameCircleMenu.instance.menu.enabled = false;

        pauseMenu.transform.Find("Parent").GetComponent<iTweenEvent>().Play();

        if (CountDownTime.c && CountDownTime.c.gameObject.activeInHierarchy)
        {
            CountDownTime.c.PausedTime(IsPause);
        }
        UI.instance.TogglePause();
    }

    /// <summary>
    /// Differs from the parameterless overload in leaving CountDownTime untouched.
    /// </summary>
    private void ForcePause(string message)
    {
        if (DynamicMovieCameraManager.instance.PlayingMovie)
            return;
        if (GameControl.gameState == _GameState.Ended)
            return;
        if (CircularMenu.instance.mouseOverButtons)
            return;

        if (Time.timeScale == 0f)
            return;

        pauseMenu.SetActive(true);
        IsPause = true;

        HideAllSpawnBtLabel();

        sfxCheck.startsChecked = !SFX_LOCK;
        bgmCheck.startsChecked = !BGM_LOCK;
        GameCircleMenu.instance.ClearAllButtons();
        GameCircleMenu.instance.menu.enabled = false;

        pauseMenu.transform.Find("Parent").GetComponent<iTweenEvent>().Play();

        UI.instance.TogglePause();
    }

    /// <summary>
    /// Has no guards. It resumes the countdown before calling UI.TogglePause.
    /// </summary>
    public void ClosePauseMenu()
    {
        IsPause = false;
        pauseMenu.SetActive(false);

        if (CountDownTime.c && CountDownTime.c.gameObject.activeInHierarchy)
        {
            CountDownTime.c.PausedTime(IsPause);
        }
        UI.instance.TogglePause();

        SoundManager.PlaySFX(SoundManager.Load("clickItem"));

    }

    /// <summary>
    /// Speed cycles between 1 and 2. At 1x a click gives 2 and the "pauseEmptyR" background. At 2x
    /// the sum 3 is clamped back to 1 with "pauseEmpty". A scale such as 0.5 becomes 1.5 and
    /// matches neither sprite branch.
    /// </summary>
    public void OnSpeedClick()
    {
        if (DynamicMovieCameraManager.instance.PlayingMovie)
            return;
        if (GameControl.gameState == _GameState.Ended)
            return;
        if (CircularMenu.instance.mouseOverButtons)
            return;

        if (IsPause)
            return;

        Time.timeScale += 1;
        if (Time.timeScale > 2f)
            Time.timeScale = 1f;

        if (Time.timeScale == 1f)
        {
            speedLabel.transform.parent.Find("Background").GetComponent<UISprite>().spriteName = "pauseEmpty";
        }
        if (Time.timeScale == 2f)
        {
            speedLabel.transform.parent.Find("Background").GetComponent<UISprite>().spriteName = "pauseEmptyR";
        }

        SoundManager.PlaySFX(SoundManager.Load("clickItem"));
    }

    /// <summary>
    /// Same 1x/2x cycle without any guards, showing speedCircle at 2x and hiding it at 1x. From a
    /// scale of 0, one click gives 1.
    /// </summary>
    public void OnSpeedForceClick()
    {
        Time.timeScale += 1;
        if (Time.timeScale > 2f)
            Time.timeScale = 1f;

        if (Time.timeScale == 1f)
        {
            speedCircle.gameObject.SetActive(false);
            speedCircle.GetComponent<UISprite>().spriteName = "pauseEmpty";
        }
        if (Time.timeScale == 2f)
        {
            speedCircle.gameObject.SetActive(true);
            speedCircle.GetComponent<UISprite>().spriteName = "pauseEmptyR";
        }
    }

    /// <summary>
    /// Resets to 1x and the Background sprite but leaves speedCircle as it is. It runs on game over
    /// and when shop, selector or purchase windows close, so a previous 2x speed is not restored
    /// after them.
    /// </summary>
    public void ForceSpeedToNormal()
    {
        Time.timeScale = 1f;
        speedLabel.transform.parent.Find("Background").GetComponent<UISprite>().spriteName = "pauseEmpty";
    }

    /// <summary>
    /// timeScale is global and survives scene loads, so it is set back to 1 before leaving.
    /// Otherwise the next scene would start frozen or doubled.
    /// </summary>
    public void OnPauseMenuQuitClick()
    {

        Time.timeScale = 1f;
        FadeAnim.Instance.FadeAnimToScene("WorldMap");

        SoundManager.PlaySFX(SoundManager.Load("clickItem"));
    }

    /// <summary>
    /// Reloads the current scene by build index with no fade, unlike OnWinRestartLevelButton.
    /// </summary>
    public void OnPauseMenuRestartClick()
    {
        Time.timeScale = 1f;

        Application.LoadLevel(Application.loadedLevel);


        SoundManager.PlaySFX(SoundManager.Load("clickItem"));
    }

    /// <summary>
    /// Changes only the icon's sprite and scale (30x50 when off, 50x50 when on). No sound setting
    /// is touched here.
    /// </summary>
    public void OnPauseMenuAudioClick()
    {
        audioSp.spriteName = "IconSoundOff";
        isAudio = !isAudio;

        if (!isAudio)
        {
            audioSp.spriteName = "IconSoundOff";
            audioSp.transform.localScale = new Vector3(30, 50, 1);
        }
        else
        {
            audioSp.spriteName = "IconSoundOn";
            audioSp.transform.localScale = new Vector3(50, 50, 1);
        }
    }

    /// <summary>
    /// camF true shows the panel and fills the HP, attack, speed and shield labels for the given
    /// unit. camF false hides the panel.
    /// </summary>
    public void ShowUnitInfoPanel(bool camF, Unit unit = null)
    {
        // While topBar is inactive the call neither shows nor hides the panel.
        if (!topBar.activeInHierarchy)
            return;
        if (camF)
        {

            unitInfoPanel.SetActive(true);

            // With a null unit, the panel appears with whatever the labels last held.
            if (unit != null)
            {

                if (unit is UnitTower)
                {
                    UnitTower ut = unit as UnitTower;
                    // The int casts truncate, so 12.7 HP shows "12". "X" marks a stat that has no
                    // value for this unit type.
                    hpLabel.text = ((int)ut.HPAttribute.current).ToString();
                    atkLabel.text = ((int)ut.GetDamage()).ToString();
                    spdLabel.text = "X";
                    shieldLabel.text = "X";
                }
                if (unit is UnitCreep)
                {
                    UnitCreep uc = unit as UnitCreep;
                    hpLabel.text = ((int)uc.HPAttribute.current).ToString();
                    // Attack comes from the UnitCreepAttack component when there is one; otherwise
                    // the label shows "X".
                    UnitCreepAttack uca = uc.GetComponent<UnitCreepAttack>();
                    if (uca != null)
                    {
                        atkLabel.text = ((int)uca.damage).ToString();
                    }
                    else
                    {
                        atkLabel.text = "X";
                    }
                    spdLabel.text = ((int)uc.moveSpeed).ToString();
                    shieldLabel.text = "X";
                }
                if (unit is UnitHero)
                {
                    UnitHero uh = unit as UnitHero;
                    hpLabel.text = ((int)uh.HPAttribute.current).ToString();
                    UnitHeroAttack uha = uh.GetComponent<UnitHeroAttack>();
                    if (uha != null)
                    {
                        atkLabel.text = ((int)uha.damage).ToString();
                    }
                    else
                    {
                        atkLabel.text = "X";
                    }
                    spdLabel.text = ((int)uh.moveSpeed).ToString();
                    shieldLabel.text = "X";
                }

            }

        }
        else
        {
            unitInfoPanel.SetActive(false);
        }
    }

    public void OnWinRestartLevelButton()
    {
        Time.timeScale = 1f;
        FadeAnim.Instance.FadeReloadScene();

        SoundManager.PlaySFX(SoundManager.Load("clickItem"));
    }

    public void OnWinContinueButton()
    {


        Time.timeScale = 1f;
        FadeAnim.Instance.FadeAnimToScene(LevelName);

        SoundManager.PlaySFX(SoundManager.Load("clickItem"));
    }

    /// <summary>
    /// The hero is centred at once. Setting HeroSelector.id and selecting wait one frame in
    /// WaitOneFrameGo.
    /// </summary>
    public void OnHeroBtClick()
    {
        PlayerHeroManager.Instance.CenterHero();
        StartCoroutine(WaitOneFrameGo());
    }

    IEnumerator WaitOneFrameGo()
    {
        yield return null;
        HeroSelector.id = 1;
        // Skips selection if PlayerHeroManager.Instance is gone by the next frame.
        if (PlayerHeroManager.Instance)
        {
            PlayerHeroManager.Instance.SelectHeroByClickBt();
        }
    }

    public void OnHeroBtClickAuto(GameObject _go)
    {
        StartCoroutine(WaitOneFrameGo2(_go));
    }
    /// <summary>
    /// Button names Hero2, Hero3 and Hero4 map to HeroSelector.id 2, 3, 4 and to AutoHeroSpawner
    /// components 0, 1, 2, in the order GetComponents returns them. Any other name does nothing,
    /// and Hero4 needs at least three such components.
    /// </summary>
    IEnumerator WaitOneFrameGo2(GameObject _go)
    {
        yield return null;
        if (_go.name == "Hero2")
        {
            HeroSelector.id = 2;
            PlayerHeroManager.Instance.GetComponents<AutoHeroSpawner>()[0].CenterHero();
        }
        if (_go.name == "Hero3")
        {
            HeroSelector.id = 3;
            PlayerHeroManager.Instance.GetComponents<AutoHeroSpawner>()[1].CenterHero();
        }
        if (_go.name == "Hero4")
        {
            HeroSelector.id = 4;
            PlayerHeroManager.Instance.GetComponents<AutoHeroSpawner>()[2].CenterHero();
        }

        // A second frame passes between centring and selecting the hero.
        yield return null;
        if (_go.name == "Hero2")
        {
            PlayerHeroManager.Instance.GetComponents<AutoHeroSpawner>()[0].SelectHeroByClickBt();
        }
        if (_go.name == "Hero3")
        {
            PlayerHeroManager.Instance.GetComponents<AutoHeroSpawner>()[1].SelectHeroByClickBt();
        }
        if (_go.name == "Hero4")
        {
            PlayerHeroManager.Instance.GetComponents<AutoHeroSpawner>()[2].SelectHeroByClickBt();
        }
    }

    /// <summary>
    /// timeScale is reset before the fade so the shop scene does not inherit a paused or doubled
    /// clock.
    /// </summary>
    public void OnGoShopClick()
    {
        Time.timeScale = 1f;
        FadeAnim.Instance.FadeAnimToScene("Shop");
    }

    /// <summary>
    /// A report that arrives after the state is Ended is dropped. The state only becomes Ended
    /// inside WaitUI after its delay, so two reports within those two seconds both start WaitUI,
    /// and the panel checks there decide which one shows.
    /// </summary>
    void GameOverUI(bool win)
    {
        if (GameControl.gameState == _GameState.Ended)
            return;

        // Speed returns to 1 first because WaitForSeconds uses scaled time. At 0 it would never
        // finish, and at 2x it would end after one real second.
        ForceSpeedToNormal();
        StartCoroutine(WaitUI(win));

        // Moves the subtitle parent 1000 units along world forward.
        subTitleParent.transform.position = Vector3.forward * 1000f;
    }

    /// <summary>
    /// After two seconds the skill panel and both circle menus are shut off, then one result panel
    /// is chosen.
    /// </summary>
    IEnumerator WaitUI(bool isWin)
    {
        yield return new WaitForSeconds(2f);
        skillPanel.SetActive(false);
        GameCircleMenu.instance.ClearAllButtons();
        CircularMenu.instance.enabled = false;

        if (isWin)
        {

            // A win reported with 0 life is shown as a loss, unless the win panel is already up.
            if (GameControl.GetPlayerLife() == 0 && !winPanel.activeInHierarchy)
            {
                failPanel.SetActive(true);
                GameControl.gameState = _GameState.Ended;
                failPanel.transform.Find("Parent").GetComponent<iTweenEvent>().Play();
                // Below level 3, the fail panel's shop button and spark are hidden.
                if ((int)PlayerData.instance.currentLevel < 3)
                {
                    failPanel.transform.Find("Parent/ShopButton").gameObject.SetActive(false);
                    failPanel.transform.Find("Parent/Spark").gameObject.SetActive(false);
                }

                WinCamera(false);

                if (DialogUniversal.Instance != null)
                {
                    DialogUniversal.Instance.CloseDialogPanel();
                }

                AudioManager.PlaySound(failSfx, Vector3.zero);
            }
            else
            {
                if (!failPanel.activeInHierarchy)
                {
                    pauseMenu.SetActive(false);

                    // Classic and EAG share the star panel, and Boss has its own. If GameControl.ࡡ
                    // matches none of these, no panel opens, but the state still becomes Ended and
                    // the win sound plays.
                    if ((int)GameControl.ࡡ == (int)_GameMode.Classic
                        || GameControl.ࡡ == _GameMode.EAG)
                    {
                        winPanel.SetActive(true);
                        winPanel.transform.Find("Parent").GetComponent<iTweenEvent>().Play();
                        DealWithSmallBt();
                        CaculateStars();
                        // For EAG at currentIndex 6, the continue and victory sprites are swapped.
                        // MakePixelPerfect resizes the victory sprite to its new image.
                        if ((int)GameControl.ࡡ == (int)_GameMode.EAG && LevelDetailUI.currentIndex == 6)
                        {
                            winPanel.transform.Find("Parent/ContinueButton/Background").GetComponent<UISprite>().spriteName = "next2";
                            winPanel.transform.Find("Parent/vicText").GetComponent<UISprite>().spriteName = "vicText2";
                            winPanel.transform.Find("Parent/vicText").GetComponent<UISprite>().MakePixelPerfect();
                        }

                        WinCamera(true);
                    }
                    if ((int)GameControl.ࡡ == (int)_GameMode.Boss)
                    {
                        winBossPanel.SetActive(true);
                        winBossPanel.transform.Find("Parent").GetComponent<iTweenEvent>().Play();
                        CaculateWinBossCount();
                        if (LevelDetailUI.currentLevel == 15)
                        {
                            winBossPanel.transform.Find("Parent/ContinueButton/Background").GetComponent<UISprite>().spriteName = "next2";
                        }

                    }

                    GameControl.gameState = _GameState.Ended;

                    AudioManager.PlaySound(winSfx, Vector3.zero);
                    SoundManager.StopMusic();
                }
            }
        }
        else
        {
            // The fail panel opens only if the win panel is not already showing, so the two never
            // appear together.
            if (!winPanel.activeInHierarchy)
            {
                failPanel.SetActive(true);
                GameControl.gameState = _GameState.Ended;
                failPanel.transform.Find("Parent").GetComponent<iTweenEvent>().Play();
                if ((int)PlayerData.instance.currentLevel < 3)
                {
                    failPanel.transform.Find("Parent/ShopButton").gameObject.SetActive(false);
                    failPanel.transform.Find("Parent/Spark").gameObject.SetActive(false);
                }

                WinCamera(false);

                AudioManager.PlaySound(failSfx, Vector3.zero);
                SoundManager.StopMusic();
            }
        }
    }

    /// <summary>
    /// Level 1 switches shop, tech and hero buttons to their "W" sprites and destroys the GoToScene
    /// component on each button's parent. Level 2 does the same for shop and hero only, leaving
    /// tech alone. Other levels are untouched.
    /// </summary>
    void DealWithSmallBt()
    {
        if((int)PlayerData.instance.currentLevel==1)
        {
            btShop.spriteName = "ShopBtW";
            btTech.spriteName = "TechnicBtW";
            btHero.spriteName = "HerobTW";
            Destroy(btShop.transform.parent.GetComponent<GoToScene>());
            Destroy(btTech.transform.parent.GetComponent<GoToScene>());
            Destroy(btHero.transform.parent.GetComponent<GoToScene>());
        }
        if((int)PlayerData.instance.currentLevel==2)
        {
            btShop.spriteName = "ShopBtW";
            btHero.spriteName = "HerobTW";
            Destroy(btShop.transform.parent.GetComponent<GoToScene>());
            Destroy(btHero.transform.parent.GetComponent<GoToScene>());
        }
    }

    void CaculateStars()
    {
        // One star is the floor, and the big star is always lit.
        int starCount = 1;
        bigStar.SetActive(true);
        killLabel.text = GameMainUI2.EnterCount.ToString();
        dieLabel.text = GameMainUI2.FailedCount.ToString();
        escapeLabel.text = GameMainUI2.OperateCount.ToString();

        // Classic: life 11–17 gives 2 stars and 18–20 gives 3. Life 10 or less, or above 20, stays
        // at 1.
        if((int)GameControl.ࡡ==(int)_GameMode.Classic)
        {
            if (GameControl.GetPlayerLife() > 10 && GameControl.GetPlayerLife() <= 17)
            {
                starLeft.SetActive(true);
                starCount = 2;
            }
            if (GameControl.GetPlayerLife() >= 18 && GameControl.GetPlayerLife() <= 20)
            {
                starLeft.SetActive(true);
                starRight.SetActive(true);
                starCount = 3;
            }
            // On a level that starts with one life, finishing with that life gives 3 stars
            // regardless of the ranges above.
            if(lifeOrign==1 && GameControl.GetPlayerLife() ==1)
            {
                starLeft.SetActive(true);
                starRight.SetActive(true);
                starCount = 3;
            }
            int rescueNum=0;
            if(LevelDetailUI.hardModeGemMult>1f)
            {
                rescueNum=1;
            }

            LevelDetailUI.FinishCurrentLevel(starCount);
            // With DiaWinCount 2 and tempGemNo 5, the panel shows "x 7" and 7 gems are added. If
            // the sum is 0 or less, nothing is shown or added.
            if ((int)DiaWinCount + (int)LevelDetailUI.tempGemNo > 0)
            {
                winBonusPanel.SetActive(true);
                winBonusPanel.transform.Find("No").GetComponent<UILabel>().text = "x " + (DiaWinCount + LevelDetailUI.tempGemNo);

                PlayerData.instance.gems+=(DiaWinCount+LevelDetailUI.tempGemNo);
            }
            if((int)LevelDetailUI.tempSkillNo>0)
            {
                PlayerData.instance.skillPoint+=LevelDetailUI.tempSkillNo;
            }
            // Runs after the level result and rewards are recorded, and its SavePlayerData call
            // writes the gems and skill points added above.
            CaculateRemainStars();
        }
        // EAG: life 6–15 gives 2 stars and 16–20 gives 3, so life 5 stays at 1. Only DiaWinCount
        // is paid, and it is credited before FinishCurrentLevel.
        if (GameControl.ࡡ == _GameMode.EAG)
        {
            if (GameControl.GetPlayerLife() >= 6 && GameControl.GetPlayerLife() <= 15)
            {
                starLeft.SetActive(true);
                starCount = 2;
            }
            if (GameControl.GetPlayerLife() >= 16 && GameControl.GetPlayerLife() <= 20)
            {
                starLeft.SetActive(true);
                starRight.SetActive(true);
                starCount = 3;
            }
            if (lifeOrign == 1 && GameControl.GetPlayerLife() == 1)
            {
                starLeft.SetActive(true);
                starRight.SetActive(true);
                starCount = 3;
            }
            if ((int)DiaWinCount > 0)
            {
                winBonusPanel.SetActive(true);
                winBonusPanel.transform.Find("No").GetComponent<UILabel>().text = "x " + DiaWinCount;
                PlayerData.instance.gems += DiaWinCount;
            }

            LevelDetailUI.FinishCurrentLevel(starCount);
            CaculateRemainStars();
        }
        
    }

    void CaculateWinBossCount()
    {
        // 125 s gives min 2.083 and a fraction of 0.083, which becomes 5 seconds. The text is "2",
        // messageItems[26], " 5 ", messageItems[27] and "!".
        float passTime = Time.realtimeSinceStartup - startTime;
        float min = passTime / 60;
        float miao = min - (int)min;

        string passStr = ((int)min).ToString() + ScreenSkillManager.instance.messageItems[26]+" " + ((int)(miao * 60)).ToString()
            +" "+ScreenSkillManager.instance.messageItems[27]+ "!";
        timeCostLabel.text = passStr;

        // Slot 3 of plCountItem["Level"+n] holds the boss win count. It is incremented and stored
        // back, and it is saved only after CaculateBonus, so any gem award is saved with it.
        int bossWinCount = (int)PlayerData.instance.plCountItem["Level" + LevelDetailUI.currentLevel][3];
        bossWinCount++;

        winCountLabel.text = bossWinCount.ToString();

        PlayerData.instance.plCountItem["Level" + LevelDetailUI.currentLevel][3] = bossWinCount;

        CaculateBonus(bossWinCount);

        PlayerData.instance.SavePlayerData();

    }

    /// <summary>
    /// Pays gems only when winCount equals a milestone exactly. Levels 1–5, 6–12 and 13–15 use
    /// separate tables, and only 13–15 has a 300-win step. For example, level 7 with its 15th win
    /// adds 50 gems.
    /// </summary>
    void CaculateBonus(int winCount)
    {
        string bonusStr="";
        int bonusNum=0;

        switch(LevelDetailUI.currentLevel)
        {
            case 1:
            case 2:
            case 3:
            case 4:
            case 5:
                switch(winCount)
                {
                    case 1:
                        PlayerData.instance.gems+=5;
                        bonusStr="gem";
                        bonusNum=5;
                        break;
                    case 5:
                        PlayerData.instance.gems+=15;
                        bonusStr="gem";
                        bonusNum=15;
                        break;
                    case 15:
                        PlayerData.instance.gems+=45;
                        bonusStr="gem";
                        bonusNum=45;
                        break;
                    case 30:
                        PlayerData.instance.gems+=90;
                        bonusStr="gem";
                        bonusNum=90;
                        break;
                    case 45:
                        PlayerData.instance.gems+=150;
                        bonusStr="gem";
                        bonusNum=150;
                        break;
                    case 60:
                        PlayerData.instance.gems+=180;
                        bonusStr="gem";
                        bonusNum=180;
                        break;
                    case 75:
                        PlayerData.instance.gems+=220;
                        bonusStr="gem";
                        bonusNum=220;
                        break;
                    case 90:
                        PlayerData.instance.gems+=300;
                        bonusStr="gem";
                        bonusNum=300;
                        break;
                    case 200:
                        PlayerData.instance.gems+=900;
                        bonusStr="gem";
                        bonusNum=900;
                        break;
                    default:
                        break;

                }
            break;
            case 6:
            case 7:
            case 8:
            case 9:
            case 10:
            case 11:
            case 12:
                switch(winCount)
                {
                    case 1:
                        PlayerData.instance.gems+=5;
                        bonusStr="gem";
                        bonusNum=5;
                        break;
                    case 5:
                        PlayerData.instance.gems+=15;
                        bonusStr="gem";
                        bonusNum=15;
                        break;
                    case 15:
                        PlayerData.instance.gems+=50;
                        bonusStr="gem";
                        bonusNum=50;
                        break;
                    case 30:
                        PlayerData.instance.gems+=90;
                        bonusStr="gem";
                        bonusNum=90;
                        break;
                    case 45:
                        PlayerData.instance.gems+=160;
                        bonusStr="gem";
                        bonusNum=160;
                        break;
                    case 60:
                        PlayerData.instance.gems+=200;
                        bonusStr="gem";
                        bonusNum=200;
                        break;
                    case 75:
                        PlayerData.instance.gems+=300;
                        bonusStr="gem";
                        bonusNum=300;
                        break;
                    case 90:
                        PlayerData.instance.gems+=400;
                        bonusStr="gem";
                        bonusNum=400;
                        break;
                    case 200:
                        PlayerData.instance.gems+=1000;
                        bonusStr="gem";
                        bonusNum=1000;
                        break;
                    default:
                        break;
                }
            break;
            case 13:
            case 14:
            case 15:
                switch(winCount)
                {
                    case 1:
                        PlayerData.instance.gems+=5;
                        bonusStr="gem";
                        bonusNum=5;
                        break;
                    case 5:
                        PlayerData.instance.gems+=15;
                        bonusStr="gem";
                        bonusNum=15;
                        break;
                    case 15:
                        PlayerData.instance.gems+=50;
                        bonusStr="gem";
                        bonusNum=50;
                        break;
                    case 30:
                        PlayerData.instance.gems+=100;
                        bonusStr="gem";
                        bonusNum=100;
                        break;
                    case 45:
                        PlayerData.instance.gems+=180;
                        bonusStr="gem";
                        bonusNum=180;
                        break;
                    case 60:
                        PlayerData.instance.gems+=270;
                        bonusStr="gem";
                        bonusNum=270;
                        break;
                    case 75:
                        PlayerData.instance.gems+=350;
                        bonusStr="gem";
                        bonusNum=350;
                        break;
                    case 90:
                        PlayerData.instance.gems+=500;
                        bonusStr="gem";
                        bonusNum=500;
                        break;
                    case 200:
                        PlayerData.instance.gems+=1000;
                        bonusStr="gem";
                        bonusNum=1000;
                        break;
                    case 300:
                        PlayerData.instance.gems+=3000;
                        bonusStr="gem";
                        bonusNum=3000;
                        break;
                    default:
                        break;
                }
            break;
            default:
                break;
        }
        // DiaWinCount is paid on every boss win, milestone or not. With the level-7 example and
        // DiaWinCount 3, the panel shows "x 53".
        if((int)DiaWinCount>0)
        {
            bonusStr="gem";
            bonusNum+=(int)DiaWinCount;
            PlayerData.instance.gems += DiaWinCount;
        }

        // bonusStr also names the child object to reveal. It stays empty, and the panel stays
        // hidden, when no milestone is hit and DiaWinCount is 0, including on levels outside 1–15.
        if(bonusStr!=string.Empty)
        {
            winBossBonusPanel.SetActive(true);
            winBossBonusPanel.transform.Find(bonusStr).gameObject.SetActive(true);
            winBossBonusPanel.transform.Find("No").gameObject.SetActive(true);
            winBossBonusPanel.transform.Find("No").GetComponent<UILabel>().text="x "+bonusNum;
        }
    }

    /// <summary>
    /// Spendable stars are all stars earned minus one, minus the price of every bought tech step.
    /// For example, 40 stars and one tech at m_index 2 with prices 3 and 5 give 40 − 1 − 8 = 31,
    /// saved to remainStar.
    /// </summary>
    void CaculateRemainStars()
    {
        int countStar=0;
        // Reads Level1 to Level15, six entries each. Negative entries count as 0.
        for(int i=1;i<=15;i++)
        {
            for(int j=0;j<6;j++)
            {
                int count=(int)PlayerData.instance.plLevelItem["Level"+i][j];
                if(count<0)
                {
                    count=0;
                }
                countStar+=count;
            }
        }
        countStar--;

        int techCost=0;
        TechnicAttr t1=PlayerData.instance.plTechnic["jianta"];
        TechnicAttr t2=PlayerData.instance.plTechnic["pao"];
        TechnicAttr t3=PlayerData.instance.plTechnic["mofata"];
        TechnicAttr t4=PlayerData.instance.plTechnic["bingying"];
        // For each tech, prices at indexes below m_index are summed. A tech with m_index 0 adds
        // nothing.
        foreach(var kv in PlayerData.instance.plTechnic)
        {
            if((int)kv.Value.m_index>0)
            {
                for(int i=0;i<(int)kv.Value.m_index;i++)
                {
                    techCost+=(int)kv.Value.m_price[i];
                }
            }
        }


        // The difference is stored as is, so it can be negative.
        PlayerData.instance.remainStar=countStar-techCost;
        PlayerData.instance.SavePlayerData();
    }

    /// <summary>
    /// Handlers on static events hold a reference to this object, so they are removed here before
    /// the object goes away.
    /// </summary>
    void OnDisable()
    {
        GameControl.onGameOverE -= GameOverUI;
        Unit.onDeadE -= OnCreepKilled;
    }

    // The win panel's kill count.
    void OnCreepKilled(int unitID)
    {
        EnterCount++;
    }

    /// <summary>
    /// In Boss mode the speed button is hidden, and one bonus preview is shown for level ranges
    /// 1–5, 6–12 and 13–15. These match the CaculateBonus tables. A level outside them shows none.
    /// </summary>
    void ShowBossBonus()
    {
        if(GameControl.ࡡ==_GameMode.Boss)
        {
            speedBt.SetActive(false);
            if(LevelDetailUI.currentLevel>=1 && LevelDetailUI.currentLevel<6)
            {
                showBonus[0].SetActive(true);
            }
            if(LevelDetailUI.currentLevel>=6 && LevelDetailUI.currentLevel<=12)
            {
                showBonus[1].SetActive(true);
            }
            if(LevelDetailUI.currentLevel>=13 && LevelDetailUI.currentLevel<=15)
            {
                showBonus[2].SetActive(true);
            }
        }
    }

    /// <summary>
    /// Plays the "move" and "moveout" iTween events on the Kill child, then shows showNum on
    /// Kill/No.
    /// </summary>
    public void ShowBossKill(int showNum)
    {
        bossKill.SetActive(true);
        iTweenEvent.GetEvent(bossKill.transform.Find("Kill").gameObject, "move").Play();
        iTweenEvent.GetEvent(bossKill.transform.Find("Kill").gameObject, "moveout").Play();


        bossKill.transform.Find("Kill/No").gameObject.SetActive(true);
        bossKill.transform.Find("Kill/No").GetComponent<UILabel>().text = showNum.ToString();
    }

    public void ShowBoss()
    {
        bossShow.SetActive(true);
        iTweenEvent.GetEvent(bossShow.transform.Find("Show").gameObject, "move").Play();
        iTweenEvent.GetEvent(bossShow.transform.Find("Show").gameObject, "moveout").Play();
    }

    /// <summary>
    /// Every spawn button needs a SpawnButton component and "bg" and "Label" children. Each is
    /// deactivated when the pause menu opens.
    /// </summary>
    void HideAllSpawnBtLabel()
    {
        foreach (GameObject go in SpawnManager.instance.AllSpawnButton)
        {
            go.GetComponent<SpawnButton>().isActive = false;

            go.transform.Find("bg").gameObject.SetActive(false);
            go.transform.Find("Label").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Visible exactly when PlayerData.m_cheat is true.
    /// </summary>
    public void ShowLegalSave()
    {
        legalSave.SetActive(PlayerData.m_cheat);
    }

    public void ShowCross(Vector3 worldPos)
    {
        globalCross.gameObject.SetActive(true);
        globalCross.ResetTarget(worldPos);
    }


    public void ShowArrow(Vector3 pos)
    {
        globalArrow.gameObject.SetActive(true);
        globalArrow.ResetTarget(pos);
    }

    /// <summary>
    /// Disables touch control, moves the CamCenter-tagged object to (0,0,10), sets the orbit
    /// distance to 50 and clamps the orbit pitch to 25. Both win and loss use it.
    /// </summary>
    private void WinCamera(bool All = true)
    {
        Camera.main.GetComponent<TouchCamera>().enabled = false;
        GameObject.FindGameObjectWithTag("CamCenter").transform.position = new Vector3(0, 0, 10);
        Camera.main.GetComponent<MouseOrbit>().SetCameraDis(50);
        Camera.main.GetComponent<MouseOrbit>().ClampCamera();
        Camera.main.GetComponent<MouseOrbit>().yMinLimit = 25f;
        Camera.main.GetComponent<MouseOrbit>().y = 25f;
        // Only a win passes true, making each Ally-tagged object that has a UnitHero play its
        // score animation.
        if (All)
        {
            int j = 0;
            foreach (GameObject o in GameObject.FindGameObjectsWithTag("Ally"))
            {
                UnitHero h = o.GetComponent<UnitHero>();
                if (h != null)
                {
                    h.PlayScore();
                }
                j++;
            }


        }
    }
    /// <summary>
    /// state true unmutes. PlayerPrefs "_DA_SFX_" stores 0 for on and 1 for muted, and SFX volume
    /// is set to 0 or 1 to match.
    /// </summary>
    private void OnActivateSFX(bool state)
    {
        SFX_LOCK = !state;

        if (state)
        {
            PlayerPrefs.SetInt("_DA_SFX_", 0);
        }
        else
        {
            PlayerPrefs.SetInt("_DA_SFX_", 1);
        }


        SoundManager.MuteSFX(SFX_LOCK);
        if (SFX_LOCK)
        {
            AudioManager.SetSFXVolume(0);
        }
        else
        {
            AudioManager.SetSFXVolume(1);
        }
    }

    /// <summary>
    /// Same scheme as OnActivateSFX for music, stored under "_DA_BGM_", but with no volume call.
    /// </summary>
    private void OnActivateBGM(bool state)
    {
        BGM_LOCK = !state;
        if (state)
        {
            PlayerPrefs.SetInt("_DA_BGM_", 0);
        }
        else
        {
            PlayerPrefs.SetInt("_DA_BGM_", 1);
        }


        SoundManager.MuteMusic(BGM_LOCK);
    }

    void OnApplicationFocus(bool hasFocus)
    {
        // On Android and iPhone focus changes are ignored. Elsewhere, regaining focus calls
        // HideAd.
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            return;
        }

        if (!hasFocus)
        {
        }
        else
        {
            HideAd();
        }
    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            return;
        }
    }

    /// <summary>
    /// True while either the small shop or the hero selector is open.
    /// </summary>
    public bool ShowingShop()
    {
        return smallShop.activeInHierarchy||heroSelector.activeInHierarchy;
    }

    /// <summary>
    /// Blocked while a dialog shows. Levels 2 and below get notice messageItems[39] instead.
    /// Opening freezes time, and closing restores 1x unless the hero selector is still open.
    /// </summary>
    public void ShowSmallShop(bool isOpen)
    {
        if (DialogUniversal.Instance != null && DialogUniversal.Instance.IsShowing)
        {
            return;
        }
        int checkNum = (int)PlayerData.instance.currentLevel;
        if (checkNum <= 2)
        {
			NGUINotify.instance.AddNotify(ScreenSkillManager.instance.messageItems[39]);
            return;
        }

        // The panel index is set and the circle menu is cleared even when the call then returns
        // without opening anything.
        ShopUI.defaultPanelIndex = 1;
        GameCircleMenu.instance.ClearAllButtons();
        GameCircleMenu.instance.menu.enabled = false;
        if (isOpen)
        {
            if (smallShop.activeInHierarchy)//避免重复打开
                return;
            // Opening is allowed at 1x or 2x, and allowed over the hero selector, but refused
            // while paused or while another window has time frozen.
            if (Time.timeScale < 1f && !heroSelector.activeInHierarchy)
                return;
            smallShop.SetActive(true);
            Time.timeScale = 0f;
        }
        else
        {
            smallShop.SetActive(false);
            // While the hero selector stays open, time stays frozen.
            if (!heroSelector.activeInHierarchy)
            {
                ForceSpeedToNormal();	//避免与其它菜单的冲突
            }
        }
    }

    /// <summary>
    /// Same flow as ShowSmallShop, opening shop panel 3.
    /// </summary>
    public void ShowUnlockShop(bool isOpen)
    {
        if (DialogUniversal.Instance != null && DialogUniversal.Instance.IsShowing)
        {
            return;
        }

        int checkNum = (int)PlayerData.instance.currentLevel;
        if (checkNum <= 2)
        {
			NGUINotify.instance.AddNotify(ScreenSkillManager.instance.messageItems[39]);
            return;
        }

        ShopUI.defaultPanelIndex = 3;
        GameCircleMenu.instance.ClearAllButtons();
        GameCircleMenu.instance.menu.enabled = false;
        if (isOpen)
        {
            if (smallShop.activeInHierarchy)//避免重复打开
                return;
            if (Time.timeScale < 1f && !heroSelector.activeInHierarchy)
                return;
            smallShop.SetActive(true);
            Time.timeScale = 0f;
        }
        else
        {
            smallShop.SetActive(false);
            if (!heroSelector.activeInHierarchy)
            {
                ForceSpeedToNormal();	//避免与其它菜单的冲突
            }
        }
    }

    /// <summary>
    /// Same flow as ShowSmallShop, opening shop panel 2.
    /// </summary>
    public void ShowToolShop(bool isOpen)
    {
        if (DialogUniversal.Instance != null && DialogUniversal.Instance.IsShowing)
        {
            return;
        }

        int checkNum = (int)PlayerData.instance.currentLevel;
        if (checkNum <= 2)
        {
			NGUINotify.instance.AddNotify(ScreenSkillManager.instance.messageItems[39]);
            return;
        }

        ShopUI.defaultPanelIndex = 2;
        GameCircleMenu.instance.ClearAllButtons();
        GameCircleMenu.instance.menu.enabled = false;
        if (isOpen)
        {
            if (smallShop.activeInHierarchy)//避免重复打开
                return;
            if (Time.timeScale < 1f && !heroSelector.activeInHierarchy)
                return;
            smallShop.SetActive(true);
            Time.timeScale = 0f;
        }
        else
        {
            smallShop.SetActive(false);
            if (!heroSelector.activeInHierarchy)
            {
                ForceSpeedToNormal();	//避免与其它菜单的冲突
            }
        }
    }

    /// <summary>
    /// Has no level gate. Opening is refused whenever timeScale is below 1, including while a shop
    /// is open. Closing always restores 1x.
    /// </summary>
    public void ShowHeroSelector(bool isOpen)
    {
        if (DialogUniversal.Instance != null && DialogUniversal.Instance.IsShowing)
        {
            return;
        }
        GameCircleMenu.instance.ClearAllButtons();
        GameCircleMenu.instance.menu.enabled = false;
        if (isOpen)
        {
            if (heroSelector.activeInHierarchy)//避免重复打开
                return;
            if (Time.timeScale < 1f)
                return;
            heroSelector.SetActive(true);
            Time.timeScale = 0f;
        }
        else
        {
            heroSelector.SetActive(false);
            ForceSpeedToNormal();
        }
    }


    private void HideAd()
    {
    }

    /// <summary>
    /// Also run at the end of ReadSkillCount, so a purchase refresh updates the gem count too.
    /// </summary>
    public void UpdateGemsText()
    {
        gemText.text = PlayerData.instance.gems.ToString();
    }

    /// <summary>
    /// The parameter hides the cycleID field, which is left unchanged. Nothing opens when the
    /// loaded scene index is below 8. Values 0, 1 and 2 freeze time and open the gift, no-CD or
    /// recover window. Any other value only clears the circle menu.
    /// </summary>
    public void ShowExtraWin(int cycleID)
    {
        if(Application.loadedLevel<8)
            return;
        GameCircleMenu.instance.ClearAllButtons();
        GameCircleMenu.instance.menu.enabled=false;

        if(cycleID==0)
        {
            Time.timeScale=0f;
            startGiftWin.SetActive(true);
        }
        if(cycleID==1)
        {
            Time.timeScale=0f;
            noCDWin.SetActive(true);
        }
        if(cycleID==2)
        {
            Time.timeScale=0f;
            recoverWin.SetActive(true);
        }
    }

    /// <summary>
    /// OnPBack later reads the cycleID set here to decide what to grant.
    /// </summary>
    void BuyNoCD()
    {
        cycleID = 1;
        buyingPay = true;
        PayManager.instance.Pay(2f);
    }

    void CloseNoCDWin()
    {
        ForceSpeedToNormal();
        noCDWin.SetActive(false);
    }

    void BuyRecover()
    {
        cycleID = 2;
        buyingPay = true;
        PayManager.instance.Pay(3f);
    }

    /// <summary>
    /// Declining revival resumes 1x speed and calls GameControl.instance.ContinueToDie.
    /// </summary>
    void CloseRecoverWin()
    {
        ForceSpeedToNormal();
        recoverWin.SetActive(false);
        GameControl.instance.ContinueToDie();
    }

    void BuyStartGift()
    {
        cycleID = 0;
        buyingPay = true;
        PayManager.instance.Pay(19f);
    }
    void CloseGiftWin()
    {
        ForceSpeedToNormal();
        startGiftWin.SetActive(false);
    }

    /// <summary>
    /// Set by the Buy methods and consumed by OnPBack, so a callback counts only after one of them.
    /// </summary>
    private bool buyingPay = false;
    public void OnPBack()
    {
        // With no purchase pending, the callback only clears cycleID.
        if (!buyingPay)
        {
            cycleID = -1;
            return;
        }
        // Cleared before granting, so a repeated callback grants nothing more.
        buyingPay = false;

        if (cycleID == 0)
        {
            // Adds 1800 gems and 10 of each skill item, refreshes the skill and gem labels, then
            // saves.
            PlayerData.instance.gems += 1800;
            PlayerData.instance.plSkillItem["trap"] += 10;
            PlayerData.instance.plSkillItem["eleck"] += 10;
            PlayerData.instance.plSkillItem["storm"] += 10;
            ReadSkillCount();
            PlayerData.instance.SavePlayerData();
            if (CBManager.instance.LogEnable == true)
            {
                // The log key is the current time to the second, and the value matches the amount
                // passed to Pay for this window.
                CBManager.instance.RCBLogger.CustomData[DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")] = "19";
                CBManager.instance.RCBLogger.Update();
            }
            ForceSpeedToNormal();
            startGiftWin.SetActive(false);
        }
        if (cycleID == 1)
        {
            // The no-CD and recover branches apply their effect and close their window without
            // calling SavePlayerData here.
            ScreenSkillManager.instance.NoCDItem(0);
            if (CBManager.instance.LogEnable == true)
            {
                CBManager.instance.RCBLogger.CustomData[DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")] = "2";
                CBManager.instance.RCBLogger.Update();
            }
            ForceSpeedToNormal();
            noCDWin.SetActive(false);
        }
        if (cycleID == 2)
        {
            GameControl.OnGainLife(6);
            if (CBManager.instance.LogEnable == true)
            {
                CBManager.instance.RCBLogger.CustomData[DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")] = "3";
                CBManager.instance.RCBLogger.Update();
            }
            ForceSpeedToNormal();
            recoverWin.SetActive(false);
        }

        // Reset after any branch so a later callback with no purchase pending grants nothing.
        cycleID = -1;
    }
}
