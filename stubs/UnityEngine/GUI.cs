// Stand-in for the Unity engine's immediate-mode GUI. Nothing is drawn: what a frame's OnGUI
// shows is kept in GUI.shown (texts and texture names) for a run to read, and a button answers true
// when the host has pressed a button of that text (Host.pressedButtons); a slider, when the host
// has dragged it (Host.sliderDrags).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter }

	public enum FontStyle { Normal, Bold }

	public class GUIStyleState
	{
		public Texture2D background;
	}

	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState();
		public GUIStyleState hover = new GUIStyleState();
		public GUIStyleState active = new GUIStyleState();
		public TextAnchor alignment;
		public FontStyle fontStyle;
	}

	public class GUIContent
	{
		public string text;
		public string tooltip;

		public GUIContent(string text, string tooltip)
		{
			this.text = text;
			this.tooltip = tooltip;
		}
	}

	public sealed class GUILayoutOption { }

	public class GUIText : Behaviour
	{
		public string text = "";
	}

	public class GUITexture : Behaviour { }

	public static class GUI
	{
		/// <summary>What OnGUI showed in the last frame: label texts and texture names.</summary>
		public static readonly List<string> shown = new List<string>();
		public static Color color = Color.white;
		public static int depth;

		public static void DrawTexture(Rect position, Texture image)
		{
			if(image != null)
				shown.Add(image.name);
		}

		public static void Label(Rect position, string text)
		{
			shown.Add(text);
		}

		public static void Label(Rect position, string text, GUIStyle style)
		{
			shown.Add(text);
		}

		public static bool Button(Rect position, string text)
		{
			shown.Add(text);
			return Host.pressedButtons.Contains(text);
		}
	}

	public static class GUILayout
	{
		static readonly Stack<Rect> areas = new Stack<Rect>();

		public static void BeginArea(Rect screenRect)
		{
			areas.Push(screenRect);
		}

		public static void EndArea()
		{
			areas.Pop();
		}

		public static void Label(string text, params GUILayoutOption[] options)
		{
			GUI.shown.Add(text);
		}

		internal static int sliders;

		// The slider answers the value the host dragged it to (Host.sliderDrags, by its order in the
		// frame), else the value it was given.
		public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options)
		{
			float dragged;
			if(Host.sliderDrags.TryGetValue(sliders++, out dragged))
				value = dragged;
			return Mathf.Clamp(value, Mathf.Min(leftValue, rightValue), Mathf.Max(leftValue, rightValue));
		}
	}

	public static class Gizmos
	{
		/// <summary>Lines drawn by OnDrawGizmos code.</summary>
		public static readonly List<KeyValuePair<Vector3, Vector3>> lines = new List<KeyValuePair<Vector3, Vector3>>();
		public static Color color = Color.white;

		public static void DrawLine(Vector3 from, Vector3 to)
		{
			lines.Add(new KeyValuePair<Vector3, Vector3>(from, to));
		}
	}

	public class AnimationCurve { }

	public class Gradient { }
}
