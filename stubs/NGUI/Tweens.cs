// Stand-in for NGUI's tweens: TweenColor, TweenAlpha and TweenScale on their common UITweener base.
// An enabled tween goes from `from` to `to` over `duration` seconds of real time (UI plays on while
// the game is paused), then disables itself and sends callWhenFinished(tween) to eventReceiver.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public float duration = 1f;
	public GameObject eventReceiver;
	public string callWhenFinished;
	float factor;

	/// <summary>Puts the tween back at its start value, to play again from there.</summary>
	public void Reset()
	{
		factor = 0f;
		Sample(0f);
	}

	void Update()
	{
		factor = duration > 0f ? factor + Time.unscaledDeltaTime / duration : 1f;
		if(factor < 1f)
		{
			Sample(factor);
			return;
		}
		factor = 1f;
		Sample(1f);
		enabled = false;
		if(eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
			eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
	}

	protected abstract void Sample(float f);
}

/// <summary>Tweens the colour of the widget on its object.</summary>
public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	protected override void Sample(float f)
	{
		UIWidget widget = GetComponent<UIWidget>();
		if(widget != null)
			widget.color = Color.Lerp(from, to, f);
	}
}

/// <summary>Tweens the alpha of the widget on its object.</summary>
public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	protected override void Sample(float f)
	{
		UIWidget widget = GetComponent<UIWidget>();
		if(widget != null)
		{
			Color c = widget.color;
			c.a = Mathf.Lerp(from, to, f);
			widget.color = c;
		}
	}

	/// <summary>Fades the widget of the object from its present alpha to the given one.</summary>
	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha tween = go.GetComponent<TweenAlpha>() ?? go.AddComponent<TweenAlpha>();
		UIWidget widget = go.GetComponent<UIWidget>();
		tween.from = widget != null ? widget.color.a : 1f;
		tween.to = alpha;
		tween.duration = duration;
		tween.Reset();
		tween.enabled = true;
		return tween;
	}
}

/// <summary>Tweens the local scale of its object.</summary>
public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void Sample(float f)
	{
		transform.localScale = Vector3.Lerp(from, to, f);
	}
}
