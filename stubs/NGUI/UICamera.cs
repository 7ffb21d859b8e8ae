// Stand-in for NGUI's UICamera: a camera that sees the UI. Each frame it finds the UI object under
// the mouse or finger (hoveredObject) with a ray through its camera against the layers the camera
// draws. mainCamera is the first such camera, currentCamera the one that looked last.
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class UICamera : MonoBehaviour
{
	static readonly List<UICamera> cameras = new List<UICamera>();

	public static Camera currentCamera;
	public static GameObject hoveredObject;

	public static Camera mainCamera
	{
		get { return cameras.Count > 0 ? cameras[0].GetComponent<Camera>() : null; }
	}

	void OnEnable()
	{
		cameras.Add(this);
	}

	void OnDisable()
	{
		cameras.Remove(this);
	}

	void Update()
	{
		if(cameras[0] != this)
			return;
		hoveredObject = null;
		foreach(UICamera ui in cameras)
		{
			Camera cam = ui.GetComponent<Camera>();
			currentCamera = cam;
			RaycastHit hit;
			if(Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity, cam.cullingMask))
			{
				hoveredObject = hit.collider.gameObject;
				return;
			}
		}
	}
}
