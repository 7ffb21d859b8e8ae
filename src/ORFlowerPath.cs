/*
 * A flower-shaped path. A point circles the transform around its up axis at globalRadius, then the
 * focus direction shifts it by up to flowerPetalRadius, at a rate set by speedMod.
 */
using System;
using UnityEngine;

public class ORFlowerPath : ORPath
{
	[SerializeField]
	private float m_globalRadius = 1f;
	[SerializeField]
	private float m_flowerPetalRadius = 0.3f;
	[SerializeField]
	private float m_speedMod = 0.2f;
	[SerializeField]
	private ORPoint m_focus = new ORPoint(ORPointType.Self);

	public ORFlowerPath()
	{}

	public float globalRadius {
		get { return m_globalRadius; }
		set { m_globalRadius = value; }
	}

	public float flowerPetalRadius {
		get { return m_flowerPetalRadius; }
		set { m_flowerPetalRadius = value; }
	}

	public float speedMod {
		get { return m_speedMod; }
		set { m_speedMod = value; }
	}

	public ORPoint focus {
		get { return m_focus; }
		set { m_focus = value; }
	}
	
	public override Vector3 PointOnPath(float t) {
		float angle = (float)(t * 2 * Math.PI);
		Vector3 center = transform.right*m_globalRadius;
		center = Quaternion.AngleAxis(angle*Mathf.Rad2Deg, transform.up) * center;
		center += transform.position;

		Vector3 centerToFocus = (m_focus.wPosition - center).normalized;
		// The cosine runs 1/speedMod times per loop, so 0.2 gives five petal cycles. At t 0 the
		// point moves the full petal radius toward the focus, and a centre lying on the focus
		// gives no shift.
		center += centerToFocus * m_flowerPetalRadius * Mathf.Cos(angle/m_speedMod);

		return center;
	}
}
