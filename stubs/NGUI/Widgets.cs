// Stand-in for NGUI (widgets): labels, sprites, textures, atlases, panels and the root hold their state; nothing is drawn.
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	/// <summary>
	/// One side's anchor: a point at 'relative' across the target plus 'absolute' pixels.
	/// </summary>
	[System.Serializable]
	public class AnchorPoint
	{
		public Transform target;
		public float relative;
		public int absolute;

		public void Set(Transform target, float relative, float absolute)
		{
			this.target = target;
			this.relative = relative;
			this.absolute = Mathf.FloorToInt(absolute + 0.5f);
		}
	}

	public AnchorPoint leftAnchor = new AnchorPoint();
	public AnchorPoint rightAnchor = new AnchorPoint();
	public AnchorPoint bottomAnchor = new AnchorPoint();
	public AnchorPoint topAnchor = new AnchorPoint();

	public GameObject cachedGameObject
	{
		get { return gameObject; }
	}

	/// <summary>
	/// Receives the "UpdateAnchors" message; nothing is laid out on a screen here.
	/// </summary>
	public void UpdateAnchors()
	{
	}
}

public class UIWidget : UIRect
{
	public enum Pivot
	{
		Left,
		Center,
		Right,
	}

	public Color color = Color.white;
	public Pivot pivot = Pivot.Center;
	public int depth;
	public int width = 100;
	public int height = 100;

	public float alpha
	{
		get { return color.a; }
		set { color.a = value; }
	}

	/// <summary>
	/// No sprite here has a border.
	/// </summary>
	public Vector4 border
	{
		get { return Vector4.zero; }
	}

	public Vector2 localSize
	{
		get { return new Vector2(width, height); }
	}

	/// <summary>
	/// Bottom-left and top-right corners in the widget's own space, placed by the pivot (each pivot is halfway up).
	/// </summary>
	internal void GetLocalCorners(out Vector3 min, out Vector3 max)
	{
		float px = pivot == Pivot.Left ? 0f : (pivot == Pivot.Right ? 1f : 0.5f);
		min = new Vector3(-px * width, -0.5f * height, 0f);
		max = new Vector3(min.x + width, min.y + height, 0f);
	}

	/// <summary>
	/// Puts the widget on whole pixels: position rounded, scale one (its sign kept).
	/// </summary>
	public virtual void MakePixelPerfect()
	{
		Transform t = transform;
		t.localPosition = NGUITools.Round(t.localPosition);
		Vector3 s = t.localScale;
		t.localScale = new Vector3(s.x < 0f ? -1f : 1f, s.y < 0f ? -1f : 1f, 1f);
	}
}

public class UIBasicSprite : UIWidget
{
	public enum Flip
	{
		Nothing,
		Horizontally,
	}

	public Flip flip = Flip.Nothing;
	float mFillAmount = 1f;

	public float fillAmount
	{
		get { return mFillAmount; }
		set { mFillAmount = Mathf.Clamp01(value); }
	}
}

public class UISprite : UIBasicSprite
{
	public UIAtlas atlas;
	public string spriteName;

	/// <summary>
	/// The atlas entry is looked up each time, so there is no cache to reset.
	/// </summary>
	public void ResetSpriteCache()
	{
	}

	/// <summary>
	/// Also takes the size of the sprite in the atlas.
	/// </summary>
	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		UISpriteData sp = atlas != null ? atlas.GetSprite(spriteName) : null;
		if (sp != null)
		{
			width = sp.width;
			height = sp.height;
		}
	}
}

public class UITexture : UIBasicSprite
{
	public Texture mainTexture;
	public Rect uvRect = new Rect(0f, 0f, 1f, 1f);

	/// <summary>
	/// Also takes the size of the texture.
	/// </summary>
	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		if (mainTexture != null)
		{
			width = mainTexture.width;
			height = mainTexture.height;
		}
	}
}

public class UILabel : UIWidget
{
	static readonly Regex Markup = new Regex(@"\[(?:[0-9a-fA-F]{6}|[0-9a-fA-F]{8}|-|/?[bisu]|/?sub|/?sup|/?url[^\]]*)\]");

	public int fontSize = 16;
	string mText = string.Empty;

	public string text
	{
		get { return mText; }
		set { mText = value ?? string.Empty; }
	}

	/// <summary>
	/// An estimate of the printed text's size: glyphs half the font size wide, lines wrapped at the widget's width.
	/// </summary>
	public Vector2 printedSize
	{
		get
		{
			if (mText.Length == 0)
			{
				return Vector2.zero;
			}
			float glyph = fontSize * 0.5f;
			float w = 0f;
			int lines = 0;
			foreach (string line in Markup.Replace(mText, string.Empty).Split('\n'))
			{
				float lw = line.Length * glyph;
				int n = width > 0 && lw > width ? Mathf.CeilToInt(lw / width) : 1;
				w = Mathf.Max(w, n > 1 ? width : lw);
				lines += n;
			}
			return new Vector2(w, lines * fontSize);
		}
	}
}

[System.Serializable]
public class UISpriteData
{
	public string name;
	public int width;
	public int height;
}

public class UIAtlas : MonoBehaviour
{
	public List<UISpriteData> spriteList = new List<UISpriteData>();
	public UIAtlas replacement;

	/// <summary>
	/// The named sprite, from the replacement atlas where one is set; null if there is none.
	/// </summary>
	public UISpriteData GetSprite(string name)
	{
		if (replacement != null && replacement != this)
		{
			return replacement.GetSprite(name);
		}
		if (string.IsNullOrEmpty(name))
		{
			return null;
		}
		foreach (UISpriteData sp in spriteList)
		{
			if (sp != null && sp.name == name)
			{
				return sp;
			}
		}
		return null;
	}
}

public class UIPanel : UIRect
{
	public int depth;
}

public class UIRoot : MonoBehaviour
{
	public int minimumHeight = 320;
}
