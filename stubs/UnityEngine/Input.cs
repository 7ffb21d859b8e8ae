// Stand-in for the Unity engine's Input: the mouse, touches and keys that Host feeds in.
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
