using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Paints splat texture weights onto one terrain under the mouse, with a projector showing the
/// brush footprint.
/// </summary>
public class TerrainPainter : MonoBehaviour
{
	// NECESSARY REFERENCES

	/// <summary>
	/// The terrain to paint <para/>
	/// HOW TO ASSIGN:	Drag-and-Drop a terrain from the scene! [mandatory!]
	/// </summary>
	public Terrain terrain;

	private TerrainData m_terrainData;

	// OPTIONAL REFERENCES

	/// <summary>
	/// A set of textures that can be used as brush alpha textures (i.e. brush stencils). <para/>
	/// HOW TO ASSIGN:	Load some textures from disk into this array! [optional]
	/// </summary>
	public Texture2D[] brushes;

	/// <summary>
	/// Holds a reference to the brush projector (root of the corresponding prefab). <para/>
	/// HOW TO ASSIGN:	Drag-and-Drop the 'TerrainBrushProjector'-prefab from the project folder into the scene and onto this property! [optional]
	/// </summary>
	public GameObject brushProjectorGO;

	private Projector m_brushProjector;
	private Texture2D m_brushAlphaTexture;

	// EDITOR

	/// <summary>
	/// Index of the texture (splat prototype) that will be painted with the brush. HINT: This value is ONLY for editor use!
	/// </summary>
	public int tempTextureIndex;

	/// <summary>
	/// Value between [0, 1] to specify the strength of the brush. HINT: This value is ONLY for editor use!
	/// </summary>
	public float tempAmount = 1;

	/// <summary>
	/// Value between [0, 1] to specify the relative brush size. HINT: This value is ONLY for editor use!
	/// </summary>
	public float tempSize = 0.1f;

	// PRIVATE VARIABLES

	/// <summary>
	/// Index of the currently selected texture.
	/// </summary>
	private int m_selectedSplatPrototype = 0;

	/// <summary>
	/// Target value for the alpha map.
	/// </summary>
	private float m_targetRelativeValue = 1;

	/// <summary>
	/// Strength of the brush.
	/// </summary>
	private float m_amount = 0.1f;

	/// <summary>
	/// Relative size of the brush.
	/// </summary>
	private float m_size = 0.1f;

	/// <summary>
	/// The terrain's data.
	/// </summary>
	public TerrainData TerrainData
	{
		get { return m_terrainData; }
	}

	/// <summary>
	/// The brush projector.
	/// </summary>
	public Projector BrushProjector
	{
		get { return m_brushProjector; }
		set
		{
			m_brushProjector = value;

			// INFO: Create an instance to avoid leaking the material change to other instances!
			m_brushProjector.material = Instantiate(m_brushProjector.material);
		}
	}

	/// <summary>
	/// The alpha map to be used as the brush's stencil.
	/// </summary>
	public Texture2D BrushAlphaTexture
	{
		get { return m_brushAlphaTexture; }
		set
		{
			m_brushAlphaTexture = value;
			// The projector must be assigned before this setter runs, which is why Start sets
			// BrushProjector first.
			m_brushProjector.material.mainTexture = m_brushAlphaTexture;
		}
	}

	/// <summary>
	/// Index of the currently selected splat prototype (i.e. the texture with that you want to paint).
	/// </summary>
	public int SelectedSplatPrototype
	{
		get { return m_selectedSplatPrototype; }
		set { m_selectedSplatPrototype = value; }
	}

	/// <summary>
	/// Target value to be set for the alpha map.
	/// </summary>
	public float TargetRelativeValue
	{
		get { return m_targetRelativeValue; }
		set { m_targetRelativeValue = value; }
	}

	/// <summary>
	/// Brush strength. Keep in mind that painting happens over time!
	/// </summary>
	public float Amount
	{
		get { return m_amount; }
		set { m_amount = value; }
	}

	/// <summary>
	/// Relative size of the brush. Must be a value between [0,1]
	/// </summary>
	public float Size
	{
		get { return m_size; }
		set
		{
			m_size = value;
			// One heightmap cell as a fraction of the terrain, taken from the smaller axis; e.g. a
			// 513-wide heightmap gives 1/512.
			float resX = 1.0f / Mathf.Min((TerrainData.heightmapWidth - 1), (TerrainData.heightmapHeight - 1));
			// Rounds the size down to whole cells, so 0.1 on a 513 heightmap becomes 51/512, about
			// 0.0996; a value below one cell becomes zero.
			m_size = Mathf.Floor(m_size / resX) * resX;
		}
	}

	/// <summary>
	/// Called once at the beginning of the game.
	/// </summary>
	void Start()
	{
		// Terrain data must be cached first, because the Size setter called from Update reads it.
		m_terrainData = terrain.terrainData;
		BrushProjector = brushProjectorGO.GetComponent<Projector>();
		BrushAlphaTexture = brushes[0];
	}

	/// <summary>
	/// Called once per frame.
	/// </summary>
	void Update()
	{
		// INFO: When using the paint brush within the editor, we have to update our member variables according to the values in the panel!
		Size = tempSize;
		SelectedSplatPrototype = tempTextureIndex;
		Amount = tempAmount;

		RaycastHit hit;
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		// Only colliders on layer 8 are hit, so the terrain must sit on that layer for the brush
		// to follow the mouse.
		bool isHit = (Physics.Raycast(ray, out hit, float.MaxValue, 1 << 8));

		if (isHit)
		{
			UpdateBrushProjector(isHit, hit);
		}

		// PAINT
		if (isHit && Input.GetMouseButton(0))
		{
			// Scaling by deltaTime makes the paint rate frame-rate independent; at Amount 1 a
			// weight moves by about 8 per second, capped at the target.
			PaintTexture(SelectedSplatPrototype, Mathf.Abs(Amount) * Time.deltaTime * 8, TargetRelativeValue, BrushAlphaTexture, Size, GetRelativeLocalLocation(hit));
		}
	}

	/// <summary>
	/// Updates the position, size and aspect ratio of the brush projectors.
	/// </summary>
	/// <param name="p_isHit"></param>
	/// <param name="p_hitInfo"></param>
	private void UpdateBrushProjector(bool p_isHit, RaycastHit p_hitInfo)
	{
		if (p_isHit)
		{
			Vector3 terrainSize = TerrainData.size;
			Vector2 rayHit = GetRelativeLocalLocation(p_hitInfo);
			// The hit location stores the z fraction in x and the x fraction in y, so they are
			// swapped back when placing the projector in world space.
			BrushProjector.transform.position = new Vector3(p_hitInfo.transform.position.x + rayHit.y * terrainSize.x, p_hitInfo.point.y, p_hitInfo.transform.position.z + rayHit.x * terrainSize.z);
			// Orthographic size is half the projected height, so the footprint spans Size times
			// the terrain depth.
			BrushProjector.orthographicSize = (TerrainData.size.z * m_size) * 0.5f;
			BrushProjector.aspectRatio = TerrainData.size.x / TerrainData.size.z;
		}
		else
		{
			BrushProjector.orthographicSize = 0.0f;
			if (BrushProjector.transform.childCount > 0)
			{
				BrushProjector.transform.GetChild(0).gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Computes the relative local touch location (in [u,v]) for a given hit.
	/// </summary>
	/// <param name="hit">The hit.</param>
	/// <returns>[u,v] in [0,1]</returns>
	private Vector2 GetRelativeLocalLocation(RaycastHit hit)
	{
		// Assumes the hit object carries a Terrain component; any other layer-8 collider would
		// fail here.
		Terrain ter = hit.transform.gameObject.GetComponent<Terrain>();
		Vector3 terrainDimensions = ter.terrainData.size;
		Vector3 terrainLocationHit = hit.transform.InverseTransformPoint(hit.point);
		Vector2 relativeLocalHitPoint = Vector2.zero;
		// x holds the fraction along terrain z and y along terrain x, matching the row-then-column
		// order of the alpha map.
		relativeLocalHitPoint.x = terrainLocationHit.z / terrainDimensions.z;
		relativeLocalHitPoint.y = terrainLocationHit.x / terrainDimensions.x;

		// GET MOUSE POSITION RELATIVE TO TERRAIN
		float resX = 1.0f / (ter.terrainData.heightmapWidth - 1);
		float resY = 1.0f / (ter.terrainData.heightmapHeight - 1);

		// SNAP TO GRID
		relativeLocalHitPoint.x = Mathf.Round(relativeLocalHitPoint.x / resX) * resX;
		relativeLocalHitPoint.y = Mathf.Round(relativeLocalHitPoint.y / resY) * resY;

		return relativeLocalHitPoint;
	}

	/// <summary>
	/// Paints the texture.
	/// </summary>
	/// <param name="p_splatPrototypeIndex">Index of the splat prototype (of interest).</param>
	/// <param name="p_delta">Delta.</param>
	/// <param name="p_targetValue">Target value.</param>
	/// <param name="p_alphaBrushTexture">The alpha brush texture.</param>
	/// <param name="p_relativeBrushSize">Size of the relative brush.</param>
	/// <param name="p_relativeLocalLocation">The relative local location.</param>
	public void PaintTexture(int p_splatPrototypeIndex, float p_delta, float p_targetValue, Texture2D p_alphaBrushTexture, float p_relativeBrushSize, Vector2 p_relativeLocalLocation)
	{
		// GET MAPS
		float[,,] alphaMap;
		int minZIdx;
		int maxZIdx;
		int minXIdx;
		int maxXIdx;
		float relX;
		float relY;

		float maxX = m_terrainData.alphamapWidth - 1;
		float maxY = m_terrainData.alphamapHeight - 1;

		GetAffectedAreaInternal(p_alphaBrushTexture, p_relativeBrushSize, p_relativeLocalLocation, maxX, maxY, out minZIdx, out maxZIdx, out minXIdx, out maxXIdx, out relX, out relY);
		// Only the rectangle under the brush is read and written back, keeping each stroke's cost
		// tied to brush size.
		alphaMap = m_terrainData.GetAlphamaps(minXIdx, minZIdx, maxXIdx - minXIdx + 1, maxZIdx - minZIdx + 1);

		// PAINT
		int relainMapZMax = Mathf.Min(maxZIdx - minZIdx, alphaMap.GetLength(0) - 1);
		int relainMapXMax = Mathf.Min(maxXIdx - minXIdx, alphaMap.GetLength(1) - 1);
		int splatPrototypeMax = alphaMap.GetLength(2) - 1;
		for (int y = 0; y <= relainMapZMax; y++)
		{
			for (int x = 0; x <= relainMapXMax; x++)
			{
				float oldValue;
				float delta;
				float sign;
				float deltaScaled;

				oldValue = alphaMap[y, x, p_splatPrototypeIndex];
				// Cells already within 0.0001 of the target are skipped, which also avoids
				// renormalising untouched cells.
				if (Mathf.Abs(oldValue - p_targetValue) > 0.0001f)
				{
					sign = Mathf.Sign(p_targetValue - oldValue);
					// Brush-space coordinates come from the cell's offset from the brush's minimum
					// corner divided by brush size, so the stencil spans the footprint once.
					float alphaValue = p_alphaBrushTexture.GetPixelBilinear(((x + minXIdx) / maxY - relY) / p_relativeBrushSize, ((y + minZIdx) / maxX - relX) / p_relativeBrushSize).a;
					deltaScaled = p_delta * sign * alphaValue;
					delta = p_delta * sign;

					// If the step would cross the target the sign flips, so the value is set
					// exactly to the target instead of oscillating.
					if (sign != Mathf.Sign(p_targetValue - (oldValue + deltaScaled)))
					{
						alphaMap[y, x, p_splatPrototypeIndex] = p_targetValue; // overshoot check
					}
					else
					{
						alphaMap[y, x, p_splatPrototypeIndex] += deltaScaled;
					}

					// normalize other splat prototypes to preserve "alpha" sum
					float sum = 0.0f;
					// calculate sum
					for (int k = 0; k <= splatPrototypeMax; k++)
					{
						sum += alphaMap[y, x, k];
					}

					// normalize
					for (int k = 0; k <= splatPrototypeMax; k++)
					{
						// A sum of zero would yield NaN weights; this needs at least one layer to
						// be nonzero.
						alphaMap[y, x, k] /= sum;
					}
				}
			}
		}

		// STORE RESULTING (ALPHA) MAP IN TERRAIN
		m_terrainData.SetAlphamaps(minXIdx, minZIdx, alphaMap);
	}

	/// <summary>
	/// Computes the relative local area of interest.
	/// </summary>
	/// <param name="p_alphaBrushTexture">The alpha brush texture.</param>
	/// <param name="p_relativeBrushSize">Size of the relative brush.</param>
	/// <param name="p_relativeLocalLocation">The relative local location.</param>
	/// <param name="p_maxX">The maximum value of x.</param>
	/// <param name="p_maxY">The maximum value of y.</param>
	/// <param name="o_minX">The minimum value of x.</param>
	/// <param name="o_maxX">The maximum value of X.</param>
	/// <param name="o_minY">The minimum value of y.</param>
	/// <param name="o_maxY">The maximum value of y.</param>
	/// <param name="o_relBrushMinX">The relative brush minimum x.</param>
	/// <param name="o_relBrushMinY">The relative brush minimum y.</param>
	private void GetAffectedAreaInternal(Texture2D p_alphaBrushTexture, float p_relativeBrushSize, Vector2 p_relativeLocalLocation, float p_maxX, float p_maxY, out int o_minX, out int o_maxX, out int o_minY, out int o_maxY, out float o_relBrushMinX, out float o_relBrushMinY)
	{
		o_minX = 0;
		o_maxX = 0;
		o_minY = 0;
		o_maxY = 0;
		// Brush bounds are relative fractions centred on the location, so a brush at an edge
		// extends past [0,1] before clamping.
		o_relBrushMinX = p_relativeLocalLocation.x - p_relativeBrushSize * 0.5f;
		float relBrushMaxX = p_relativeLocalLocation.x + p_relativeBrushSize * 0.5f;
		o_relBrushMinY = p_relativeLocalLocation.y - p_relativeBrushSize * 0.5f;
		float relBrushMaxY = p_relativeLocalLocation.y + p_relativeBrushSize * 0.5f;

		// INPUT PARAMETERS CHECK
		if (p_alphaBrushTexture == null)
		{
			Debug.LogError("LE_TerrainManager: Parameter '" + "p_alphaBrushTexture" + "' is null!");
			// On invalid input all indices stay zero, so the caller still edits the single cell at
			// the origin.
			return;
		}
		if (p_relativeBrushSize != Mathf.Clamp01(p_relativeBrushSize))
		{
			Debug.LogError("LE_TerrainManager: Parameter '" + "p_relativeBrushSize" + "' is out of bounds expected range [0,1], but was '" + p_relativeBrushSize + "'!");
			return;
		}
		if (p_relativeLocalLocation.x != Mathf.Clamp01(p_relativeLocalLocation.x) ||
			p_relativeLocalLocation.y != Mathf.Clamp01(p_relativeLocalLocation.y))
		{
			Debug.LogError("LE_TerrainManager: Parameter '" + "p_relativeLocalLocation" + "' is out of bounds expected range ([0,1],[0,1]), but was '" + p_relativeLocalLocation + "'!");
			return;
		}

		// [MIN, MAX]
		o_minX = Mathf.Clamp(Mathf.FloorToInt(p_maxX * o_relBrushMinX), 0, (int)p_maxX);
		o_maxX = Mathf.Clamp(Mathf.CeilToInt(p_maxX * relBrushMaxX), 0, (int)p_maxX);
		o_minY = Mathf.Clamp(Mathf.FloorToInt(p_maxY * o_relBrushMinY), 0, (int)p_maxY);
		o_maxY = Mathf.Clamp(Mathf.CeilToInt(p_maxY * relBrushMaxY), 0, (int)p_maxY);
	}

	void OnGUI()
	{
	}
}
