// Stand-in for the Unity engine (UnityEngine): textures: Texture2D pixels held for real, render textures hold nothing drawn.
using System;

namespace UnityEngine
{
	public enum TextureFormat
	{
		RGBA32 = 4,
		ARGB32 = 5
	}

	public enum FilterMode
	{
		Point = 0,
		Bilinear = 1
	}

	public enum TextureWrapMode
	{
		Repeat = 0,
		Clamp = 1
	}

	public enum RenderTextureFormat
	{
		ARGB32 = 0
	}

	public enum RenderTextureReadWrite
	{
		Linear = 1
	}

	public class Texture : Object
	{
		internal int m_Width;
		internal int m_Height;

		public int width
		{
			get { return m_Width; }
		}

		public int height
		{
			get { return m_Height; }
		}

		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;

		public TextureWrapMode wrapMode { get; set; }
	}

	public class Texture2D : Texture
	{
		// Row by row from the bottom row up, as Unity orders pixels; made on first write.
		Color32[] m_Pixels;
		readonly TextureFormat m_Format;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
		{
		}

		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
		{
			m_Width = width;
			m_Height = height;
			m_Format = textureFormat;
		}

		Color32[] Pixels
		{
			get
			{
				if (m_Pixels == null)
				{
					m_Pixels = new Color32[m_Width * m_Height];
				}
				return m_Pixels;
			}
		}

		// A coordinate out of range is repeated or clamped by the wrap mode, as Unity does.
		int Wrap(int v, int size)
		{
			if (wrapMode == TextureWrapMode.Clamp)
			{
				return v < 0 ? 0 : (v >= size ? size - 1 : v);
			}
			v %= size;
			return v < 0 ? v + size : v;
		}

		public Color GetPixel(int x, int y)
		{
			if (m_Pixels == null || m_Width == 0 || m_Height == 0)
			{
				return Color.clear;
			}
			return m_Pixels[Wrap(y, m_Height) * m_Width + Wrap(x, m_Width)];
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (m_Width == 0 || m_Height == 0)
			{
				return;
			}
			Pixels[Wrap(y, m_Height) * m_Width + Wrap(x, m_Width)] = color;
		}

		// Bilinear sample at normalized coordinates, texel centres at (i + 0.5) / size.
		public Color GetPixelBilinear(float u, float v)
		{
			float fx = u * m_Width - 0.5f;
			float fy = v * m_Height - 0.5f;
			int x0 = (int)Math.Floor(fx);
			int y0 = (int)Math.Floor(fy);
			float tx = fx - x0;
			float ty = fy - y0;
			Color bottom = Color.Lerp(GetPixel(x0, y0), GetPixel(x0 + 1, y0), tx);
			Color top = Color.Lerp(GetPixel(x0, y0 + 1), GetPixel(x0 + 1, y0 + 1), tx);
			return Color.Lerp(bottom, top, ty);
		}

		public Color32[] GetPixels32()
		{
			return (Color32[])Pixels.Clone();
		}

		public void SetPixels32(Color32[] colors)
		{
			CheckLength(colors.Length);
			Color32[] pixels = Pixels;
			Array.Copy(colors, pixels, pixels.Length);
		}

		public void SetPixels(Color[] colors)
		{
			CheckLength(colors.Length);
			Color32[] pixels = Pixels;
			for (int i = 0; i < pixels.Length; i++)
			{
				pixels[i] = colors[i];
			}
		}

		void CheckLength(int length)
		{
			if (length < m_Width * m_Height)
			{
				throw new ArgumentException("Array size must be at least width*height");
			}
		}

		// Uploading to the graphics card: nothing to do, the pixels are already held.
		public void Apply()
		{
		}

		// The pixels as the format lays them out in memory: 4 bytes each, RGBA or ARGB.
		public byte[] GetRawTextureData()
		{
			byte[] data = new byte[m_Width * m_Height * 4];
			if (m_Pixels == null)
			{
				return data;
			}
			Color32[] pixels = m_Pixels;
			for (int i = 0, j = 0; i < pixels.Length; i++, j += 4)
			{
				Color32 c = pixels[i];
				if (m_Format == TextureFormat.ARGB32)
				{
					data[j] = c.a; data[j + 1] = c.r; data[j + 2] = c.g; data[j + 3] = c.b;
				}
				else
				{
					data[j] = c.r; data[j + 1] = c.g; data[j + 2] = c.b; data[j + 3] = c.a;
				}
			}
			return data;
		}

		public void LoadRawTextureData(byte[] data)
		{
			Color32[] pixels = Pixels;
			if (data.Length < pixels.Length * 4)
			{
				throw new ArgumentException("LoadRawTextureData: not enough data provided (will result in overread).");
			}
			for (int i = 0, j = 0; i < pixels.Length; i++, j += 4)
			{
				pixels[i] = m_Format == TextureFormat.ARGB32
					? new Color32(data[j + 1], data[j + 2], data[j + 3], data[j])
					: new Color32(data[j], data[j + 1], data[j + 2], data[j + 3]);
			}
		}

		// Reads the active render target into the texture. Nothing is ever drawn into a render
		// target here, so the area read comes back cleared to (0, 0, 0, 0).
		public void ReadPixels(Rect source, int destX, int destY)
		{
			if (m_Pixels == null)
			{
				return;
			}
			int w = (int)source.width;
			int h = (int)source.height;
			for (int y = Math.Max(destY, 0); y < Math.Min(destY + h, m_Height); y++)
			{
				for (int x = Math.Max(destX, 0); x < Math.Min(destX + w, m_Width); x++)
				{
					m_Pixels[y * m_Width + x] = new Color32(0, 0, 0, 0);
				}
			}
		}
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active { get; set; }

		public RenderTexture(int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite readWrite)
		{
			m_Width = width;
			m_Height = height;
		}
	}
}
