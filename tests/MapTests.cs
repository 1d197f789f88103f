using System.Collections.Generic;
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
		// A terrain whose left and right edges are all under water still gets its track.
		TerrainData data = Terrain.activeTerrain.terrainData;
		float[,] heights = data.GetHeights(0, 0, data.heightmapResolution, data.heightmapResolution);
		for (int z = 0; z < data.heightmapResolution; z++)
		{
			heights[z, 0] = heights[z, data.heightmapResolution - 1] = 0f;
		}
		data.SetHeights(0, 0, heights);
		TrainTrackGenerator.GenerateTrack();
		Assert.NotNull(TrainTrackGenerator.FirstTrack);
		Program.Quit();

		TestGame.NewGame("78");
		Assert.NotEqual(first, string.Join(" ", ProceduralMap.MapCenters.Select(c => c.point)));
		TestGame.End();
	}

	// A map whose mountains carry mines: the mountains in their biome's cells, each with a coal
	// and a gold mine, and over each placed mine its type's icon, which names the mine.
	[Fact]
	public void TheMapsMountainsCarryMinesWithTheirIcons()
	{
		NatureType type = null;
		FarmScene.Start(() =>
		{
			type = FarmScene.Mountains();
		});
		List<CellObject2> mountains = ClusterManager2.cachedCellObjects.Where(c => c.gameType == type).ToList();
		Assert.NotEmpty(mountains);
		Assert.All(mountains, c => Assert.Equal(Biome.Desert, c.biom));
		Assert.All(mountains, c => Assert.Equal(new int[] { (int)MineType.Coal, (int)MineType.Gold }, new int[] { c.fillAmounts[0], c.fillAmounts[2] }.OrderBy(t => t)));
		MountainMine[] mines = mountains.Where(c => c.gameEntity != null).SelectMany(c => ((Mountain)c.gameEntity).mines).ToArray();
		Assert.NotEmpty(mines);
		MineIconTooltip[] icons = Object.FindObjectsOfType<MineIconTooltip>();
		Assert.Equal(mines.OrderBy(m => m.GetInstanceID()), icons.Select(i => i.mine).OrderBy(m => m.GetInstanceID()));
		Assert.All(icons, i => Assert.StartsWith(i.mine.type + "Spawn", i.name));
		Assert.All(icons, i => Assert.Equal(new Vector3(i.mine.transform.position.x, i.mine.iconHeight, i.mine.transform.position.z), i.transform.position));
		TestGame.End();
	}
}
