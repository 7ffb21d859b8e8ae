/*
 * The radial (ring) menu. Its categories hold the buttons, which sit evenly on one ring around the
 * object's position, read as a viewport point with y downwards (GameCircleMenu keeps it over the
 * selected tower or build point). The component being enabled is the ring being open: ShowMenu
 * turns it on and the ring grows out of its centre; HideMenu shrinks it, then turns it off and
 * calls DesactivatedCallBack. While the ring is open, mouseOverButtons tells whether the pointer is
 * over one of its buttons, and a release over a button presses it: a button that needs confirming
 * is first selected (its target gets SelectOneButton), a second press uses it; a button that cannot
 * be pressed does nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class CircularMenu : MonoBehaviour {
	public static CircularMenu instance;

	public List<CircularMenuCategory> menuCategories = new List<CircularMenuCategory>();

	//ring radius and button side, as parts of the screen height
	public float radius = 0.15f;
	public float buttonSize = 0.12f;
	//seconds the ring takes to grow open or shrink closed
	public float animationTime = 0.2f;

	public bool mouseOverButtons;

	public event System.Action DesactivatedCallBack;

	int buttonsNumber;
	//0 closed .. 1 fully open
	float openState;
	bool closing;

	void Awake(){
		instance=this;
		//the ring starts closed
		enabled=false;
	}

	void OnDisable(){
		openState=0f;
		closing=false;
		mouseOverButtons=false;
	}

	public void ShowMenu(){
		closing=false;
		enabled=true;
		//the buttons may have changed while the ring was closed
		UpdateButtonsNumber();
	}

	public void HideMenu(){
		if(enabled){
			closing=true;
		}
	}

	public void UpdateButtonsNumber(){
		buttonsNumber=0;
		foreach(CircularMenuCategory cat in menuCategories){
			buttonsNumber+=cat.buttonList.Count;
		}
		LayoutButtons();
	}

	void Update(){
		if(closing){
			openState-=Time.unscaledDeltaTime/animationTime;
			if(openState<=0f){
				enabled=false;
				if(DesactivatedCallBack!=null){
					DesactivatedCallBack();
				}
				return;
			}
		}else{
			openState=Mathf.Min(1f, openState+Time.unscaledDeltaTime/animationTime);
		}

		LayoutButtons();

		CircularMenuButton over=ButtonUnderPointer();
		mouseOverButtons=over!=null;

		if(over!=null && !closing && Input.GetMouseButtonUp(0)){
			Press(over);
		}
	}

	//Places every button on the ring, clockwise from the top, in GUI pixels
	void LayoutButtons(){
		Vector2 centre=new Vector2(transform.position.x*Screen.width, transform.position.y*Screen.height);
		float r=radius*Screen.height*openState;
		float size=buttonSize*Screen.height*openState;

		int i=0;
		foreach(CircularMenuCategory cat in menuCategories){
			foreach(CircularMenuButton bt in cat.buttonList){
				float angle=(-90f+360f*i/buttonsNumber)*Mathf.Deg2Rad;
				float x=centre.x+r*Mathf.Cos(angle);
				float y=centre.y+r*Mathf.Sin(angle);

				bt.viewRectangle=new Rect(x-size/2f, y-size/2f, size, size);
				//the label sits under the button
				bt.labelRectangle=new Rect(x-size/2f, y+size/2f, size, size/3f);
				i++;
			}
		}
	}

	CircularMenuButton ButtonUnderPointer(){
		Vector2 pointer=new Vector2(Input.mousePosition.x, Screen.height-Input.mousePosition.y);
		foreach(CircularMenuCategory cat in menuCategories){
			foreach(CircularMenuButton bt in cat.buttonList){
				if(bt.viewRectangle.Contains(pointer)){
					return bt;
				}
			}
		}
		return null;
	}

	void Press(CircularMenuButton bt){
		if(bt.needConfirm && !bt.isSelected){
			foreach(CircularMenuCategory cat in menuCategories){
				foreach(CircularMenuButton other in cat.buttonList){
					other.isSelected=false;
				}
			}
			bt.isSelected=true;
			if(bt.elementToCall!=null){
				bt.elementToCall.SendMessage("SelectOneButton", bt, SendMessageOptions.DontRequireReceiver);
			}
			return;
		}

		if(bt.canPress){
			bt.Use();
		}
	}

	void OnGUI(){
		CircularMenuButton over=ButtonUnderPointer();
		Vector2 centre=new Vector2(transform.position.x*Screen.width, transform.position.y*Screen.height);

		foreach(CircularMenuCategory cat in menuCategories){
			if(cat.showCategoryName){
				Vector2 labelSize=new Vector2(cat.textLabelSize.x*Screen.width, cat.textLabelSize.y*Screen.height);
				GUI.Label(new Rect(centre.x-labelSize.x/2f, centre.y-labelSize.y/2f, labelSize.x, labelSize.y), cat.name, cat.textStyle);
			}

			foreach(CircularMenuButton bt in cat.buttonList){
				Texture2D tex=bt.buttonStyle.normal.background;
				GUI.color=Color.white;
				if(bt==over){
					tex=Input.GetMouseButton(0) ? bt.buttonStyle.active.background : bt.buttonStyle.hover.background;
					GUI.color=bt.hilight;
				}

				GUI.DrawTexture(bt.viewRectangle, tex);
				if(!string.IsNullOrEmpty(bt.btLabel)){
					GUI.Label(bt.labelRectangle, bt.btLabel);
				}
			}
		}
		GUI.color=Color.white;
	}
}
