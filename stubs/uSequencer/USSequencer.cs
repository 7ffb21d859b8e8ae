// Stand-in for the uSequencer cut-scene sequencer as the game calls it: a USSequencer plays the
// USEventBase events below it on a timeline in game time. Each event fires once when the running
// time reaches its FireTime and is then processed every frame until its Duration has passed.
// Stop halts the sequence and winds it back to the start. A USSendMessageEvent, as a scene's sequence
// holds it, sends a message to an object when it fires.
using System;
using UnityEngine;

public class USSequencer : MonoBehaviour
{
	public float Duration = 10f;
	public float RunningTime { get; private set; }
	public bool IsPlaying { get; private set; }

	public void Play()
	{
		IsPlaying = true;
	}

	public void Stop()
	{
		IsPlaying = false;
		RunningTime = 0f;
		foreach(USEventBase e in GetComponentsInChildren<USEventBase>(true))
			e.fired = false;
	}

	void Update()
	{
		if(!IsPlaying)
			return;
		RunningTime = Mathf.Min(RunningTime + Time.deltaTime, Duration);
		foreach(USEventBase e in GetComponentsInChildren<USEventBase>())
		{
			if(!IsPlaying)
				return;
			if(RunningTime < e.FireTime)
				continue;
			if(!e.fired)
			{
				e.fired = true;
				e.FireEvent();
			}
			else if(RunningTime <= e.FireTime + e.Duration)
				e.ProcessEvent(RunningTime - e.FireTime);
		}
		if(RunningTime >= Duration)
			IsPlaying = false;
	}
}

public abstract class USEventBase : MonoBehaviour
{
	public float FireTime;
	public float Duration;
	internal bool fired;

	public abstract void FireEvent();

	public abstract void ProcessEvent(float runningTime);
}

/// <summary>Sends action(parameter) to receiver when it fires.</summary>
public class USSendMessageEvent : USEventBase
{
	public GameObject receiver;
	public string action;
	public int parameter;

	public override void FireEvent()
	{
		receiver.SendMessage(action, parameter);
	}

	public override void ProcessEvent(float runningTime)
	{
	}
}

/// <summary>The name the sequencer's editor shows for an event type.</summary>
[AttributeUsage(AttributeTargets.Class)]
public class USequencerFriendlyNameAttribute : Attribute
{
	public readonly string friendlyName;

	public USequencerFriendlyNameAttribute(string friendlyName)
	{
		this.friendlyName = friendlyName;
	}
}

/// <summary>Where the sequencer's editor lists an event type.</summary>
[AttributeUsage(AttributeTargets.Class)]
public class USequencerEventAttribute : Attribute
{
	public readonly string eventPath;

	public USequencerEventAttribute(string eventPath)
	{
		this.eventPath = eventPath;
	}
}
