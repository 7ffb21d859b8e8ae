// Stand-in for NGUI's HUD text add-on: HUDRoot (the UI object floating texts hang under), HUDText
// (the floating texts of one unit) and UIFollowTarget (keeps a UI object over a 3D object).
// Nothing is drawn: HUDText keeps each text it is given so that a run can read them.
using System.Collections.Generic;
using UnityEngine;

public class HUDRoot : MonoBehaviour
{
	public static GameObject go;

	void Awake()
	{
		go = gameObject;
	}
}

public class HUDText : MonoBehaviour
{
	public class Entry
	{
		public string text;
		public Color color;
		public float stayDuration;
	}

	/// <summary>The texts shown, oldest first.</summary>
	public readonly List<Entry> list = new List<Entry>();

	public void Add(string text, Color color, float stayDuration)
	{
		list.Add(new Entry { text = text, color = color, stayDuration = stayDuration });
	}
}

/// <summary>Each frame puts its object where the target (raised by showOffset) appears through the
/// game camera, as seen by the UI camera. SetVisible shows or hides its children.</summary>
public class UIFollowTarget : MonoBehaviour
{
	public Transform target;
	public Vector3 showOffset;
	public Camera gameCamera;
	public Camera uiCamera;

	void LateUpdate()
	{
		Camera game = gameCamera != null ? gameCamera : Camera.main;
		Camera ui = uiCamera != null ? uiCamera : UICamera.mainCamera;
		if(target == null || game == null || ui == null)
			return;
		Vector3 viewport = game.WorldToViewportPoint(target.position + showOffset);
		Vector3 p = ui.ViewportToWorldPoint(new Vector3(viewport.x, viewport.y, 0f));
		transform.position = new Vector3(p.x, p.y, transform.position.z);
	}

	public void SetVisible(bool visible)
	{
		foreach(Transform child in transform)
			child.gameObject.SetActive(visible);
	}
}
