/*
 * Each frame projects a world point through the main camera and the UI camera to pixels, stores it
 * as an offset from the screen centre and places the button there, clamped to the screen edges.
 * Any clamp marks the point as off screen, which swaps in the edge sprite, stops the tween and
 * disables input until the point returns.
 */
using UnityEngine;


/// <summary>
/// 用于将HotKeyBox跟随三维空间中的某个物体移动
/// </summary>
public class AttatchUITo3D : MonoBehaviour 
{
	public Vector3 target;

	private bool showArrow = true;


	/// <summary>
	/// UIButton脚本
	/// </summary>
	UIButton btn;

	/// <summary>
	/// 箭头的子控件
	/// </summary>
	UISprite arrow;

	/// <summary>
	/// 消息触发，用于在与手指初始接触的地方附上技能。
	/// </summary>
	UIButtonMessage msg;


	/// <summary>
	/// 按钮上的环绕动画
	/// </summary>
	iTweenEvent btnAnim;

	/// <summary>
	/// 目标是否在屏幕外面，只有当目标在屏幕外面时使用箭头图片
	/// </summary>
	bool isTargetOff;

	/// <summary>
	/// 视窗坐标
	/// </summary>
	float x;
	/// <summary>
	/// 视窗坐标
	/// </summary>
	float y;

	/// <summary>
	/// UITexture的半大小
	/// </summary>
	private float HalfSize = 48;
	/// <summary>
	/// 箭头的大小
	/// </summary>
	private float arrowOffset = 32;

	/// <summary>
	/// 按钮右键的大小
	/// </summary>
	private Vector3 btnHalfSize = new Vector3(36,36,1f);
	/// <summary>
	/// 按钮左键的大小
	/// </summary>
	private Vector3 btnHalfSize_edge = new Vector3(66,61,1f);
		
	void Start () 
	{
		// Find returns null for a missing child, so these lines throw unless children named Button
		// and Button/Background exist.
		this.arrow = this.transform.Find("Button/Background").GetComponent<UISprite>();

		this.btn = this.transform.Find("Button").GetComponent<UIButton>();
		this.msg = this.transform.Find("Button").GetComponent<UIButtonMessage>();
		this.btnAnim = this.btn.GetComponent<iTweenEvent>();
		
		this.btnAnim.Play();
	}
	
	void Update () 
	{
		if(Camera.main == null || UICamera.currentCamera == null) return;
		
		Vector3 v = Camera.main.WorldToViewportPoint(this.target);
		Vector3 ret = UICamera.currentCamera.ViewportToScreenPoint(v);
		
		// E.g. on a screen 1280 wide, a point at pixel 1300 gives x = 660, above the right limit
		// 640 - 24 = 616, so it is clamped to 616 and flagged off screen.
		x = ret.x - (Screen.width / 2);
		y = ret.y - (Screen.height / 2);
		
		
		isTargetOff = false;
		//右边
		if(this.x > Screen.width / 2 - HalfSize / 2)
		{
			isTargetOff = true;
			this.x = Screen.width / 2 - HalfSize / 2;
		}
		
		if(this.x < -Screen.width / 2 + HalfSize / 2)
		{
			isTargetOff = true;
			this.x = -Screen.width / 2 + HalfSize / 2;
		}
		
		if(this.y > Screen.height / 2 - HalfSize)
		{
			isTargetOff = true;
			this.y = Screen.height / 2 - HalfSize;
		}
		
		if(this.y < -Screen.height / 2)
		{
			isTargetOff = true;
			this.y = -Screen.height / 2;
		}
		
		
		
		if(this.isTargetOff)
		{
			this.arrow.spriteName = "fightBt4";
			
			// msg.enabled records the current mode, so the switch runs once per transition rather
			// than every frame.
			if(this.msg.enabled)
			{
				this.arrow.MakePixelPerfect();
				
				//缩放动画暂停播放
				this.btnAnim.Stop();
				
				//禁用和目标的触摸碰撞感应
				this.msg.enabled = false;
				this.btn.enabled = false;
			}		
		}
		else
		{
			this.arrow.spriteName = "fightBt";
			
			//当目标不在屏幕外的时候才开启
			if(this.msg.enabled == false)
			{
				this.msg.enabled = true;
				this.btn.transform.localScale = Vector3.one;
				
				this.arrow.MakePixelPerfect();
				
				this.btnAnim.Play();
				
				this.btn.enabled = true;
				
			}
		}
		
		

		this.transform.localPosition = new Vector3(x, y, 0);		
	}
}
