// Stand-in for NGUI's controls: UIButton, UIButtonMessage, UIButtonActivate, UICheckbox, UISlider and UIInput.
// Clicks come as the message NGUI sends to the object under the finger (OnClick); the host sends
// it with gameObject.SendMessage.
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

/// <summary>Forwards a click to target.SendMessage(functionName, gameObject) while it is
/// enabled.</summary>
public class UIButtonMessage : MonoBehaviour
{
	public enum Trigger { OnClick }

	public GameObject target;
	public string functionName;
	public Trigger trigger = Trigger.OnClick;

	void OnClick()
	{
		if(trigger == Trigger.OnClick)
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

/// <summary>Turns target on or off (state) when clicked.</summary>
public class UIButtonActivate : MonoBehaviour
{
	public GameObject target;
	public bool state = true;

	void OnClick()
	{
		if(target != null)
			target.SetActive(state);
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
