/*
 * Placement ghost for a mill that must straddle a terrain height edge. Each frame it samples
 * terrain height under three probe transforms: probes 1 and 2 must lie below 9.98 and probe 3 at
 * or above it. CanBuild combines those flags with its own area, city, obstacle, snap and map
 * bounds checks. Starting the build removes fish swarms inside the footprint, and a fish-block
 * tooltip takes over while fishObstacles is above zero.
 */
using UnityEngine;
using GameUtils;

public class GhostWatermill : GhostBuilding
{
	public Transform positionCheck1Transform;
	public Transform positionCheck2Transform;
	public Transform positionCheck3Transform;

	public bool positionCheck1;
	public bool positionCheck2;
	public bool positionCheck3;

	public float p1;
	public float p2;
	public int fishObstacles;

	/// <summary>
	/// Performs every check here in place of calling base.CanBuild, then adds the three probe
	/// flags.
	/// </summary>
	protected override bool CanBuild () {
		if ( !this.BuildingType.isBuildable() ) {
			return false;
		}
		
		if ( insideCity == null ) {
			return false;
		}
		
		if ( !CornerInPolygon() ) {
			return false;
		}

		if ( obstacleCount > 0 ) {
			return false;
		}

		// The nested if fails only when snapping is required and nothing is currently snapped.
		if ( buildOnlyIfSnapped )
		if (WorldEventHandler.EntitySnaped.Get() == null) {
			return false;
		}
		var boundsCenter = CachedTransform.position + BuildArea.center;
		// Requires the footprint, projected onto the XZ plane, to lie inside the procedural map's
		// rectangle.
		if (!VectorUtils.RectAInRectB2D(new Vector2(boundsCenter.x,boundsCenter.z), new Vector2(BuildArea.size.x,BuildArea.size.z),ProceduralMap.Instance.Center2D, ProceduralMap.Instance.TerrainSize)) 
			return false;



		if (!positionCheck1 || !positionCheck2)
			return false;

		if (!positionCheck3)
			return false;
		
		return true;
	}

	/// <summary>
	/// Always reports no corner in water for this ghost.
	/// </summary>
	protected override bool CornerInWater () {
		return false;
	}

	protected virtual bool CanStart_Build () {
		if ( !CanBuild() ) {
			return false;
		}
		
		return true;
	}

	protected override void Update () {
		base.Update();
		// The tint uses the probe flags from the previous frame, because they are refreshed below
		// only after it is chosen.
		if ( CanBuild() ) {
			ToGrantColors();
		} else {
			ToDenyColors();
		}

		if (Terrain.activeTerrain.SampleHeight(positionCheck1Transform.position) < 9.98f) {
			positionCheck1 = true;
		} else {
			positionCheck1 = false;
		}
		if (Terrain.activeTerrain.SampleHeight(positionCheck2Transform.position) < 9.98f) {
			positionCheck2 = true;
		} else {
			positionCheck2 = false;
		}

		// The third probe uses the opposite test, at or above 9.98, so the footprint must span
		// both heights.
		if (Terrain.activeTerrain.SampleHeight(positionCheck3Transform.position) >= 9.98f) {
			positionCheck3 = true;
		} else {
			positionCheck3 = false;
		}

		// p1 and p2 only record the raw heights; CanBuild never reads them.
		p1 = Terrain.activeTerrain.SampleHeight(positionCheck1Transform.position);
		p2 = Terrain.activeTerrain.SampleHeight(positionCheck2Transform.position);
	}

	protected override void OnTriggerEnter (Collider col)
	{
		// Colliders on layer 28 are ignored on both enter and exit, so the base handlers always
		// see matching pairs.
		if (col.gameObject.layer == 28)
			return;

		base.OnTriggerEnter(col);
	}

	protected override void OnTriggerExit (Collider col)
	{
		if (col.gameObject.layer == 28)
			return;

		base.OnTriggerExit(col);
	}

	protected override void OnStart_Build()
	{
		base.OnStart_Build();
		// Once the base start has run, fish swarm entities inside the build area corners are
		// cleared.
		ClusterManager2.RemoveCellObjectsWithingCorners(CachedTransform.position, BuildAreaCorners, new EntityType[]{EntityType.FishSwarm});
	}

	protected override void CheckTooltip()
	{
		// While fish block the spot, this tooltip replaces the base one; otherwise the tooltip is
		// hidden first and the base decides.
		if (fishObstacles > 0) {
			GameTooltip.Show(gameObject, GetTooltipText(), GetTooltipDescText());
			return;
		}
		
		GameTooltip.Hide();
		
		base.CheckTooltip();
	}

	protected override string GetTooltipText()
	{
		return I2.Loc.ScriptLocalization.Get("menu/buildings/fish_block");
	}
	
	protected override string GetTooltipDescText()
	{
		return string.Empty;
	}

	/// <summary>
	/// Clearing the probe flags means a re-enabled ghost is denied until its first Update samples
	/// the terrain again.
	/// </summary>
	protected override void OnDisable()
	{
		base.OnDisable();

		fishObstacles = 0;
		
		positionCheck1 = false;
		positionCheck2 = false;
		positionCheck3 = false;
	}
}
