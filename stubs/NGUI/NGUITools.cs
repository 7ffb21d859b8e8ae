// Stand-in for NGUI's NGUITools helpers, as the game calls them.
using UnityEngine;

public static class NGUITools
{
	/// <summary>Makes a copy of the prefab as a child of parent, placed at the parent's origin on
	/// the parent's layer.</summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		var go = (GameObject)Object.Instantiate(prefab);
		if(parent != null)
		{
			Transform t = go.transform;
			t.SetParent(parent.transform, false);
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}
}
