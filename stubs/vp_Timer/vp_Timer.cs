// Stand-in for the vp_Timer and vp_TimeUtility utilities as CountDownTime calls them:
// vp_Timer.In(delay, callback, handle) calls back once the delay has passed in game time, counted
// only while the handle is not paused; the handle tells the time left and can cancel. A hidden
// object runs the timers each frame. vp_TimeUtility breaks seconds into units and writes them out.
using System.Collections.Generic;
using UnityEngine;

public class vp_Timer : MonoBehaviour
{
	public delegate void Callback();

	public class Handle
	{
		internal Callback callback;
		internal float left;
		bool scheduled;

		/// <summary>True from scheduling until the callback has run or the timer is cancelled.</summary>
		public bool Active
		{
			get { return scheduled; }
		}

		public bool Paused { get; set; }

		public float TimeUntilNextIteration
		{
			get { return scheduled ? left : 0f; }
		}

		/// <summary>Time left until the timer's last call; it calls once, so until that call.</summary>
		public float DurationLeft
		{
			get { return TimeUntilNextIteration; }
		}

		public void Cancel()
		{
			scheduled = false;
			timers.Remove(this);
		}

		internal void Schedule(float delay, Callback callback)
		{
			Cancel();
			this.callback = callback;
			left = delay;
			Paused = false;
			scheduled = true;
			timers.Add(this);
		}

		internal void Tick(float dt)
		{
			if(!scheduled || Paused)
				return;
			left -= dt;
			if(left > 0f)
				return;
			Cancel();
			callback();
		}
	}

	static readonly List<Handle> timers = new List<Handle>();
	static vp_Timer runner;

	public static void In(float delay, Callback callback, Handle timerHandle)
	{
		if(runner == null)
		{
			var go = new GameObject("Timers");
			DontDestroyOnLoad(go);
			runner = go.AddComponent<vp_Timer>();
		}
		timerHandle.Schedule(delay, callback);
	}

	void Update()
	{
		foreach(Handle h in timers.ToArray())
			h.Tick(Time.deltaTime);
	}

	void OnDestroy()
	{
		foreach(Handle h in timers.ToArray())
			h.Cancel();
	}
}

public static class vp_TimeUtility
{
	public struct Units
	{
		public int hours;
		public int minutes;
		public int seconds;
		public int deciSeconds;
		public int centiSeconds;
		public int milliSeconds;
	}

	public static Units TimeToUnits(float timeInSeconds)
	{
		int ms = Mathf.FloorToInt(Mathf.Max(0f, timeInSeconds) * 1000f);
		return new Units
		{
			hours = ms / 3600000,
			minutes = ms / 60000 % 60,
			seconds = ms / 1000 % 60,
			deciSeconds = ms / 100 % 10,
			centiSeconds = ms / 10 % 100,
			milliSeconds = ms % 1000
		};
	}

	/// <summary>Writes the chosen units of a time, each zero-padded, joined by the delimiter;
	/// e.g. minutes and seconds of 299.5 give "04:59".</summary>
	public static string TimeToString(float timeInSeconds, bool showHours, bool showMinutes, bool showSeconds,
		bool showTenths, bool showHundredths, bool showMilliseconds, char delimiter)
	{
		Units u = TimeToUnits(timeInSeconds);
		var parts = new List<string>();
		if(showHours)
			parts.Add(u.hours.ToString("00"));
		if(showMinutes)
			parts.Add(u.minutes.ToString("00"));
		if(showSeconds)
			parts.Add(u.seconds.ToString("00"));
		if(showTenths)
			parts.Add(u.deciSeconds.ToString("0"));
		if(showHundredths)
			parts.Add(u.centiSeconds.ToString("00"));
		if(showMilliseconds)
			parts.Add(u.milliSeconds.ToString("000"));
		return string.Join(delimiter.ToString(), parts);
	}
}
