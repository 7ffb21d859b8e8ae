/*
 * Serializable minimap data. Each Trackable gives a target, layer, blip texture, size modifier,
 * count limit and static flag. Each Blip links a source object and transform to its marker
 * transform.
 */
using UnityEngine;

[System.Serializable]
public class Trackable {
	public Transform target;

	public int layer;
	public Texture blipTexture;
	public float blipSizeModifier;
	public int maxNum;
	public bool isStatic;

	public Blip[] blips;
}

[System.Serializable]
public class Blip {

	public GameObject sourceObj;
	public Transform sourceT;
	public Transform blipT;

	public Blip(GameObject sourceObject, Transform sourceTransform, Transform blipTransform) {
		sourceObj = sourceObject;
		sourceT = sourceTransform;
		blipT = blipTransform;
	}
}
