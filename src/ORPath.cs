/*
 * The base of every path: a curve in world space that runs from t 0 to t 1. A subclass gives
 * PointOnPath; unless it knows better, the length is the sum of 100 short straight steps along the
 * curve, the derivative a difference over a small step of t, and the gizmo the same 100 steps.
 */
using UnityEngine;

public abstract class ORPath : MonoBehaviour
{
	private const int kSteps = 100;
	private const float kDeltaT = 0.001f;

	public abstract Vector3 PointOnPath(float t);

	public virtual Vector3 Derivative(float t) {
		// Central difference, kept inside 0..1 at the ends. MyCustomPath (YAmplitude 10) gives
		// (0, 10, 0) everywhere.
		float t0 = Mathf.Max(t - kDeltaT, 0f);
		float t1 = Mathf.Min(t + kDeltaT, 1f);
		return (PointOnPath(t1) - PointOnPath(t0)) / (t1 - t0);
	}

	public virtual float PathLength() {
		float length = 0f;
		Vector3 last = PointOnPath(0f);
		for (int i = 1; i <= kSteps; i++) {
			Vector3 p = PointOnPath((float)i / kSteps);
			length += Vector3.Distance(last, p);
			last = p;
		}
		return length;
	}

	public virtual void DrawGizmos() {
		Vector3 last = PointOnPath(0f);
		for (int i = 1; i <= kSteps; i++) {
			Vector3 p = PointOnPath((float)i / kSteps);
			Gizmos.DrawLine(last, p);
			last = p;
		}
	}

	void OnDrawGizmos() {
		DrawGizmos();
	}
}
