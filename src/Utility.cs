/*
 * Static helpers that turn a GameObject and its children on or off, and assign a layer down a
 * transform hierarchy.
 */
using UnityEngine;

/// <summary>
/// 工具类
/// </summary>
public class Utility : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    // 对象是否活动
    public static bool IsActive(GameObject obj)
    {
        if (obj.active)
            return true;
        else
            return false;
    }
    // 设置活动
    public static void SetActive(GameObject obj, bool active)
    {
        if (IsActive(obj) != active)
        {
            // Called only when the state actually changes, and it switches every child to the same
            // state as well.
            obj.SetActiveRecursively(active);
        }
    }
    // 设置层
    public static void SetLayerRecursively(Transform self, int layer)
    {
        // Only descendants are changed here: the recursion starts at each child, so the layer of
        // self itself is left unchanged.
        foreach (Transform t in self)
        {
            t.gameObject.layer = layer;
            Utility.SetLayerRecursively(t, layer);
        }
    }
}
