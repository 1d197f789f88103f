/*
 * Rasterises a map's graph into a biome-colour texture. The texture is a fixed 512 base times the
 * scale on each side and is first filled with magenta. Each center's corner polygon is then filled
 * with its biome colour, and Apply uploads the pixels.
 */
using System.Linq;
using UnityEngine;

namespace Assets.Map {
	public class MapTexture {
		private int _textureScale;

		public MapTexture(int textureScale) {
			this._textureScale = textureScale;
		}

		//biome colors
		public Texture2D AttachTexture(Assets.Map.Map map) {
			// For example, a scale of 2 gives a 1024 by 1024 texture.
			var width = 512 * this._textureScale;
			var height = 512 * this._textureScale;
			var texture2D = new Texture2D(width, height);

			// Magenta stays visible wherever no polygon covers a pixel.
			texture2D.SetPixels(Enumerable.Repeat(Color.magenta, width * height).ToArray());

			foreach (var center in map.Graph.centers) {
				// Each corner's y is shifted down by one before both axes are multiplied by the
				// scale.
				texture2D.FillPolygon(center.corners.Select(p => new Vector2(p.point.x * this._textureScale, (p.point.y - 1f) * this._textureScale)).ToArray(), BiomeProperties.Colors[center.biome]);
			}

			texture2D.Apply();
			return texture2D;
		}

		private void DrawLine(Texture2D texture, float x0, float y0, float x1, float y1, Color color) {
			// Coordinates are scaled, then truncated toward zero by the int casts.
			texture.DrawLine((int) (x0 * this._textureScale), (int) (y0 * this._textureScale), (int) (x1 * this._textureScale), (int) (y1 * this._textureScale), color);
		}
	}
}
