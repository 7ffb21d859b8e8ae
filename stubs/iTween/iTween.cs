// Stand-in for iTween and its visual editor's iTweenEvent, as the game calls them: an iTweenEvent
// is a named tween set up on an object (iTweenEvent.GetEvent(go, name).Play()). Play adds an iTween
// component that animates the object over game time (or real time when ignoreTimeScale is set) and
// removes itself when done, so an object is animating while it has an iTween; Stop ends the
// event's tweens where they are. A tween that starts ends any other tween of its kind on the object.
using UnityEngine;

public class iTweenEvent : MonoBehaviour
{
	public enum TweenType { MoveTo, ScaleTo, ShakePosition, ColorTo }

	public string tweenName = "";
	public TweenType type;
	/// <summary>Position (MoveTo), scale (ScaleTo) or the most the object strays on each axis
	/// (ShakePosition).</summary>
	public Vector3 vector;
	/// <summary>Colour of the renderer's material at the end (ColorTo).</summary>
	public Color color = Color.white;
	public float time = 1f;
	public float delay;
	public iTween.LoopType loopType = iTween.LoopType.none;
	public bool isLocal;
	public bool ignoreTimeScale;

	public static iTweenEvent GetEvent(GameObject obj, string tweenName)
	{
		foreach(iTweenEvent e in obj.GetComponents<iTweenEvent>())
			if(e.tweenName == tweenName)
				return e;
		throw new System.ArgumentException("No iTweenEvent named " + tweenName + " on " + obj.name);
	}

	public void Play()
	{
		gameObject.AddComponent<iTween>().source = this;
	}

	public void Stop()
	{
		foreach(iTween tween in GetComponents<iTween>())
			if(tween.source == this)
				tween.End();
	}
}

public class iTween : MonoBehaviour
{
	public enum LoopType { none, loop, pingPong }

	internal iTweenEvent source;
	float elapsed;
	bool started;
	bool backwards;
	Vector3 startVector;
	Color startColor;

	void Update()
	{
		if(source == null)
		{
			End();
			return;
		}
		elapsed += source.ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		if(elapsed < source.delay)
			return;
		if(!started)
			Begin();
		float t = source.time > 0f ? (elapsed - source.delay) / source.time : 1f;
		if(t < 1f)
		{
			Apply(backwards ? 1f - t : t);
			return;
		}
		if(source.loopType == LoopType.none)
		{
			Apply(1f);
			End();
			return;
		}
		elapsed -= source.time;
		if(source.loopType == LoopType.pingPong)
			backwards = !backwards;
		Apply(backwards ? 1f : 0f);
	}

	void Begin()
	{
		started = true;
		foreach(iTween other in GetComponents<iTween>())
			if(other != this && other.started && other.source != null && other.source.type == source.type)
				other.End();
		switch(source.type)
		{
			case iTweenEvent.TweenType.MoveTo:
			case iTweenEvent.TweenType.ShakePosition:
				startVector = source.isLocal ? transform.localPosition : transform.position;
				break;
			case iTweenEvent.TweenType.ScaleTo:
				startVector = transform.localScale;
				break;
			case iTweenEvent.TweenType.ColorTo:
				startColor = renderer.material.color;
				break;
		}
	}

	void Apply(float f)
	{
		switch(source.type)
		{
			case iTweenEvent.TweenType.MoveTo:
				SetPosition(Vector3.Lerp(startVector, source.vector, f));
				break;
			case iTweenEvent.TweenType.ShakePosition:
				Vector3 a = source.vector * (1f - f);
				SetPosition(startVector + new Vector3(Random.Range(-a.x, a.x), Random.Range(-a.y, a.y), Random.Range(-a.z, a.z)));
				break;
			case iTweenEvent.TweenType.ScaleTo:
				transform.localScale = Vector3.Lerp(startVector, source.vector, f);
				break;
			case iTweenEvent.TweenType.ColorTo:
				renderer.material.color = Color.Lerp(startColor, source.color, f);
				break;
		}
	}

	void SetPosition(Vector3 p)
	{
		if(source.isLocal)
			transform.localPosition = p;
		else
			transform.position = p;
	}

	internal void End()
	{
		enabled = false;
		Destroy(this);
	}
}
