/*
 * Keeps a UI marker (the cross or the arrow that shows where a hero or a rally point was sent)
 * over a point of the world: each frame the point goes through the main camera and the UI camera to
 * pixels, and the marker is placed there as an offset from the screen centre. ResetTarget gives it
 * a new point and moves it there at once.
 */
using UnityEngine;

public class UITo3D : MonoBehaviour {
	Vector3 target;

	public void ResetTarget(Vector3 worldPos){
		target = worldPos;
		Place();
	}

	void LateUpdate(){
		Place();
	}

	void Place(){
		if(Camera.main == null || UICamera.currentCamera == null) return;

		Vector3 v = Camera.main.WorldToViewportPoint(target);
		Vector3 ret = UICamera.currentCamera.ViewportToScreenPoint(v);
		transform.localPosition = new Vector3(ret.x - (Screen.width / 2), ret.y - (Screen.height / 2), 0);
	}
}
