/*
 * Keeps the battle camera on an orbit around its target (the "CamCenter" object that TouchCamera
 * drags and the scripts move): every frame the camera looks down at the target at pitch y (never
 * below yMinLimit) and yaw x, from the given distance. The player zooms with the scroll wheel while
 * canManualZoom is set, within the near and far limits. Scripts may set a distance outside the
 * limits for a shot; ClampCamera brings it back inside them and puts the camera in place at once.
 */
using UnityEngine;

public class MouseOrbit : MonoBehaviour {
	public Transform target;
	public float distance = 30f;

	public float nearLimit = 20f;
	public float farLimit = 50f;
	public float zoomSpeed = 20f;
	public bool canManualZoom = true;

	//pitch in degrees and its lower limit
	public float y;
	public float yMinLimit = -20f;

	//yaw in degrees
	float x;

	void Start () {
		Vector3 angles = transform.eulerAngles;
		x = angles.y;
		y = angles.x;
	}

	void LateUpdate () {
		if(canManualZoom){
			float scroll = Input.GetAxis("Mouse ScrollWheel");
			if(scroll != 0f){
				distance = Mathf.Clamp(distance - scroll * zoomSpeed, nearLimit, farLimit);
			}
		}
		PlaceCamera();
	}

	void PlaceCamera(){
		if(target == null){
			return;
		}
		y = Mathf.Max(y, yMinLimit);
		Quaternion rotation = Quaternion.Euler(y, x, 0f);
		transform.rotation = rotation;
		transform.position = rotation * new Vector3(0f, 0f, -distance) + target.position;
	}

	public void SetCameraDis(float dis){
		distance = dis;
	}

	public void SetCameraTargetPos(Vector3 pos){
		target.position = pos;
	}

	public void SetCameraNearLimit(float limit){
		nearLimit = limit;
	}

	public void ClampCamera(){
		distance = Mathf.Clamp(distance, nearLimit, farLimit);
		PlaceCamera();
	}
}
