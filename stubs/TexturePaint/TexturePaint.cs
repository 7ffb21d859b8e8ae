// Stand-in for the texture-paint package that PaintGroundTool uses: TexturePaintScript is the
// painter of a ground texture, TexturePaintInfluenceActor a brush. Nothing is drawn: the painter
// keeps every paint request it is given so that a run can read them.
using System.Collections.Generic;
using UnityEngine;

public class TexturePaintInfluenceActor : MonoBehaviour
{
}

public class TexturePaintScript : MonoBehaviour
{
	public struct Request
	{
		public TexturePaintInfluenceActor brush;
		public Vector3 position;
		public float strength;
		public int cap;
	}

	/// <summary>The paint requests given, oldest first.</summary>
	public readonly List<Request> requests = new List<Request>();

	public void Paint(TexturePaintInfluenceActor brush, Vector3 position, float strength, int cap)
	{
		requests.Add(new Request { brush = brush, position = position, strength = strength, cap = cap });
	}
}
