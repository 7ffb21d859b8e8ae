/*
 * Each frame, eases the object's local position toward the nearest point inside a fixed rectangle,
 * so it drifts back when moved outside.
 */
using UnityEngine;

public class BigMapTouchCamera : MonoBehaviour {
    public UICamera cam;
    public Vector3 pos;
    public float boundXLeft = -10.0f;
    public float boundZTop = -10.0f;
    public float boundXRight = 355.0f;
    public float boundZBottom = 355.0f;
    public float mapWidth = 1590.0f;
    public float mapHeight = 1160.0f;

	// Update is called once per frame
	void  Update () {
        pos = transform.localPosition;
        pos.x = Mathf.Clamp(pos.x, boundXLeft, boundXRight);
        // The y range runs from -boundZBottom up to boundZTop, which is -355 to -10 with the
        // defaults.
        pos.y = Mathf.Clamp(pos.y, -boundZBottom, boundZTop);
        transform.localPosition = Vector3.Lerp(transform.localPosition, pos, Time.deltaTime * 5.0f);
	}
}
