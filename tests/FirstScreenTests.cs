/*
 * Drives the first screens and small scene helpers through the test host: the title's fade between
 * scenes, scene buttons, timed switches, pooled effects, the trail's point ring and the bar
 * sliders. Tests that start from the title build it through Title, which resets the host and the
 * played-sound log first. Most other tests call Host.Reset themselves, while the trail test
 * touches no scene. Time moves only through Host.Run and Host.Frame, so each expectation is tied
 * to the seconds or frames run before it.
 */
using System.Collections.Generic;
using EnergyBarToolkit;
using PigeonCoopToolkit.Effects.Trails;
using UnityEngine;
using Xunit;

/// <summary>
/// Records each Ping it receives, so a test can count how many times a button's message reached it.
/// </summary>
public class Receiver : MonoBehaviour
{
	public List<string> got = new List<string>();

	/// <summary>
	/// SendMessage finds the method by name, so it needs no public access.
	/// </summary>
	void Ping()
	{
		got.Add("Ping");
	}
}

public class FirstScreenTests
{
	// The title as the start builds it, after its opening fade has ended.
	static FadeAnim Title()
	{
		// The one second run at the end lets the title's opening fade finish, so FadeAnim.isFading
		// starts false for the caller.
		Host.Reset();
		SoundManager.played.Clear();
		Example.AddScenes();
		Application.LoadLevel("MainTitle");
		Host.Run(1f);
		return FadeAnim.Instance;
	}

	static T Make<T>(string name) where T : Component
	{
		return new GameObject(name).AddComponent<T>();
	}

	[Fact]
	public void FadeToSceneLoadsItHalfWayAndEnds()
	{
		FadeAnim fade = Title();
		Assert.False(FadeAnim.isFading);
		fade.FadeAnimToScene("WorldMap");
		// At 0.2 s the fade animation is playing but the title is still loaded; the scene changes
		// only part way through the fade.
		Host.Run(0.2f);
		Assert.True(FadeAnim.isFading);
		Assert.True(fade.animation.IsPlaying("FadeAnim"));
		Assert.Equal("MainTitle", Application.loadedLevelName);
		// A second request during a running fade is expected to be dropped: by 0.3 s WorldMap, not
		// Story, is loaded, and it stays so to the end.
		fade.FadeAnimToScene("Story");
		Host.Run(0.1f);
		Assert.Equal("WorldMap", Application.loadedLevelName);
		Host.Run(0.5f);
		Assert.False(FadeAnim.isFading);
		Assert.False(fade.animation.isPlaying);
		// The same FadeAnim instance is expected to outlive the scene load and stay active.
		Assert.True(fade == FadeAnim.Instance && fade.gameObject.activeInHierarchy);
		Assert.Equal("WorldMap", Application.loadedLevelName);
	}

	[Fact]
	public void FadeReloadSceneBuildsTheCurrentSceneAgain()
	{
		FadeAnim fade = Title();
		GameObject before = GameObject.Find("ClickToStart");
		fade.FadeReloadScene();
		Host.Run(1.2f);
		// Unity's overloaded == makes a destroyed object equal null, which Assert.Null would not
		// see, so the old ClickToStart is checked this way.
		Assert.True(before == null);
		Assert.NotNull(GameObject.Find("ClickToStart"));
		// The reloaded scene is expected to be the title at build index 0.
		Assert.Equal(0, Application.loadedLevel);
		Assert.False(FadeAnim.isFading);
	}

	[Fact]
	public void MenuButtonsGoToTheirScenes()
	{
		Title();
		Host.Click(new Vector2(10, 10));
		Host.Run(1f);
		Assert.Equal("Story", Application.loadedLevelName);

		Receiver receiver = Make<Receiver>("Receiver");
		GoToScene button = Make<GoToScene>("Button");
		button.ToScene = "WorldMap";
		button.closeA = new AudioClip { name = "close" };
		button.msgObj = receiver.gameObject;
		button.msgSend = "Ping";
		// The click sends Ping to msgObj at once and logs one sound whose value is clickMove.
		button.SendMessage("OnClick");
		Assert.Equal(new[] { "Ping" }, receiver.got);
		Assert.Equal("clickMove", SoundManager.played[0].Value);
		Host.Run(0.1f);
		// A second click 0.1 s later is expected to send nothing and play nothing while the first
		// scene change is under way.
		button.SendMessage("OnClick");
		Assert.Single(receiver.got);
		Assert.Single(SoundManager.played);
		Host.Run(1f);
		Assert.Equal("WorldMap", Application.loadedLevelName);

		GoToScene plain = Make<GoToScene>("Plain");
		plain.ToScene = "Story";
		plain.SendMessage("OnClick");
		Host.Run(1f);
		Assert.Equal("Story", Application.loadedLevelName);

		StageButton stage = Make<StageButton>("Stage");
		stage.levelName = "MainTitle";
		// Without loadOnClick, a click and a frame leave Story loaded; with it set, MainTitle
		// loads during the click itself, before any frame runs.
		stage.SendMessage("OnClick");
		Host.Frame();
		Assert.Equal("Story", Application.loadedLevelName);
		stage.loadOnClick = true;
		stage.SendMessage("OnClick");
		Assert.Equal("MainTitle", Application.loadedLevelName);
	}

	[Fact]
	public void TimedHelpersSwitchTheirObjectsOnTime()
	{
		Host.Reset();
		TimeToActive show = Make<TimeToActive>("Show");
		Assert.False(show.gameObject.activeSelf);
		TimeToInActive hide = Make<TimeToInActive>("Hide");
		hide.unspawnTime = 0.5f;
		WaitActiveGroup group = Make<WaitActiveGroup>("Group");
		GameObject member = new GameObject("Member");
		member.SetActive(false);
		group.objs = new[] { member };
		group.waitTime = 0f;
		Host.Frame();
		// With waitTime 0 the member is still inactive after one frame and active after the
		// second.
		Assert.False(member.activeSelf);
		Host.Frame();
		Assert.True(member.activeSelf);
		Host.Run(0.4f);
		// After about 0.4 s the hide object, with its 0.5 s unspawnTime, is still active and the
		// show object still inactive; after 0.7 s more both have switched.
		Assert.False(show.gameObject.activeSelf);
		Assert.True(hide.gameObject.activeSelf);
		Host.Run(0.7f);
		Assert.True(show.gameObject.activeSelf);
		Assert.False(hide.gameObject.activeSelf);
	}

	[Fact]
	public void PooledObjectsGoBackToThePoolAndOthersAreDestroyed()
	{
		Host.Reset();
		GameObject prefab = new GameObject("Effect");
		prefab.AddComponent<SelfDeactivator>().duration = 0.2f;
		prefab.SetActive(false);
		GameObject spawned = ObjectPoolManager.Spawn(prefab, Vector3.one, Quaternion.identity);
		Assert.True(spawned.activeSelf);
		Assert.Equal(Vector3.one, spawned.transform.position);
		Host.Run(0.3f);
		Assert.False(spawned.activeSelf);
		// A deactivated pooled object is handed out again by the next Spawn of the same prefab.
		Assert.True(ObjectPoolManager.Spawn(prefab, Vector3.zero, Quaternion.identity) == spawned);
		GameObject loose = new GameObject("Loose");
		// The object is inactive while the component is added and its duration set, so its
		// OnEnable runs only at SetActive(true), with the duration already in place; being outside
		// the pool, it is expected to be destroyed rather than deactivated.
		loose.SetActive(false);
		loose.AddComponent<SelfDeactivator>().duration = 0.2f;
		loose.SetActive(true);
		Host.Run(0.3f);
		Assert.True(loose == null);
	}

	[Fact]
	public void TrailKeepsItsRingAndMeshSizes()
	{
		PCTrail trail = new PCTrail(50);
		// Fifty points give 100 vertices and 300 indices, two vertices and six indices for each
		// point.
		Assert.Equal(100, trail.Vertices.Length);
		Assert.Equal(300, trail.Indices.Length);
		for(int i = 0; i < 60; i++)
			trail.Points.Add(new PCTrailPoint { Position = new Vector3(i, 0, 0) });
		// The points form a ring of 50: after 60 adds the ten oldest (x 0 to 9) are gone, leaving
		// x 10 first and x 59 last.
		Assert.Equal(50, trail.Points.Count);
		Assert.Equal(10f, trail.Points[0].Position.x);
		Assert.Equal(59f, trail.Points[49].Position.x);
		trail.Dispose();
		Assert.Null(trail.Points);
	}

	[Fact]
	public void SlidersDriveTheirBars()
	{
		Host.Reset();
		MultiBarSliders sliders = Make<MultiBarSliders>("Sliders");
		EnergyBar hp = Make<EnergyBar>("HP");
		EnergyBar mana = Make<EnergyBar>("Mana");
		sliders.bars = new[] { new MultiBarSliders.Bar { bar = hp, label = "HP" }, new MultiBarSliders.Bar { bar = mana, label = "Mana" } };
		// Only the second slider is dragged, to 0.3; the HP bar keeps 1, and the labels are drawn
		// in the order of the bars.
		Host.sliderDrags[1] = 0.3f;
		Host.Frame();
		Assert.Equal(new[] { "HP", "Mana" }, GUI.shown);
		Assert.Equal(1f, hp.CurrentBarValue);
		Assert.Equal(0.3f, mana.CurrentBarValue);
	}
}
