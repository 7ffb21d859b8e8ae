/*
 * Acts as the single entry point for cinematic cameras, reached through a static instance set in
 * Awake. A start call refuses when a movie is already playing or a random roll fails. Otherwise it
 * sets PlayingMovie, clears and disables the circle menu, and records the unit. It then takes a
 * camera prefab from the object pool, places it on the unit and starts its navigation. While a
 * movie plays, Update watches the unit. ClosePlayerMovieCamera ends the movie, shows the boss UI
 * objects again, resets the game speed and returns the spawned objects to the pool.
 */
using UnityEngine;
using System;

public class DynamicMovieCameraManager : MonoBehaviour {
    
    public static DynamicMovieCameraManager instance;    
    /// <summary>
    /// Guards the starts, so that only one movie runs at a time.
    /// </summary>
    public bool PlayingMovie;
    
    public GameObject DynamicPlayerCameraPrefab;
    public GameObject DynamicBossCameraPrefab;
    
    private float oldTimeScale = 1;
    
    private GameObject dynamicCamera;
    
    private DynamicMovieCamera dynamicMovieCamera;
    
    public GameObject overlayClone;
    
    private Unit unit;
    
    
    
    // Use this for initialization
    void Awake () {
        instance = this;
	}
    
    void OnDestroy()
    {
        instance = null;
    }
	
	void Start () {
        // Creates one pooled player camera in advance. The boss prefab is not made ahead of time.
        ObjectPoolManager.New(DynamicPlayerCameraPrefab, 1);
	}
    
    void Update()
    {
        if (this.PlayingMovie && this.unit)
        {
            // Ends the movie early if the unit is deactivated or reports an abnormal state.
            if (!this.unit.gameObject.activeInHierarchy || this.unit.InUnNormalState())
            {
                this.ClosePlayerMovieCamera();
            }
        }
    }
    
    public bool StartPlayerMovieCamera(Unit unit, bool isAttachToOriginTransform = false, float p_percent = 1, GameObject bgContainerPrefab = null)
    {
        if (this.PlayingMovie)
        {
            return false;
        }
        // Plays with probability p_percent. The float roll is at most 1.0, so the default of 1
        // always plays, while 0.3 plays about 30% of the time.
        if (UnityEngine.Random.Range(0.0f, 1.0f) > p_percent)
        {
            return false;
        }
        this.PlayingMovie = true;
        GameCircleMenu.instance.ClearAllButtons();
        GameCircleMenu.instance.menu.enabled = false;
        this.unit = unit;
        this.oldTimeScale = Time.timeScale;
        dynamicCamera = ObjectPoolManager.Spawn(DynamicPlayerCameraPrefab, Vector3.zero, Quaternion.identity);
        
        
        if (bgContainerPrefab != null)
        {
            this.overlayClone = ObjectPoolManager.Spawn(bgContainerPrefab, Vector3.zero, Quaternion.identity);
        }
        
        if (isAttachToOriginTransform)
        {
            // When attached, the camera follows the unit. Otherwise it stays where the unit was
            // when the movie started.
            dynamicCamera.transform.parent = unit.transform;
            dynamicCamera.transform.localPosition = Vector3.zero;
        }
        else
        {
            // This sets localPosition to the unit's world position. It matches the world position
            // only while the camera has no parent.
            dynamicCamera.transform.localPosition = unit.transform.position;
        }
        
  
        dynamicCamera.transform.localEulerAngles = Vector3.zero;
        dynamicMovieCamera = dynamicCamera.GetComponent<DynamicMovieCamera>();
        
        dynamicMovieCamera.naviRoot.transformTarget = unit.transform;
        dynamicMovieCamera.naviRoot.Play();
        return true;
    }
    
    public bool StartBossMovieCamera(Unit unit, bool isAttachToOriginTransform = false, float p_percent = 1, GameObject bgContainerPrefab = null)
    {
        if (this.PlayingMovie)
        {
            return false;
        }
        // Refuses while time runs slower than normal, such as during another cue's slow motion,
        // then forces normal speed.
        if (Time.timeScale < 1)
        {
            return false;
        }
        if (UnityEngine.Random.Range(0.0f, 1.0f) > p_percent)
        {
            return false;
        }
        this.PlayingMovie = true;
        Time.timeScale = 1;
        GameCircleMenu.instance.ClearAllButtons();
        GameCircleMenu.instance.menu.enabled = false;
        this.unit = unit;
        
        // Time.timeScale was just set to 1, so 1 is what gets saved here.
        this.oldTimeScale = Time.timeScale;
        dynamicCamera = ObjectPoolManager.Spawn(DynamicBossCameraPrefab, Vector3.zero, Quaternion.identity);
        
        
        if (bgContainerPrefab != null)
        {
            this.overlayClone = ObjectPoolManager.Spawn(bgContainerPrefab, Vector3.zero, Quaternion.identity);
        }
        
        if (isAttachToOriginTransform)
        {
            dynamicCamera.transform.parent = unit.transform;
            dynamicCamera.transform.localPosition = Vector3.zero;
        }
        else
        {
            dynamicCamera.transform.localPosition = unit.transform.position;
        }
        
  
        dynamicCamera.transform.localEulerAngles = Vector3.zero;
        dynamicMovieCamera = dynamicCamera.GetComponent<DynamicMovieCamera>();
        
        dynamicMovieCamera.naviRoot.transformTarget = unit.transform;
        dynamicMovieCamera.naviRoot.Play();
        return true;
    }
    
    /// <summary>
    /// Has no chance roll and does not check the time scale. It copies the timing values into the
    /// ORPathConfig found in the camera's children, if there is one.
    /// </summary>
    public bool StartBossMovieCamera(Unit unit, bool isAttachToOriginTransform = false, GameObject bgContainerPrefab = null, float duration = 2.5f, float effectDelay = 0.3f,float effectLength = 0.1f, float effectPeek = 5)
    {
        if (this.PlayingMovie)
        {
            return false;
        }
        this.PlayingMovie = true;
        Time.timeScale = 1;
        GameCircleMenu.instance.ClearAllButtons();
        GameCircleMenu.instance.menu.enabled = false;
        this.unit = unit;
        
        this.oldTimeScale = Time.timeScale;
        dynamicCamera = ObjectPoolManager.Spawn(DynamicBossCameraPrefab, Vector3.zero, Quaternion.identity);
        if (bgContainerPrefab != null)
        {
            this.overlayClone = ObjectPoolManager.Spawn(bgContainerPrefab, Vector3.zero, Quaternion.identity);
        }
        
        if (isAttachToOriginTransform)
        {
            dynamicCamera.transform.parent = unit.transform;
            dynamicCamera.transform.localPosition = Vector3.zero;
        }
        else
        {
            dynamicCamera.transform.localPosition = unit.transform.position;
        }
        
  
        dynamicCamera.transform.localEulerAngles = Vector3.zero;
        dynamicMovieCamera = dynamicCamera.GetComponent<DynamicMovieCamera>();
        
        dynamicMovieCamera.naviRoot.transformTarget = unit.transform;
        ORPathConfig pathConfig = dynamicCamera.GetComponentInChildren<ORPathConfig>();
        if (pathConfig)
        {
            pathConfig.duration = duration;
            pathConfig.effectDelay = effectDelay;
            pathConfig.effectLength = effectLength;
            pathConfig.effectPeek = effectPeek;
            int index = UnityEngine.Random.Range(0,dynamicMovieCamera.pathGroup.Length);
            dynamicMovieCamera.naviRoot.SetConfigedPath(dynamicMovieCamera.pathGroup[index].gameObject.GetComponent<ORPathConfig>());
        }
        
        dynamicMovieCamera.naviRoot.Play();
        return true;
    }
    
    /// <summary>
    /// Called by Update and by DynamicMovieCamera.OnNavigationEnd. It is safe to call more than
    /// once, because the pooled objects are unspawned only if they still exist.
    /// </summary>
    public void ClosePlayerMovieCamera()
    {
        this.PlayingMovie = false;
        
        GameMainUI2.Instance.bossShowHideObjs[0].SetActive(true);
        GameMainUI2.Instance.bossShowHideObjs[1].SetActive(true);
        GameMainUI2.Instance.bossShowHideObjs[2].SetActive(true);
        GameMainUI2.Instance.bossShowHideObjs[3].SetActive(true);
        GameMainUI2.Instance.ForceSpeedToNormal();
        

        if (this.dynamicCamera)
        {
            ObjectPoolManager.Unspawn(this.dynamicCamera);
        }
        
        if (this.overlayClone)
        {
            ObjectPoolManager.Unspawn(this.overlayClone);
            this.overlayClone = null;
        }
    }
    
}
