/*
 * Draws a full-screen fade overlay, with an optional animated loading picture and random hint,
 * while the FadeAnim clip plays. Public fade methods set the clip's speed and start time and store
 * a static middleAction. AnimationMiddle then runs that action to load or reload a scene, and
 * AnimationEnd stops the clip. The object persists across loads so it can finish the fade in the
 * new scene.
 */
using UnityEngine;
using System.Collections;

public class FadeAnim : MonoBehaviour {
	public static FadeAnim Instance;
	
	/// <summary>
	/// Copied from isPlaying at the end of every OnGUI pass; each fade method returns early while
	/// it is true.
	/// </summary>
	public static bool isFading = false;
	public bool needDrawLoading = false;
	public float frameTime = 0.33f;
	
	public Texture loadingT = null;
	public Texture black;

	//Anim Color
	public Color color;
	
	private Rect screenRect;
	private Rect loadingRect;
	private Rect hintRect;

	public Texture[] frame;
	bool isPlaying = false;
	
	public string[] hints;
	private string currentHint = string.Empty;
	public GUIStyle style;//样式
	
	////for String scene
	public static AnimationMiddleAction middleAction;//处理加载场景
	public static AnimationMiddleAction endAction;//处理结束动作
	
	////for loading Scene
	public static string sceneToLoad = string.Empty;
	
	// Use this for initialization
	void Awake ()
	{
		Instance = this;
		// Without this, the load started mid-fade would destroy the overlay and AnimationEnd would
		// never run.
		DontDestroyOnLoad(gameObject);
		Application.backgroundLoadingPriority = ThreadPriority.Low;
	}
	
	// Use this for initialization
	void Start () 
	{
		screenRect = new Rect(0, 0, Screen.width, Screen.height);
		loadingRect = new Rect((Screen.width-256)/2, (Screen.height-256)/2, 256, 256);
		// Rects are fixed at Start from the screen size; on 1280x720 the hint box sits at x 440, y
		// 576.
		hintRect = new Rect((Screen.width-400)/2, Screen.height*0.8f, 400, 50);
		
		FadeOutEffect();
	}

	void OnGUI()
	{
		if(isPlaying)
		{
			GUI.color = color;
			GUI.DrawTexture(screenRect, black);
			if(needDrawLoading)
			{
				if(frame.Length > 0)
				{
					// Frame index cycles with time: at Time.time 2.0 and frameTime 0.33 this is 6,
					// which is 2 with four frames.
					int index = (int)(Time.time / frameTime);
					index %= frame.Length;
					loadingT = frame[index];
					// The loading rect is recentred on each frame's own size, so frames of
					// different sizes stay centred.
					loadingRect = new Rect((Screen.width-frame[index].width)/2, (Screen.height-frame[index].height)/2, frame[index].width, frame[index].height);
				}
				GUI.color = Color.white;
				GUI.DrawTexture(loadingRect, loadingT);
				GUI.Label(hintRect, currentHint, style);
			}
			GUI.color = Color.white;
		}
		
		isFading = isPlaying;
	}
	
	//播放动画到中间的时候调用
	public void AnimationMiddle()
	{
		if(middleAction != null)
		{
			middleAction();
		}
	}
	
	//动画结束时调用
	public void AnimationEnd()
	{
		if(endAction != null)
		{
			endAction();
		}
		
		// Clearing isPlaying stops drawing, and the next OnGUI pass drops isFading so a new fade
		// can start.
		animation.Stop();
		isPlaying = false;
	}
	
	#region 淡出淡入场景对外接口
	//在启动场景中调用
	public void FadeOutEffect()
	{
		if(isFading)
		{
			return;
		}
		
		Time.timeScale = 1.0f;
		animation["FadeAnim"].speed = 1.0f;
		// Starts at 0.51, past the first half of the clip.
		animation["FadeAnim"].normalizedTime = 0.51f;
		animation.Play("FadeAnim");
		isPlaying = true;
		// Level index 0 gets a plain fade with no loading picture or hint.
		if(Application.loadedLevel == 0)
		{
			needDrawLoading = false;//开始场景不需要绘制背景
		}
		else
		{
			needDrawLoading = true;
		}
	}
	
	//场景淡入淡出效果
	public void FadeOutInEffect()
	{
		if(isFading)
		{
			return;
		}
		
		Time.timeScale = 1.0f;
		animation["FadeAnim"].normalizedTime = 0.0f;
		animation.Play("FadeAnim");
		isPlaying = true;
	}
	
	//淡出淡入加载一个新场景
	public void FadeAnimToScene(string sceneName)
	{
		if(isFading)
		{
			return;
		}
		
		// Random.Range with ints excludes the upper bound, so any hint index from 0 to Length-1
		// can come up.
		currentHint = hints[Random.Range(0, hints.Length)];
		Time.timeScale = 1.0f;
		
		////处理加载场景
		sceneToLoad = sceneName;
		// middleAction is static, so the last fade started decides what the middle of the clip
		// does; LoadScene reads sceneToLoad.
		middleAction = new AnimationMiddleAction(LoadScene);
		
		// Speed 2 plays the clip twice as fast as the slow and reload variants.
		animation["FadeAnim"].speed = 2.0f;
		animation["FadeAnim"].normalizedTime = 0;
		animation.Play("FadeAnim");
		isPlaying = true;
		// These three scenes fade without the loading picture or hint.
		if(sceneName != "MainTitle" && sceneName != "Story" && sceneName != "Intro")
		{
			needDrawLoading = true;
		}
		else
		{
			needDrawLoading = false;
		}
		
		DA_AdMob.HideAd();
	}
	
	//淡出淡入加载一个新场景, 速度较慢
	public void FadeAnimSlowToScene(string sceneName)
	{
		if(isFading)
		{
			return;
		}
		
		currentHint = hints[Random.Range(0, hints.Length)];
		Time.timeScale = 1.0f;
		
		////处理加载场景
		sceneToLoad = sceneName;
		middleAction = new AnimationMiddleAction(LoadScene);
		
		// needDrawLoading is left as the previous fade set it.
		animation["FadeAnim"].speed = 1.0f;
		animation["FadeAnim"].normalizedTime = 0;
		animation.Play("FadeAnim");
		isPlaying = true;
	}
	
	//淡出淡入重新加载场景
	public void FadeReloadScene()
	{
		if(isFading)
		{
			return;
		}
		
		Time.timeScale = 1.0f;
		
		//处理加载场景
		middleAction = new AnimationMiddleAction(RestartScene);
		
		animation["FadeAnim"].speed = 1.0f;
		animation["FadeAnim"].normalizedTime = 0.0f;
		animation.Play("FadeAnim");
		isPlaying = true;
	}
	#endregion
	
	//////////////////场景实现
	private void LoadScene()
	{
		Time.timeScale = 1.0f;
		Application.LoadLevel(sceneToLoad);
	}
	
	IEnumerator Load(string levelName)
	{
	    AsyncOperation operation = Application.LoadLevelAsync(levelName);
	    yield return operation;
	}
	
	IEnumerator Load(int levelIndex)
	{
	    AsyncOperation operation = Application.LoadLevelAsync(levelIndex);
	    yield return operation;
	}
	
	private void RestartScene()
	{
		Time.timeScale = 1.0f;
		Application.LoadLevel(Application.loadedLevel);
	}
}
