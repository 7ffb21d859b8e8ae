// Stand-in for the HOTween tween engine (Holoville.HOTween) as BobShow, ShakeCamera and SPATK_TexFx
// call it. HOTween.To moves named Vector3 properties of an object from their values when the tween
// starts (after its delay) to the given values over game time, with an ease and loops, and calls
// OnComplete at the end. A hidden object runs the tweens each frame.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Holoville.HOTween
{
	/// <summary>
	/// Only three ease types exist in this stub, unlike HOTween, which offers many more.
	/// </summary>
	public enum EaseType { Linear, EaseInOutElastic, EaseOutBounce }

	/// <summary>YoyoInverse: every second loop goes back to the start, the ease turned around.</summary>
	public enum LoopType { YoyoInverse }

	public class TweenParms
	{
		internal readonly List<KeyValuePair<string, Vector3>> props = new List<KeyValuePair<string, Vector3>>();
		internal EaseType ease = EaseType.Linear;
		internal float delay;
		internal int loops = 1;
		internal LoopType loopType;
		internal Action onComplete;

		public TweenParms Prop(string propertyName, Vector3 endValue)
		{
			props.Add(new KeyValuePair<string, Vector3>(propertyName, endValue));
			return this;
		}

		public TweenParms Ease(EaseType easeType)
		{
			ease = easeType;
			return this;
		}

		public TweenParms Delay(float seconds)
		{
			delay = seconds;
			return this;
		}

		public TweenParms Loops(int count, LoopType type)
		{
			loops = count;
			loopType = type;
			return this;
		}

		public TweenParms OnComplete(Action callback)
		{
			onComplete = callback;
			return this;
		}
	}

	public static class HOTween
	{
		/// <summary>
		/// Returns nothing in this stub, unlike HOTween, whose To returns the Tweener it creates.
		/// </summary>
		public static void To(object target, float duration, TweenParms parms)
		{
			HOTweenRunner.Add(new Tween(target, duration, parms));
		}
	}

	class Tween
	{
		readonly object target;
		readonly float duration;
		readonly TweenParms parms;
		readonly Vector3[] starts;
		float elapsed;
		bool started;

		internal Tween(object target, float duration, TweenParms parms)
		{
			this.target = target;
			this.duration = duration;
			this.parms = parms;
			starts = new Vector3[parms.props.Count];
		}

		internal bool TargetGone
		{
			get { return target is UnityEngine.Object && !(UnityEngine.Object)target; }
		}

		// Advances the tween by dt seconds; true once it has ended.
		internal bool Advance(float dt)
		{
			elapsed += dt;
			if(elapsed < parms.delay)
				return false;
			if(!started)
			{
				started = true;
				for(int i = 0; i < starts.Length; i++)
					starts[i] = (Vector3)Get(parms.props[i].Key);
			}
			float t = elapsed - parms.delay;
			// A loop count of -1 ends the tween on its first step after the delay, on the end
			// value, since -1 % 2 is -1; in HOTween, -1 loops forever.
			if(duration <= 0f || t >= duration * parms.loops)
			{
				Apply(parms.loops % 2 == 0 ? 0f : 1f);
				if(parms.onComplete != null)
					parms.onComplete();
				return true;
			}
			int loop = (int)(t / duration);
			float f = Eased((t - loop * duration) / duration);
			Apply(loop % 2 == 1 ? 1f - f : f);
			return false;
		}

		void Apply(float f)
		{
			for(int i = 0; i < starts.Length; i++)
			{
				Vector3 end = parms.props[i].Value;
				Set(parms.props[i].Key, starts[i] + (end - starts[i]) * f);
			}
		}

		object Get(string name)
		{
			MemberInfo m = Member(name);
			return m is FieldInfo ? ((FieldInfo)m).GetValue(target) : ((PropertyInfo)m).GetValue(target);
		}

		void Set(string name, object value)
		{
			MemberInfo m = Member(name);
			if(m is FieldInfo)
				((FieldInfo)m).SetValue(target, value);
			else
				((PropertyInfo)m).SetValue(target, value);
		}

		MemberInfo Member(string name)
		{
			Type type = target.GetType();
			MemberInfo m = (MemberInfo)type.GetProperty(name) ?? type.GetField(name);
			if(m == null)
				throw new ArgumentException(type.Name + " has no property " + name);
			return m;
		}

		float Eased(float t)
		{
			switch(parms.ease)
			{
				case EaseType.EaseOutBounce:
					return OutBounce(t);
				case EaseType.EaseInOutElastic:
					return InOutElastic(t);
				default:
					return t;
			}
		}

		static float OutBounce(float t)
		{
			if(t < 1f / 2.75f)
				return 7.5625f * t * t;
			if(t < 2f / 2.75f)
			{
				t -= 1.5f / 2.75f;
				return 7.5625f * t * t + 0.75f;
			}
			if(t < 2.5f / 2.75f)
			{
				t -= 2.25f / 2.75f;
				return 7.5625f * t * t + 0.9375f;
			}
			t -= 2.625f / 2.75f;
			return 7.5625f * t * t + 0.984375f;
		}

		// Springs about the start, swings over to the end and settles there.
		static float InOutElastic(float t)
		{
			if(t <= 0f || t >= 1f)
				return t <= 0f ? 0f : 1f;
			const float period = 0.45f;
			const float shift = period / 4f;
			float u = t * 2f - 1f;
			float wave = Mathf.Sin((u - shift) * (2f * Mathf.PI) / period);
			if(u < 0f)
				return -0.5f * Mathf.Pow(2f, 10f * u) * wave;
			return 0.5f * Mathf.Pow(2f, -10f * u) * wave + 1f;
		}
	}

	class HOTweenRunner : MonoBehaviour
	{
		static HOTweenRunner runner;
		static readonly List<Tween> tweens = new List<Tween>();

		internal static void Add(Tween tween)
		{
			if(runner == null)
			{
				var go = new GameObject("HOTween");
				DontDestroyOnLoad(go);
				runner = go.AddComponent<HOTweenRunner>();
			}
			tweens.Add(tween);
		}

		void Update()
		{
			foreach(Tween tween in tweens.ToArray())
				if(tween.TargetGone || tween.Advance(Time.deltaTime))
					tweens.Remove(tween);
		}

		void OnDestroy()
		{
			tweens.Clear();
		}
	}
}
