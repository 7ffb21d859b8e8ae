/*
 * A path through a list of control points, in order. Subclasses say how the curve runs from one
 * point to the next.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class ORSegmentedPath : ORPath
{
	[SerializeField]
	private List<ORPoint> m_controlPoints = new List<ORPoint>();

	public List<ORPoint> controlPoints {
		get { return m_controlPoints; }
	}

	public void AddPoint(ORPoint p) {
		m_controlPoints.Add(p);
	}

	public void RemovePoints() {
		m_controlPoints.Clear();
	}
}
