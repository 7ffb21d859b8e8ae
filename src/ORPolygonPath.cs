/*
 * A path of straight lines from each control point to the next. Every line takes an equal share of
 * t: with 3 points, t 0.75 lies halfway along the second line. The length is the sum of the lines.
 */
using UnityEngine;

public class ORPolygonPath : ORSegmentedPath
{
	public override Vector3 PointOnPath(float t) {
		int nPoints = controlPoints.Count;
		if (nPoints == 0)
			return Vector3.zero;
		if (nPoints == 1)
			return controlPoints[0].wPosition;

		int nLines = nPoints - 1;
		int line = Mathf.Clamp(Mathf.FloorToInt(t * nLines), 0, nLines - 1);
		return Vector3.Lerp(controlPoints[line].wPosition, controlPoints[line + 1].wPosition, t * nLines - line);
	}

	public override float PathLength() {
		float length = 0f;
		for (int i = 1; i < controlPoints.Count; i++)
			length += Vector3.Distance(controlPoints[i - 1].wPosition, controlPoints[i].wPosition);
		return length;
	}
}
