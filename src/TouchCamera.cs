/*
 * Lets the player drag the battle camera with one finger. It sits beside MouseOrbit and moves the
 * orbit's target over the ground, so that the ground point under the finger stays under it, kept
 * within the bounds on x and z. touchCamera is set while a finger that went down on the battlefield
 * (not on the UI) drags the camera. The Camera...Bound calls move the view to one bound at once, so
 * that a circle menu near that edge of the screen can be seen whole.
 */
using UnityEngine;

public class TouchCamera : MonoBehaviour {
	public static bool touchCamera;

	public float boundXLeft = -20f;
	public float boundXRight = 20f;
	public float boundZTop = 20f;
	public float boundZBottom = -20f;

	MouseOrbit orbit;
	Vector3 lastPointer;

	void Awake () {
		orbit = GetComponent<MouseOrbit>();
	}

	void Update () {
		if(Input.GetMouseButtonDown(0)){
			touchCamera = UICamera.hoveredObject == null;
			lastPointer = Input.mousePosition;
		}else if(touchCamera && Input.GetMouseButton(0)){
			Vector3 from = GroundPoint(lastPointer);
			Vector3 to = GroundPoint(Input.mousePosition);
			lastPointer = Input.mousePosition;
			MoveTarget(orbit.target.position + from - to);
		}

		if(Input.GetMouseButtonUp(0)){
			touchCamera = false;
		}
	}

	//Where the ray through a screen point meets the level of the target
	Vector3 GroundPoint(Vector3 screenPoint){
		Ray ray = GetComponent<Camera>().ScreenPointToRay(screenPoint);
		float t = (orbit.target.position.y - ray.origin.y) / ray.direction.y;
		return ray.origin + ray.direction * t;
	}

	void MoveTarget(Vector3 pos){
		pos.x = Mathf.Clamp(pos.x, boundXLeft, boundXRight);
		pos.z = Mathf.Clamp(pos.z, boundZBottom, boundZTop);
		orbit.target.position = pos;
	}

	public void CameraLeftUpBound(){
		Vector3 pos = orbit.target.position;
		pos.x = boundXLeft;
		MoveTarget(pos);
	}

	public void CameraToRightBound(){
		Vector3 pos = orbit.target.position;
		pos.x = boundXRight;
		MoveTarget(pos);
	}

	public void CameraToUpBound(){
		Vector3 pos = orbit.target.position;
		pos.z = boundZTop;
		MoveTarget(pos);
	}

	public void CameraToBottomBound(){
		Vector3 pos = orbit.target.position;
		pos.z = boundZBottom;
		MoveTarget(pos);
	}
}
