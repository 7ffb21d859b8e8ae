/*
 * An ellipse path in the transform's right–forward plane, centred on its position. Its length is
 * estimated as π(a+b), about 9.42 for the defaults.
 */
using System;
using UnityEngine;

public class OREllipsePath : ORPath
{
	[SerializeField]
	private float m_A = 1f;
	[SerializeField]
	private float m_B = 2f;

	public OREllipsePath() {}

	public float a {
		get { return m_A; }
		set { m_A = value; }
	}

	public float b {
		get { return m_B; }
		set { m_B = value; }
	}

	public override float PathLength() {
		return (float)Math.PI*(m_A + m_B);
	}

	public override Vector3 PointOnPath(float t) {
		// The path makes one full turn per unit of t. t 0 gives the position plus a along right,
		// and t 0.25 gives the position plus b along forward.
		float angle = 2 * (float)Math.PI * t;
		
		float cosA = Mathf.Cos(angle);
		float sinA = Mathf.Sin(angle);

		return m_A * cosA * transform.right + 
			   m_B * sinA * transform.forward + 
			   transform.position;
	}
}
