using System.Collections.Generic;
using UnityEngine;

namespace Assets.Map
{
	/// <summary>
	/// The colour MapTexture paints each biome with. Whole 0..255 channels, so a colour read back
	/// from the texture equals the one given here.
	/// </summary>
	public static class BiomeProperties
	{
		public static readonly Dictionary<Biome, Color> Colors = new Dictionary<Biome, Color>
		{
			{ Biome.Ocean, Rgb(54, 84, 120) },
			{ Biome.Marsh, Rgb(96, 112, 78) },
			{ Biome.Ice, Rgb(200, 218, 226) },
			{ Biome.Lake, Rgb(72, 110, 148) },
			{ Biome.Beach, Rgb(214, 196, 150) },
			{ Biome.Snow, Rgb(238, 238, 234) },
			{ Biome.Bare, Rgb(150, 138, 120) },
			{ Biome.Grassland, Rgb(150, 160, 90) },
			{ Biome.Forest, Rgb(70, 100, 55) },
			{ Biome.PastureLand, Rgb(178, 170, 104) },
			{ Biome.Desert, Rgb(210, 180, 125) }
		};

		private static Color Rgb(int r, int g, int b)
		{
			return new Color(r / 255f, g / 255f, b / 255f);
		}
	}
}
