// Stand-in for the NGUI fill bar that UnitBar sets over a unit (an HP bar): it keeps the value it
// shows out of its maximum, shows itself when a value is set, and keeps over the 3D object it is
// anchored to (anchorObject seen through anchorCamera, raised by anchorOffset in world units) on
// the UI camera, as UIFollowTarget does. Nothing is drawn.
using UnityEngine;

public class UIFillProgressBar : MonoBehaviour
{
	public Camera anchorCamera;
	public GameObject anchorObject;
	public Vector2 anchorOffset;
	public int valueCurrent;
	public int valueMax;

	public bool visible
	{
		get { return gameObject.activeSelf; }
	}

	public void SetValueMax(int value)
	{
		valueMax = value;
	}

	public void SetValueCurrent(int value)
	{
		valueCurrent = Mathf.Clamp(value, 0, valueMax);
		gameObject.SetActive(true);
	}

	void LateUpdate()
	{
		Camera ui = UICamera.mainCamera;
		if(anchorObject == null || anchorCamera == null || ui == null)
			return;
		Vector3 viewport = anchorCamera.WorldToViewportPoint(anchorObject.transform.position + new Vector3(anchorOffset.x, anchorOffset.y, 0f));
		Vector3 p = ui.ViewportToWorldPoint(new Vector3(viewport.x, viewport.y, 0f));
		transform.position = new Vector3(p.x, p.y, transform.position.z);
	}
}
