/*
 * A serializable key point whose t value stays ordered inside a doubly linked chain built from
 * prev and next. At the ends of the chain, prevT falls back to 0 and nextT to 1.
 */
using System;
using UnityEngine;

[Serializable]
public class ORKeyPoint
{
	[SerializeField]
	private ORKeyPoint m_prev;
	[SerializeField]
	private ORKeyPoint m_next;
	[SerializeField]
	private float m_tvalue;

	public ORKeyPoint() { Initialize(0f); }
	public ORKeyPoint(float t) { Initialize(t); }

	public ORKeyPoint prev {
		get { return m_prev; }
		set { m_prev = value; }
	}

	public ORKeyPoint next {
		get { return m_next; }
		set { m_next = value; }
	}

	public float t {
		get { return m_tvalue; }
		set { 
			// An invalid value is dropped without notice. With prev at 0.2 and next at 0.5,
			// setting 0.5 or 0.1 keeps the old value.
			if (isValidTValue(value))
				m_tvalue = value;
		}
	}

	public float prevT {
		get { 
			if (m_prev == null)
				return 0f;
			return m_prev.t;
		}
	}

	public float nextT {
		get {
			if (m_next == null)
				return 1f;
			return m_next.t;
		}
	}
	
	private void Initialize(float t) {
		m_tvalue = t;
		m_prev = null;
		m_next = null;
	}
	
	private bool isValidTValue(float t) {
		if (t < 0f || t > 1f)
			return false;
		if (m_prev != null && t <= m_prev.t)
			return false;
		if (m_next != null && t >= m_next.t)
			return false;
		return true;
	}
}
