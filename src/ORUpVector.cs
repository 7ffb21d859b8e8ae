/*
 * A key point that also carries one float value, ordered by its inherited t.
 */
using System;
using UnityEngine;

[Serializable]
public class ORUpVector : ORKeyPoint
{
	[SerializeField]
	private float m_value;

	public ORUpVector(float t) : base(t) {}

	public float value {
		get { return m_value; }
		set { m_value = value; }
	}
}
