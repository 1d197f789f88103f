using System.Globalization;
using UnityEngine;

namespace GameUtils {
public static class ColorUtils {

	/// <summary>
	/// A new texture with the pixels mirrored left to right (column x becomes width - 1 - x).
	/// Together with three RotateMatrix turns this transposes the image, which maps the map
	/// graph's texture onto the world's x and z.
	/// </summary>
	public static Texture2D FlipTexture(Texture2D original) {
		int width = original.width;
		int height = original.height;
		Color32[] source = original.GetPixels32();
		Color32[] flipped = new Color32[source.Length];
		for (int y = 0; y < height; y++) {
			for (int x = 0; x < width; x++) {
				flipped[y * width + (width - 1 - x)] = source[y * width + x];
			}
		}
		Texture2D result = new Texture2D(width, height);
		result.SetPixels32(flipped);
		result.Apply();
		return result;
	}

	/// <summary>
	/// The n by n pixels (rows from the bottom up) turned a quarter counter-clockwise: the pixel at
	/// column x, row y moves to column n - 1 - y, row x.
	/// </summary>
	public static Color32[] RotateMatrix(Color32[] matrix, int n) {
		Color32[] result = new Color32[n * n];
		for (int y = 0; y < n; y++) {
			for (int x = 0; x < n; x++) {
				result[x * n + (n - 1 - y)] = matrix[y * n + x];
			}
		}
		return result;
	}

	/// <summary>
	/// A new texture of the same size with the image turned about its centre by the angle in
	/// degrees, counter-clockwise for a positive angle (x right, y up), so that an angle of minus
	/// a yaw turns the image as the yaw turns the world seen from above. Each pixel takes its
	/// nearest source pixel; pixels whose source lies outside the image are transparent.
	/// </summary>
	public static Texture2D RotateImage(Texture2D original, int angle) {
		int width = original.width;
		int height = original.height;
		Color32[] source = original.GetPixels32();
		Color32[] rotated = new Color32[source.Length];
		float rad = angle * Mathf.Deg2Rad;
		float cos = Mathf.Cos(rad);
		float sin = Mathf.Sin(rad);
		float cx = (width - 1) * 0.5f;
		float cy = (height - 1) * 0.5f;
		for (int y = 0; y < height; y++) {
			for (int x = 0; x < width; x++) {
				// Turning the target pixel back by the angle finds where it comes from.
				float dx = x - cx;
				float dy = y - cy;
				int sx = Mathf.RoundToInt(cx + dx * cos + dy * sin);
				int sy = Mathf.RoundToInt(cy - dx * sin + dy * cos);
				if (sx >= 0 && sx < width && sy >= 0 && sy < height) {
					rotated[y * width + x] = source[sy * width + sx];
				} else {
					rotated[y * width + x] = new Color32(0, 0, 0, 0);
				}
			}
		}
		Texture2D result = new Texture2D(width, height);
		result.SetPixels32(rotated);
		result.Apply();
		return result;
	}

	/// <summary>
	/// The colour of a hex string "RRGGBB" or "RRGGBBAA", with or without a leading '#'; without
	/// alpha it is opaque.
	/// </summary>
	public static Color HexToColor(string hex) {
		hex = hex.TrimStart('#');
		byte r = byte.Parse(hex.Substring(0, 2), NumberStyles.HexNumber);
		byte g = byte.Parse(hex.Substring(2, 2), NumberStyles.HexNumber);
		byte b = byte.Parse(hex.Substring(4, 2), NumberStyles.HexNumber);
		byte a = hex.Length >= 8 ? byte.Parse(hex.Substring(6, 2), NumberStyles.HexNumber) : (byte)255;
		return new Color32(r, g, b, a);
	}
}
}
