// Stand-in for the Unity engine's MonoBehaviour: coroutines and Invoke, run by Host's frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class YieldInstruction { }

	public class WaitForSeconds : YieldInstruction
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public class WaitForEndOfFrame : YieldInstruction { }

	public class Coroutine : YieldInstruction
	{
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal MonoBehaviour owner;
		internal string methodName;
		internal bool done;
		internal float waitUntil = -1f;
		internal bool waitEndOfFrame;
		internal object waitOn;
		internal int yieldFrame = -1;

		// Runs the routine until it yields something that has to be waited for.
		internal void Advance(bool endOfFrame)
		{
			if(done)
				return;
			if(waitEndOfFrame != endOfFrame)
				return;
			// What yielded in this frame (null, or seconds) resumes in a later one, as in the engine.
			if(!endOfFrame && yieldFrame == Host.frame)
				return;
			if(waitUntil >= 0f && Time.time < waitUntil)
				return;
			if(waitOn != null && !IsFinished(waitOn))
				return;
			waitUntil = -1f;
			waitEndOfFrame = false;
			waitOn = null;
			while(stack.Count > 0 && !done)
			{
				IEnumerator top = stack.Peek();
				if(!top.MoveNext())
				{
					stack.Pop();
					continue;
				}
				object y = top.Current;
				yieldFrame = Host.frame;
				if(y is WaitForSeconds)
				{
					waitUntil = Time.time + ((WaitForSeconds)y).seconds;
					return;
				}
				if(y is WaitForEndOfFrame)
				{
					waitEndOfFrame = true;
					return;
				}
				if(y is IEnumerator)
				{
					stack.Push((IEnumerator)y);
					continue;
				}
				if(y is Coroutine || y is WWW || y is AsyncOperation)
				{
					if(IsFinished(y))
						continue;
					waitOn = y;
					return;
				}
				return;
			}
			done = true;
		}

		static bool IsFinished(object y)
		{
			if(y is Coroutine)
				return ((Coroutine)y).done;
			if(y is WWW)
				return ((WWW)y).isDone;
			return ((AsyncOperation)y).isDone;
		}
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal List<Coroutine> coroutines = new List<Coroutine>();
		[NonSerialized] internal List<Invocation> invokes = new List<Invocation>();

		internal class Invocation
		{
			internal string method;
			internal float at;
			internal float repeat;
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Start(routine, null);
		}

		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			var m = Messages.Find(GetType(), methodName);
			if(m == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return Start((IEnumerator)Messages.Call(this, m, value), methodName);
		}

		Coroutine Start(IEnumerator routine, string methodName)
		{
			var c = new Coroutine { owner = this, methodName = methodName };
			c.stack.Push(routine);
			if(!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				c.done = true;
				return c;
			}
			coroutines.Add(c);
			c.Advance(false);
			return c;
		}

		public void StopCoroutine(string methodName)
		{
			foreach(Coroutine c in coroutines.Where(c => c.methodName == methodName).ToList())
				Stop(c);
		}

		public void StopCoroutine(IEnumerator routine)
		{
			foreach(Coroutine c in coroutines.Where(c => c.stack.Contains(routine)).ToList())
				Stop(c);
		}

		public void StopCoroutine(Coroutine routine)
		{
			if(routine != null)
				Stop(routine);
		}

		void Stop(Coroutine c)
		{
			c.done = true;
			coroutines.Remove(c);
		}

		public void StopAllCoroutines()
		{
			foreach(Coroutine c in coroutines.ToList())
				Stop(c);
		}

		public void Invoke(string methodName, float time)
		{
			invokes.Add(new Invocation { method = methodName, at = Time.time + time, repeat = -1f });
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			invokes.Add(new Invocation { method = methodName, at = Time.time + time, repeat = repeatRate });
		}

		internal void RunInvokes()
		{
			foreach(Invocation i in invokes.ToList())
			{
				if(destroyed || Time.time < i.at || !invokes.Contains(i))
					continue;
				if(i.repeat > 0f)
					i.at += i.repeat;
				else
					invokes.Remove(i);
				var m = Messages.Find(GetType(), i.method);
				// A method name that matches nothing is skipped silently here, while Unity logs an
				// error saying the method couldn't be called.
				if(m != null)
					Messages.Call(this, m, null);
			}
		}

		internal void RunCoroutines(bool endOfFrame)
		{
			foreach(Coroutine c in coroutines.ToList())
			{
				if(destroyed || c.done)
					continue;
				c.Advance(endOfFrame);
				if(c.done)
					coroutines.Remove(c);
			}
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}
	}
}
