/*
 * Flies the main camera along navigation paths around a unit. Awake records the main camera's pose
 * and culling mask, and OnEnable gives its transform to naviRoot. When navigation starts, it plays
 * a sound, records the pose again, narrows the culling mask, hides four boss UI objects and turns
 * off the child overlay camera. Cue points switch between slow motion and normal speed. When
 * navigation ends, it asks DynamicMovieCameraManager to close. OnDisable puts back the pose and
 * mask and turns the overlay camera on again. While enabled, OnGUI draws letterbox bars.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class DynamicMovieCamera : MonoBehaviour {
    public ORNavigation naviRoot;
    public ORPath[] pathGroup;
    
    private List<int> actionIndexGroup = new List<int>();
    private int random = -1;
    
    Camera camera;

    public Texture blank;
    
    public AudioClip windA;
    
    Camera overlayCamera;

	Vector3 oldPosition;
	Quaternion oldRotation;
	
	// Use this for initialization
    void Awake()
    {
		this.oldPosition = Camera.main.transform.position;
		this.oldRotation = Camera.main.transform.rotation; 
        camera = Camera.main;
        cullingMask = Camera.main.cullingMask;
    }
    void OnEnable() {
        naviRoot.cameraTransform = camera.transform;
    }
    void OnDisable() {
        naviRoot.cameraTransform = null;
        if (camera)
        {
            camera.transform.position = this.oldPosition;
            camera.transform.rotation = this.oldRotation;
            camera.cullingMask = cullingMask;
        }
        if (overlayCamera)
        {
            overlayCamera.enabled = true;
        }
    }

    /// <summary>
    /// Returns every index of pathGroup once, in random order. For example, three paths might give
    /// [2, 0, 1]. Each pick removes one index from the remaining pool, so none repeats. The loops
    /// use Capacity, which equals pathGroup.Length because both lists are built with that size.
    /// </summary>
    public List<int> GetRandomNumber()
    {
        List<int> allValus = new List<int>(pathGroup.Length);   
        List<int> shuffled = new List<int>(pathGroup.Length);   
        System.Random r = new System.Random();
        for (int i = 0; i < allValus.Capacity; i++)
        {
            allValus.Add(i);   
        }
        int index = 0;
        int now = 0;
        for (int i = 0; i < shuffled.Capacity; i++)
        {
            index = r.Next(0, allValus.Count);
            now = allValus[index];
            shuffled.Add(now);
            allValus.RemoveAt(index);
        }
        return shuffled;
    }
    public void OnNavigationStart(ORNavigation navi)
    {
        SoundManager.PlaySFX(windA);
        this.oldPosition = Camera.main.transform.position;
        this.oldRotation = Camera.main.transform.rotation;
        cullingMask = camera.cullingMask;
        camera.cullingMask = ~(1 << LayerManager.LayerMisc() | 1 << LayerManager.LayerOverlay() | 1 << LayerManager.LayerMiscUIOverlay() | 1 << LayerManager.LayerNGUI());
        // Adds layer 0 back to the mask after the exclusions above.
        camera.cullingMask = camera.cullingMask | 1 << 0;
        GameMainUI2.Instance.bossShowHideObjs[0].SetActive(false);
        GameMainUI2.Instance.bossShowHideObjs[1].SetActive(false);
        GameMainUI2.Instance.bossShowHideObjs[2].SetActive(false);
        GameMainUI2.Instance.bossShowHideObjs[3].SetActive(false);
        if (!overlayCamera)
        {
            // Looks up the overlay camera on the first navigation only and keeps it for OnDisable.
            overlayCamera = camera.transform.Find("OverlayCamera").camera;
        }
        overlayCamera.enabled = false;
    }
    public void OnNavigationEnd(ORNavigation navi)
    {
        DynamicMovieCameraManager.instance.ClosePlayerMovieCamera();   
    }
    public void OnCuePoint(ORCuePointParams p)
    {
        if (p.cuepointIdx == 0)
        {
            // Cue 0 starts slow motion at 15% speed, and cue 1 returns to normal. Other IDs are
            // ignored.
            Time.timeScale = 0.15f;
        }
        if (p.cuepointIdx == 1)
        {
            Time.timeScale = 1;
        }
    }
    /// <summary>
    /// Holds the mask saved in Awake and OnNavigationStart, which OnDisable restores.
    /// </summary>
    private int cullingMask;

    void OnGUI()
    {
        // A lower depth draws over other OnGUI content. The bars are 60 pixels at the top and 80
        // at the bottom.
        GUI.depth = -100;
        GUI.DrawTexture(new Rect(0, 0, Screen.width, 60),blank);
        GUI.DrawTexture(new Rect(0, Screen.height - 80, Screen.width, 80),blank);   
    }
	
	
}
