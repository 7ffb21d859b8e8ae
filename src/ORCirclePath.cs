/*
 * A circle path built on the ellipse. The radius setter copies the radius into both axes, and the
 * length is 2πr, about 6.28 for r 1.
 */
using System;
using UnityEngine;

public class ORCirclePath : OREllipsePath
{
	[SerializeField]
	private float m_radius = 1f;

	public ORCirclePath() {}

	public float radius {
		get { return m_radius; }
		set { 
			m_radius = value;
			a = m_radius;
			b = m_radius;
		}
	}

	public override float PathLength() {
		return (float)(2 * Math.PI * m_radius);
	}
}
