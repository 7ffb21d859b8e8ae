// Stand-in for the Unity engine's Java bridge (AndroidJavaClass / AndroidJavaObject). The only Java
// the game reaches is com.unity3d.player.UnityPlayer's static currentActivity, and that activity is
// a billing stand-in: ShowPayUI answers every payment unpaid, by the game's own callback, the message
// ShowMessgae with a result code ("0" paid, "1" not paid), sent as the Java side's UnitySendMessage
// would send it. Only tests can make it answer paid (BillingActivity.answerPaid; the stand-in's
// internals are visible to Game.Tests alone).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Game.Tests")]

namespace UnityEngine
{
	public class AndroidJavaException : Exception
	{
		public AndroidJavaException(string message) : base(message) { }
	}

	public class AndroidJavaObject
	{
		internal readonly string className;

		internal AndroidJavaObject(string className)
		{
			this.className = className;
		}

		public void Call(string methodName, params object[] args)
		{
			if(className == BillingActivity.ClassName && methodName == "ShowPayUI")
			{
				BillingActivity.ShowPayUI(Convert.ToSingle(args[0]));
				return;
			}
			throw new AndroidJavaException("java.lang.NoSuchMethodError: no method " + methodName + " in " + className);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		const string UnityPlayer = "com.unity3d.player.UnityPlayer";

		public AndroidJavaClass(string className) : base(className)
		{
			if(className != UnityPlayer)
				throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
		}

		public T GetStatic<T>(string fieldName)
		{
			if(fieldName == "currentActivity" && typeof(T) == typeof(AndroidJavaObject))
				return (T)(object)new AndroidJavaObject(BillingActivity.ClassName);
			throw new AndroidJavaException("java.lang.NoSuchFieldError: no field " + fieldName + " in " + className);
		}
	}

	// The game's activity as far as the game calls it: the payment window.
	internal static class BillingActivity
	{
		internal const string ClassName = "com.unity3d.player.UnityPlayerActivity";
		const string Callback = "ShowMessgae";

		/// <summary>Set by tests only: true makes ShowPayUI answer paid. Host.Reset clears it.</summary>
		internal static bool answerPaid;

		/// <summary>The amounts that ShowPayUI was asked for, in order. Host.Reset clears them.</summary>
		internal static readonly List<float> requests = new List<float>();

		// The Java side names the receiving object, which the project does not hold; the answer goes
		// to the active object whose script receives the callback.
		internal static void ShowPayUI(float money)
		{
			requests.Add(money);
			string code = answerPaid ? "0" : "1";
			GameObject receiver = Host.objects.FirstOrDefault(g => g.activeInHierarchy
				&& g.components.Any(c => c is MonoBehaviour && !c.destroyed && Messages.Find(c.GetType(), Callback) != null));
			if(receiver == null)
			{
				Debug.LogError("UnitySendMessage: no object receives " + Callback);
				return;
			}
			receiver.SendMessage(Callback, code);
		}

		internal static void Reset()
		{
			answerPaid = false;
			requests.Clear();
		}
	}
}
