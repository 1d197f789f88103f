using System.Linq;
using Assets.Map;
using UnityEngine;
using Xunit;

public class MapTests
{
	// The map of a new game: every cell a closed polygon round its point, the preview painted with
	// no pixel left uncovered and each cell in its biome's colour, and another seed another map.
	[Fact]
	public void TheNewGamesMapCoversTheSquareAndPaintsEachCellInItsBiome()
	{
		TestGame.Start("77");
		Center[] cells = ProceduralMap.MapCenters;
		Texture2D texture = ProceduralMap.Instance.mapTexture;
		Assert.All(cells, c => Assert.True(c.PointInside(c.point.x, c.point.y), "cell " + c.index));
		Color32[] pixels = texture.GetPixels32();
		Assert.DoesNotContain((Color32)Color.magenta, pixels);
		// MapTexture lowers each corner by one unit, so a cell's point is painted one row lower.
		Assert.All(cells, c => Assert.Equal(BiomeProperties.Colors[c.biome], texture.GetPixel((int)c.point.x, (int)c.point.y - 1)));
		string first = string.Join(" ", cells.Select(c => c.point));
		Program.Quit();

		TestGame.NewGame("78");
		Assert.NotEqual(first, string.Join(" ", ProceduralMap.MapCenters.Select(c => c.point)));
		TestGame.End();
	}
}
