/*
 * A serializable cue point that stores a time, a label, an optional Unity object and a display
 * color. Every constructor goes through Initialize, so any argument left out becomes time 0, an
 * empty label or no object.
 */
using System;
using UnityEngine;

[Serializable]
public class ORCuePoint
{
	[SerializeField]
	private float m_time = 0f;
	[SerializeField]
	private string m_label = string.Empty;
	[SerializeField]
	private UnityEngine.Object m_object = null;
	[SerializeField]
	private Color m_color = Color.green;

	public ORCuePoint () { Initialize(0f, string.Empty, null); }
	public ORCuePoint (float time) 	{ Initialize(time, string.Empty, null); }
	public ORCuePoint (string label) { Initialize(0f, label, null); }
	public ORCuePoint (UnityEngine.Object data) { Initialize(0f, string.Empty, data); }
	public ORCuePoint (float time, string label) { Initialize(time, label, null); }
	public ORCuePoint (float time, UnityEngine.Object data) { Initialize(time, string.Empty, data); }

	public Color color {
		get { return m_color; }
		set { m_color = value; }
	}

	public float time {
		get { return m_time; }
		set { m_time = value; }
	}

	public string label {
		get { return m_label; }
		set { m_label = value; }
	}

	public UnityEngine.Object data {
		get { return m_object; }
		set { m_object = value; }
	}

	/// <summary>
	/// Color is not set here, so every constructor leaves it at the field default of green. Time is
	/// stored as given, with no range check.
	/// </summary>
	private void Initialize(float t, string l, UnityEngine.Object o) {
		m_time = t;
		m_label = l;
		m_object = o;
	}
}
