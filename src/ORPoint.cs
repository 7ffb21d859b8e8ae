/*
 * A serializable point that is either a fixed Vector3 or a Transform reference, depending on its
 * type. wPosition is worked out on every read, so a Transform point follows its object as it
 * moves.
 */
using System;
using UnityEngine;

[Serializable]
public class ORPoint
{
	[SerializeField]
	private ORPointType m_type;
	[SerializeField]
	private Vector3 m_position;
	[SerializeField]
	private Transform m_transform;

	public ORPoint() {
		m_type = ORPointType.Vector3;
		m_position = Vector3.zero;
	}

	public ORPoint(Vector3 v) {
		m_type = ORPointType.Vector3;
		m_position = v;
	}

	public ORPoint(Transform t) {
		m_type = ORPointType.Transform;
		m_transform = t;
	}

	public ORPoint(ORPointType pointType) {
		m_type = pointType;
		m_position = Vector3.zero;
		m_transform = null;
	}

	public ORPointType type {
		get { return m_type; }
		set { m_type = value; }
	}

	public Vector3 position {
		get { return m_position; }
		set { m_position = value; }
	}

	public Transform transform {
		get { return m_transform; }
		set { m_transform = value; }
	}

	public Vector3 wPosition {
		get { 
			if (m_type == ORPointType.Vector3)
				return m_position;
			// Any type other than Vector3, Self included, reads the transform and gives the world
			// origin when no transform is set.
			if (m_transform == null)
				return Vector3.zero;
			return m_transform.position;
		}
	}
}
