/*
 * Tests the camera-path shapes, the navigation that moves a camera along a path, and the movie
 * camera of a boss level. Near compares vectors by distance within a tolerance, so small float
 * drift in path sampling does not fail a check. Make gives each component a fresh GameObject of
 * its own. The first test samples each shape at fixed parameters. The second plays two navigations
 * on one 10-unit line and reads their events from the console. The third points
 * GAME_PERSISTENT_PATH at a unique temporary folder and restores the old value afterwards.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class CameraPathTests
{
	static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.01f)
	{
		Assert.True(Vector3.Distance(expected, actual) < tolerance, "expected " + expected + " got " + actual);
	}

	static T Make<T>(string name) where T : Component
	{
		return new GameObject(name).AddComponent<T>();
	}

	[Fact]
	public void EachPathGivesThePointsAndLengthItsCommentsState()
	{
		Host.Reset();
		MyCustomPath custom = Make<MyCustomPath>("custom");
		// A point of (0, 5, 0) at t = 0.5, a length of 10 and a derivative of (0, 10, 0) fit a
		// straight 10-unit segment along y.
		Near(new Vector3(0, 5, 0), custom.PointOnPath(0.5f));
		Assert.Equal(10f, custom.PathLength(), 3);
		Near(new Vector3(0, 10, 0), custom.Derivative(0.5f));

		ORCirclePath circle = Make<ORCirclePath>("circle");
		circle.radius = 1f;
		// With radius 1 the circumference is 2π ≈ 6.2832, checked to four places, and a quarter of
		// the way round lies on +z.
		Assert.Equal(2 * Math.PI, circle.PathLength(), 4);
		Near(Vector3.forward, circle.PointOnPath(0.25f));
		Assert.Equal(9.42f, Make<OREllipsePath>("ellipse").PathLength(), 2);

		Near(new Vector3(0.7f, 0, 0), Make<ORFlowerPath>("flower").PointOnPath(0f));
		Near(Vector3.up, Make<ORWavePath>("wave").PointOnPath(0.5f));

		ORStarPath star = Make<ORStarPath>("star");
		star.NumberOfArms = 3;
		// Setting NumberOfArms has to rebuild controlPoints. Equal points at t = 0 and t = 1 show
		// that the outline closes.
		Assert.Equal(7, star.controlPoints.Count);
		Near(star.PointOnPath(0f), star.PointOnPath(1f), 0.0001f);
		Assert.Equal(5.196f, star.PathLength(), 3);

		ORiTweenPath spline = Make<ORiTweenPath>("spline");
		Vector3[] at = { Vector3.zero, new Vector3(5, 0, 5), new Vector3(10, 0, 0) };
		foreach (Vector3 p in at)
		{
			Transform point = new GameObject("point").transform;
			point.position = p;
			spline.AddPoint(new ORPoint(point));
		}
		for (int i = 0; i < 3; i++)
			Near(at[i], spline.PointOnPath(i / 2f), 0.0001f);
		// A curve through all three points is no shorter than its two straight legs, each √(5² +
		// 5²) = √50 ≈ 7.07, which gives a floor of about 14.14. The cap of 16 limits how far it
		// may bulge.
		Assert.InRange(spline.PathLength(), 2 * Mathf.Sqrt(50), 16f);
	}

	[Fact]
	public void NavigationMovesFacesWrapsOrStopsAndFiresEachEventOnce()
	{
		Host.Reset();
		ORPolygonPath line = Make<ORPolygonPath>("line");
		line.AddPoint(new ORPoint(Vector3.zero));
		line.AddPoint(new ORPoint(new Vector3(10, 0, 0)));
		Transform target = new GameObject("target").transform;
		target.position = new Vector3(5, 0, 10);
		Transform camera = new GameObject("camera").transform;

		// Once over 1 s, moving a camera that faces along the path, with a cue halfway.
		ORNavigation once = Make<ORNavigation>("once");
		once.path = line;
		once.cameraTransform = camera;
		once.movementMode = ORMovementMode.Duration;
		once.lookMode = ORLookMode.OrientToPath;
		once.cuePoints.Add(new ORCuePoint(0.5f));
		once.listeners.Add(Make<NavigationManager>("log").gameObject);
		// Looping at 10 units a second, moving itself and facing the target.
		ORNavigation loop = Make<ORNavigation>("loop");
		loop.path = line;
		loop.speed = 10f;
		loop.wrapMode = ORNavigationWrapMode.Loop;
		loop.lookMode = ORLookMode.Target;
		loop.transformTarget = target;

		// Listener messages go to Console.Out, so they are captured here. The finally block puts
		// the real writer back even when an assertion throws.
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		try
		{
			once.Play();
			loop.Play();
			// Play puts the camera on the path start before any time passes.
			Near(Vector3.zero, camera.position);
			Host.Run(0.5f);
			// Halfway through the 1 s duration the camera is at half of the 10-unit line, facing
			// +x along it.
			Near(new Vector3(5, 0, 0), camera.position);
			Near(Vector3.right, camera.forward);
			Near(new Vector3(5, 0, 0), loop.transform.position);
			Host.Run(1f);
		}
		finally
		{
			Console.SetOut(console);
		}
		// After 1.5 s in all, the one-shot navigation sits exactly on the end point and has not
		// run past it.
		Assert.Equal(new Vector3(10, 0, 0), camera.position);
		// The loop has covered 15 units, and wrapping on the 10-unit line leaves it at 15 − 10 =
		// 5. From (5, 0, 0) the target at (5, 0, 10) lies straight along +z.
		Near(new Vector3(5, 0, 0), loop.transform.position);
		Near(Vector3.forward, loop.transform.forward);
		string text = log.ToString();
		Assert.Single(Regex.Matches(text, "Navigation will start: once"));
		Assert.Single(Regex.Matches(text, "CuePoint 0 for navigation 'once' fired at 0\\.5"));
		Assert.Single(Regex.Matches(text, "Navigation did end: once"));
		// Only once has a listener, so nothing about loop may appear in the log.
		Assert.DoesNotMatch("loop", text);
	}

	// The boss entrance of "Level6_1" (after its five waves) films without the battle's overlays.
	[Fact]
	public void MovieCameraLeavesOutTheOverlayLayersAndGivesThemBack()
	{
		string folder = Path.Combine(Path.GetTempPath(), "camera-path-tests-" + Guid.NewGuid().ToString("N"));
		string oldFolder = Environment.GetEnvironmentVariable("GAME_PERSISTENT_PATH");
		Environment.SetEnvironmentVariable("GAME_PERSISTENT_PATH", folder);
		try
		{
			Host.Reset();
			Example.AddScenes();
			Application.LoadLevel("Level6_1");
			Host.Frame();
			for (int i = 0; i < 5; i++)
				SpawnManager.Spawn();
			Host.Run(1.4f);
			Assert.True(DynamicMovieCameraManager.instance.PlayingMovie);
			int mask = Camera.main.cullingMask;
			// Shift binds tighter than &, so each check reads mask & (1 << layer). The overlay and
			// NGUI layers must be off, while layers 1 and 4 (1 << 4 | 1 << 1 = 18) stay on.
			Assert.Equal(0, mask & 1 << LayerManager.LayerMiscUIOverlay());
			Assert.Equal(0, mask & 1 << LayerManager.LayerNGUI());
			Assert.Equal(1 << 4 | 1 << 1, mask & (1 << 4 | 1 << 1));
			Host.Run(3.5f);
			Assert.False(DynamicMovieCameraManager.instance.PlayingMovie);
			// A mask of -1 has every bit set, so all layers render again.
			Assert.Equal(-1, Camera.main.cullingMask);
		}
		finally
		{
			Environment.SetEnvironmentVariable("GAME_PERSISTENT_PATH", oldFolder);
			Host.Reset();
			// The folder is deleted only if something was written into it.
			if (Directory.Exists(folder))
				Directory.Delete(folder, true);
		}
	}
}
