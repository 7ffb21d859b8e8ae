// The start: plays the engine's part for the game's first screen. It builds the scenes' objects
// with the game's own classes (as the engine would load them, inspector fields set), runs frames,
// clicks, and prints the scene that was loaded and the hint shown on the way.
using System;
using UnityEngine;

public static class Example
{
	public static readonly string[] Hints = { "Upgrade towers between battles.", "Heroes can be moved by tapping them." };

	public static void Main()
	{
		AddScenes();
		Application.LoadLevel("MainTitle");
		Host.Run(1f);
		Console.WriteLine("Scene: " + Application.loadedLevelName + ", gems: " + PlayerData.instance.gems + ", level: " + PlayerData.instance.currentLevel);
		Host.Click(new Vector2(Screen.width / 2, Screen.height / 2));
		Host.Run(1f);
		Console.WriteLine("Scene: " + Application.loadedLevelName);
		GameObject.Find("SkipButton").SendMessage("OnClick");
		Host.Frame();
		Console.WriteLine("Hint: " + string.Join(" | ", GUI.shown.FindAll(s => Array.IndexOf(Hints, s) >= 0)));
		Host.Run(1f);
		Console.WriteLine("Scene: " + Application.loadedLevelName + ", fading: " + FadeAnim.isFading);
	}

	/// <summary>The scenes in build order; the title is index 0.</summary>
	public static void AddScenes()
	{
		Host.AddScene("MainTitle", BuildTitle);
		Host.AddScene("Story", BuildStory);
		Host.AddScene("WorldMap", () => new GameObject("WorldMapRoot"));
	}

	static void BuildTitle()
	{
		if(FadeAnim.Instance == null)
			BuildFade();
		BuildPlayerData();
		new GameObject("ClickToStart").AddComponent<ClickToScene>();
	}

	/// <summary>The save: the default in the "PlayerData" data file, under the key "game-common-data",
	/// kept in PlayerPrefs as "DTP".</summary>
	public static PlayerData BuildPlayerData()
	{
		GameObject go = new GameObject("PlayerData");
		go.SetActive(false);
		PlayerData data = go.AddComponent<PlayerData>();
		data.tasset = Resources.Load<TextAsset>("PlayerData");
		data.commondata = "game-common-data";
		data.DTP = "DTP";
		go.SetActive(true);
		return data;
	}

	static void BuildStory()
	{
		GameObject skip = new GameObject("SkipButton");
		skip.SetActive(false);
		skip.AddComponent<GoToScene>().ToScene = "WorldMap";
		skip.SetActive(true);
	}

	/// <summary>The fade object "SwitchControl": FadeAnim and its one-second "FadeAnim" clip, whose
	/// events call AnimationMiddle half-way and AnimationEnd at the end.</summary>
	public static FadeAnim BuildFade()
	{
		GameObject go = new GameObject("SwitchControl");
		go.SetActive(false);
		AnimationClip clip = new AnimationClip { name = "FadeAnim", length = 1f };
		clip.AddEvent(new AnimationEvent { time = 0.5f, functionName = "AnimationMiddle" });
		clip.AddEvent(new AnimationEvent { time = 1f, functionName = "AnimationEnd" });
		Animation animation = go.AddComponent<Animation>();
		animation.playAutomatically = false;
		animation.AddClip(clip, "FadeAnim");
		FadeAnim fade = go.AddComponent<FadeAnim>();
		fade.hints = Hints;
		fade.black = new Texture { name = "black" };
		fade.loadingT = new Texture { name = "loading" };
		fade.frame = new Texture[0];
		fade.color = Color.black;
		go.SetActive(true);
		return fade;
	}
}
