// Stand-in for NGUI's controls: UIButton, UIButtonMessage, UICheckbox, UISlider and UIInput.
// Clicks and presses come as the messages NGUI sends to the object under the finger (OnClick,
// OnPress, OnHover, OnDoubleClick); the host sends them with gameObject.SendMessage.
using UnityEngine;

/// <summary>A button: while disabled it shows its widget in disabledColor, enabled again in the
/// widget's own colour.</summary>
public class UIButton : MonoBehaviour
{
	public Color disabledColor = Color.grey;
	UIWidget widget;
	Color defaultColor;

	void Awake()
	{
		widget = GetComponentInChildren<UIWidget>();
		if(widget != null)
			defaultColor = widget.color;
	}

	void OnEnable()
	{
		if(widget != null)
			widget.color = defaultColor;
	}

	void OnDisable()
	{
		if(widget != null)
			widget.color = disabledColor;
	}
}

/// <summary>Forwards a click (or the other trigger chosen) to target.SendMessage(functionName,
/// gameObject) while it is enabled.</summary>
public class UIButtonMessage : MonoBehaviour
{
	public enum Trigger { OnClick, OnMouseOver, OnMouseOut, OnPress, OnRelease, OnDoubleClick }

	public GameObject target;
	public string functionName;
	public Trigger trigger = Trigger.OnClick;

	void OnClick()
	{
		if(trigger == Trigger.OnClick)
			Send();
	}

	void OnDoubleClick()
	{
		if(trigger == Trigger.OnDoubleClick)
			Send();
	}

	void OnHover(bool isOver)
	{
		if(trigger == (isOver ? Trigger.OnMouseOver : Trigger.OnMouseOut))
			Send();
	}

	void OnPress(bool isPressed)
	{
		if(trigger == (isPressed ? Trigger.OnPress : Trigger.OnRelease))
			Send();
	}

	void Send()
	{
		if(!enabled || string.IsNullOrEmpty(functionName))
			return;
		GameObject receiver = target != null ? target : gameObject;
		receiver.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}

/// <summary>A checkbox: it takes startsChecked when it starts, flips on each click and sends
/// functionName(bool) to eventReceiver whenever its state changes.</summary>
public class UICheckbox : MonoBehaviour
{
	public bool startsChecked = true;
	public GameObject eventReceiver;
	public string functionName = "OnActivate";
	bool isOn;

	public bool isChecked
	{
		get { return isOn; }
	}

	void Start()
	{
		isOn = startsChecked;
	}

	void OnClick()
	{
		if(!enabled)
			return;
		isOn = !isOn;
		if(eventReceiver != null && !string.IsNullOrEmpty(functionName))
			eventReceiver.SendMessage(functionName, isOn, SendMessageOptions.DontRequireReceiver);
	}
}

public class UISlider : MonoBehaviour
{
	float value = 1f;

	/// <summary>The slider's position, from 0 to 1.</summary>
	public float sliderValue
	{
		get { return value; }
		set { this.value = Mathf.Clamp01(value); }
	}
}

/// <summary>A text field; what the player typed is its text.</summary>
public class UIInput : MonoBehaviour
{
	public string text = "";
}
