/*
 * An example path that traces a straight vertical line in world space and ignores the transform.
 * With YAmplitude 10, t 0.5 gives (0, 5, 0).
 */
using UnityEngine;

public class MyCustomPath : ORPath
{
	public float YAmplitude = 10f;

	public MyCustomPath ()
	{
	}

	public override Vector3 PointOnPath(float t) {
		return new Vector3(0, t*YAmplitude, 0);
	}

	public override void DrawGizmos() {
		base.DrawGizmos();
	}

	public override float PathLength() {
		return base.PathLength();
	}

	public override Vector3 Derivative(float t) {
		return base.Derivative(t);
	}
}
