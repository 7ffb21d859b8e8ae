// Stand-in for the Unity engine's Input: the mouse, touches, scroll wheel and keys that Host feeds in.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode { None, Escape }

	public static class Input
	{
		struct Press
		{
			internal Vector2 position;
			internal int button;
			internal bool down;
		}

		static readonly List<Press> queued = new List<Press>();
		internal static readonly List<KeyCode> keysQueued = new List<KeyCode>();
		static readonly bool[] held = new bool[3];
		static readonly bool[] down = new bool[3];
		static readonly bool[] up = new bool[3];
		static readonly List<KeyCode> keysDown = new List<KeyCode>();
		internal static float scrollQueued;
		static float scroll;

		public static Vector3 mousePosition;

		internal static void Queue(Vector2 position, int button, bool isDown)
		{
			queued.Add(new Press { position = position, button = button, down = isDown });
		}

		internal static void BeginFrame()
		{
			for(int i = 0; i < 3; i++)
				down[i] = up[i] = false;
			foreach(Press p in queued)
			{
				mousePosition = p.position;
				if(p.down)
					down[p.button] = held[p.button] = true;
				else
				{
					up[p.button] = true;
					held[p.button] = false;
				}
			}
			queued.Clear();
			scroll = scrollQueued;
			scrollQueued = 0f;
			keysDown.Clear();
			keysDown.AddRange(keysQueued);
			keysQueued.Clear();
		}

		internal static void Reset()
		{
			queued.Clear();
			keysQueued.Clear();
			keysDown.Clear();
			for(int i = 0; i < 3; i++)
				held[i] = down[i] = up[i] = false;
			scrollQueued = scroll = 0f;
			mousePosition = Vector3.zero;
		}

		public static bool GetMouseButtonDown(int button)
		{
			return down[button];
		}

		public static bool GetMouseButtonUp(int button)
		{
			return up[button];
		}

		public static bool GetMouseButton(int button)
		{
			return held[button];
		}

		// Only the scroll wheel's axis is set up; the engine throws for an axis it does not know.
		public static float GetAxis(string axisName)
		{
			if(axisName != "Mouse ScrollWheel")
				throw new ArgumentException("Input Axis " + axisName + " is not setup.");
			return scroll;
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return keysDown.Contains(key);
		}

		// A held left button is the one finger on the screen.
		public static int touchCount
		{
			get { return held[0] || down[0] ? 1 : 0; }
		}
	}
}
