/*
 * Places a marker sprite at the screen point three units above a tracked unit, kept 18 pixels
 * inside every edge so it stays visible when the unit is off screen, and hides it while no unit is
 * set or the unit's object is inactive, dropping that reference.
 */
using UnityEngine;

public class AttatchUIToEdge : MonoBehaviour 
{
	public UnitCreep target;
	
	float x;
	float y;
	
	UISprite sprite;
	bool suc = true;


	/// <summary>
	/// Needs Start to have cached sprite first; a non-null target passed before then throws.
	/// </summary>
	public void SetTarget(UnitCreep t)
	{
		target = t;

		if (t)
		{
			sprite.enabled = true;
		}
	}

	void Start()
	{
		sprite = GetComponent<UISprite>();
	}
	
	void Update()
	{

		if (target == null)
		{
			sprite.enabled = false;
			return;
		}
		//目标已挂
		if (target.gameObject.activeInHierarchy == false)
		{
			target = null;
			sprite.enabled = false;
			return;
		}

		sprite.enabled = true;
		
		if(Camera.main == null || UICamera.currentCamera == null) return;
		
		Vector3 v = Camera.main.WorldToViewportPoint(target.cachedTransform.position + Vector3.up * 3);
		Vector3 ret = UICamera.currentCamera.ViewportToScreenPoint(v);
		
		float scale = 1;
		
		x = ret.x - (Screen.width / 2);
		y = ret.y - (Screen.height / 2);
		
		
		//右边
		if(x > Screen.width / 2 - 18)
		{
			x = Screen.width / 2 - 18;
		}
		
		if(x < -Screen.width / 2 + 18)
		{
			x = -Screen.width / 2 + 18;
		}
		
		if(y > Screen.height / 2 - 18)
		{
			y = Screen.height / 2 - 18;
		}
		
		if(y < -Screen.height / 2 + 18)
		{
			y = -Screen.height / 2 + 18;
		}
		
		this.transform.localPosition = new Vector3(x, y, 0);
	}
}
