using System;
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
		Near(new Vector3(0, 5, 0), custom.PointOnPath(0.5f));
		Assert.Equal(10f, custom.PathLength(), 3);
		Near(new Vector3(0, 10, 0), custom.Derivative(0.5f));

		ORCirclePath circle = Make<ORCirclePath>("circle");
		circle.radius = 1f;
		Assert.Equal(2 * Math.PI, circle.PathLength(), 4);
		Near(Vector3.forward, circle.PointOnPath(0.25f));
		Assert.Equal(9.42f, Make<OREllipsePath>("ellipse").PathLength(), 2);

		Near(new Vector3(0.7f, 0, 0), Make<ORFlowerPath>("flower").PointOnPath(0f));
		Near(Vector3.up, Make<ORWavePath>("wave").PointOnPath(0.5f));

		ORStarPath star = Make<ORStarPath>("star");
		star.NumberOfArms = 3;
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
		Assert.InRange(spline.PathLength(), 2 * Mathf.Sqrt(50), 16f);
	}
}
