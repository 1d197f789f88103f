/*
 * Reads the active terrain's texture blend weights at a world position and finds the texture with
 * the largest weight. GetMainTexture calls GetTextureMix, which maps the position's x and z onto a
 * single alphamap cell.
 */
using UnityEngine;

namespace GameUtils {
public class TerrainUtils {

	public TerrainUtils() {

	}

	public static float[] GetTextureMix(Vector3 WorldPos) {
		Terrain terrain = Terrain.activeTerrain;
		TerrainData terrainData = terrain.terrainData;
		// Example: a terrain at x=0 that is 100 wide with an alphamap width of 512 maps world x=50
		// to cell 256. The cast truncates toward zero.
		int posX = (int)(((WorldPos.x-terrain.transform.position.x) / terrainData.size.x) * terrainData.alphamapWidth);
		int posZ = (int)(((WorldPos.z-terrain.transform.position.z) / terrainData.size.z) * terrainData.alphamapHeight);
		float[, , ] splatmapData = terrainData.GetAlphamaps (posX, posZ, 1, 1);
		float[] cellMix = new float[splatmapData.GetUpperBound (2) + 1];

		for (int textureCount = 0; textureCount < cellMix.Length; textureCount++) {
			cellMix [textureCount] = splatmapData [0, 0, textureCount];
		}
		return cellMix;
	}

	public static int GetMainTexture(Vector3 WorldPos) {
		float[] mix = GetTextureMix(WorldPos);
		float maxMix = 0;
		int maxIndex = 0;

		for (int texIndex = 0; texIndex < mix.Length; texIndex++) {
			// The strict comparison keeps the lowest index on ties, and returns 0 if all weights
			// are zero.
			if (mix[texIndex] > maxMix) {
				maxIndex = texIndex;
				maxMix = mix[texIndex];
			}
		}
		return maxIndex;
	}
}
}
