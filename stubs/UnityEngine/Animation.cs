// Stand-in for the Unity engine's legacy Animation: clips play on host time (no curves are
// sampled), and a clip's events fire by SendMessage as its time passes them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	/// <summary>
	/// Carries only a string or an object argument; Unity's AnimationEvent also has floatParameter,
	/// intParameter and messageOptions.
	/// </summary>
	public class AnimationEvent
	{
		public float time;
		public string functionName;
		public string stringParameter;
		public Object objectReferenceParameter;
	}

	public class AnimationClip : Object
	{
		public float length = 1f;
		public WrapMode wrapMode;
		[NonSerialized] List<AnimationEvent> clipEvents = new List<AnimationEvent>();

		public AnimationEvent[] events
		{
			get { return clipEvents.ToArray(); }
			set { clipEvents = value.OrderBy(e => e.time).ToList(); }
		}

		public void AddEvent(AnimationEvent evt)
		{
			clipEvents.Add(evt);
			clipEvents = clipEvents.OrderBy(e => e.time).ToList();
		}
	}

	public class AnimationState
	{
		public AnimationClip clip;
		public string name;
		public float speed = 1f;
		public float time;
		public float weight = 1f;
		public int layer;
		public bool enabled;
		public WrapMode wrapMode;

		public float length
		{
			get { return clip.length; }
		}

		public float normalizedTime
		{
			get { return length > 0f ? time / length : 0f; }
			set { time = value * length; }
		}
	}

	public class Animation : Behaviour, IEnumerable
	{
		public AnimationClip clip;
		public bool playAutomatically = true;
		public WrapMode wrapMode;
		public List<AnimationClip> clips = new List<AnimationClip>();
		[NonSerialized] List<AnimationState> states;

		List<AnimationState> States
		{
			get
			{
				if(states == null)
				{
					states = new List<AnimationState>();
					foreach(AnimationClip c in clips.Concat(new[] { clip }).Where(c => c != null).Distinct())
						states.Add(new AnimationState { clip = c, name = c.name, wrapMode = c.wrapMode });
				}
				return states;
			}
		}

		public AnimationState this[string name]
		{
			get { return States.FirstOrDefault(s => s.name == name); }
		}

		public IEnumerator GetEnumerator()
		{
			return States.ToList().GetEnumerator();
		}

		public bool isPlaying
		{
			get { return States.Any(s => s.enabled); }
		}

		public bool IsPlaying(string name)
		{
			AnimationState s = this[name];
			return s != null && s.enabled;
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			clips.Add(clip);
			States.RemoveAll(s => s.name == newName);
			States.Add(new AnimationState { clip = clip, name = newName, wrapMode = clip.wrapMode });
		}

		public bool Play()
		{
			return clip != null && Play(clip.name);
		}

		public bool Play(string name)
		{
			return Play(name, PlayMode.StopSameLayer);
		}

		public bool Play(string name, PlayMode mode)
		{
			AnimationState state = this[name];
			if(state == null || !gameObject.activeInHierarchy)
				return false;
			foreach(AnimationState s in States)
				if(s != state && (mode == PlayMode.StopAll || s.layer == state.layer) && s.enabled)
					StopState(s);
			state.enabled = true;
			state.weight = 1f;
			return true;
		}

		public void CrossFade(string name)
		{
			Play(name);
		}

		/// <summary>
		/// fadeLength is ignored: the clip starts at full weight at once and the others on its
		/// layer stop, where Unity blends them over fadeLength seconds.
		/// </summary>
		public void CrossFade(string name, float fadeLength)
		{
			Play(name);
		}

		public void CrossFade(string name, float fadeLength, PlayMode mode)
		{
			Play(name, mode);
		}

		public void Stop()
		{
			foreach(AnimationState s in States)
				StopState(s);
		}

		public void Stop(string name)
		{
			AnimationState s = this[name];
			if(s != null)
				StopState(s);
		}

		static void StopState(AnimationState s)
		{
			s.enabled = false;
			s.time = 0f;
		}

		internal override void OnEngineEnable()
		{
			if(playAutomatically && clip != null && !isPlaying)
				Play();
		}

		// Moves each playing state on by dt times its speed; events passed on the way fire in
		// order; a clip that is not looped stops at its end.
		internal void Advance(float dt)
		{
			foreach(AnimationState s in States.ToList())
			{
				if(!s.enabled)
					continue;
				float from = s.time;
				float to = from + dt * s.speed;
				WrapMode mode = s.wrapMode != WrapMode.Default ? s.wrapMode : wrapMode;
				float len = s.length;
				// PingPong is treated as Loop here: time wraps back to the start at the end,
				// whereas Unity plays the clip backwards on every other pass.
				bool looped = mode == WrapMode.Loop || mode == WrapMode.PingPong;
				bool clamp = mode == WrapMode.ClampForever;
				if(!looped && !clamp && (to >= len || to < 0f))
				{
					to = Mathf.Clamp(to, 0f, len);
					s.time = to;
					Fire(s, from, to);
					if(s.enabled && s.time == to)
						StopState(s);
					continue;
				}
				if(clamp)
					to = Mathf.Clamp(to, 0f, len);
				s.time = to;
				if(looped && len > 0f && to >= len)
				{
					Fire(s, from, len);
					s.time = to % len;
					Fire(s, 0f, s.time);
				}
				else
					Fire(s, from, to);
			}
		}

		void Fire(AnimationState s, float from, float to)
		{
			foreach(AnimationEvent e in s.clip.events)
			{
				bool passed = to >= from ? (e.time > from || (from == 0f && e.time == 0f)) && e.time <= to : e.time < from && e.time >= to;
				if(!passed || !s.enabled || destroyed)
					continue;
				object arg = e.stringParameter ?? (object)e.objectReferenceParameter;
				if(!Messages.Send(gameObject, e.functionName, arg, true))
					Debug.LogError("'" + e.functionName + "' AnimationEvent has no receiver! Are you missing a component?");
			}
		}
	}
}
