/*
 * Holds a Rect built from a given position and size.
 */
using UnityEngine;

public class LTRect
{
	public LTRect(float x, float y, float width, float height)
	{
		this.rect = new Rect(x, y, width, height);
	}

	public Rect rect;
}
