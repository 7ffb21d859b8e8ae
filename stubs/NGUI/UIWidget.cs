// Stand-in for NGUI's widgets (UIWidget, UILabel, UISprite, UITexture) and its sprite atlas
// (UIAtlas). Nothing is drawn: a widget keeps what it shows (text, sprite, fill, colour, depth) so
// that a run can read it. MakePixelPerfect sizes a widget to the pixels of its image.
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public int depth;
}

public class UILabel : UIWidget
{
	public string text = "";
}

public class UISprite : UIWidget
{
	public UIAtlas atlas;
	public string spriteName;
	float fill = 1f;

	/// <summary>Part of the sprite shown, from 0 (none) to 1 (all).</summary>
	public float fillAmount
	{
		get { return fill; }
		set { fill = Mathf.Clamp01(value); }
	}

	/// <summary>Scales the sprite to the size its atlas gives the sprite of this name.</summary>
	public void MakePixelPerfect()
	{
		UIAtlas.Sprite sprite = atlas != null ? atlas.GetSprite(spriteName) : null;
		if(sprite != null)
			transform.localScale = new Vector3(sprite.width, sprite.height, 1f);
	}
}

public class UITexture : UIWidget
{
	public Texture mainTexture;

	/// <summary>Scales the widget to the size of its texture.</summary>
	public void MakePixelPerfect()
	{
		if(mainTexture != null)
			transform.localScale = new Vector3(mainTexture.width, mainTexture.height, 1f);
	}
}

/// <summary>A sheet of sprites, each known by name with its size in pixels.</summary>
public class UIAtlas : MonoBehaviour
{
	[System.Serializable]
	public class Sprite
	{
		public string name;
		public int width;
		public int height;
	}

	public List<Sprite> spriteList = new List<Sprite>();

	internal Sprite GetSprite(string name)
	{
		return spriteList.Find(s => s.name == name);
	}
}
