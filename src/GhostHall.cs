using Pathfinding;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// This is the settlement-site preview: it needs a selected settler wagon and must fit inside the
/// territory border drawn around it.
/// </summary>
public class GhostHall : GhostBuilding
{
    /// <summary>
    /// The border tool.
    /// </summary>
    public BorderTool borderTool;
	/// <summary>
	/// The light circles.
	/// </summary>
	private List<LightCircle> lightCircles = new List<LightCircle>();
    /// <summary>
    /// The border points.
    /// </summary>
    private Vector2[] borderPoints;

    /// <summary>
    /// Determines whether this instance can build.
    /// </summary>
    /// <returns><c>true</c> if this instance can build; otherwise, <c>false</c>.</returns>
    protected override bool CanBuild()
	{
		// A hall is founded by the selected wagon, so nothing can be placed unless the first
		// selected entity is a settler wagon.
		if (InputController.SelectedEntities.Count == 0 || !(InputController.SelectedEntities.First() is SettlerWagon))
		{
			return false;
		}
		if (!BuildingType.isBuildable())
		{
			return false;
		}

		else if (CornerInWater())
		{
			return false;
		}
		else if (obstacleCount > 0)
		{
			return false;
		}
		if (buildOnlyIfSnapped)
		{
			if (WorldEventHandler.EntitySnaped.Get() == null)
			{
				return false;
			}
		}
		if (triggersCellObject)
		{
			return false;
		}

		Vector3 center = CachedTransform.position + BuildArea.center;
		// Before the first Update there is no border yet, so the site counts as not buildable.
		if (borderPoints == null)
		{
			return false;
		}

		if (borderPoints != null && !CornerInPolygon())
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// Determines whether this instance can start build.
	/// </summary>
	/// <returns><c>true</c> if this instance can start build; otherwise, <c>false</c>.</returns>
	protected virtual bool CanStart_Build()
	{
		if (!CanBuild())
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Raises the enable event.
	/// </summary>
	protected override void OnEnable()
	{
		base.OnEnable();
	}

	/// <summary>
	/// Raises the disable event.
	/// </summary>
	protected override void OnDisable()
	{
		// The light circles are handed back to the manager before the list is cleared.
		for (int i = 0; i < lightCircles.Count; i++)
		{
			LightCircleManager.RemoveCircle(lightCircles[i]);
		}
		lightCircles.Clear();

        // The territory border is hidden before base.OnDisable runs.
        borderTool.HideBorder();

        base.OnDisable();
    }

	protected override void OnStart_Build()
	{
		base.OnStart_Build();

		// The first selected entity is cast to SettlerWagon and settles at the preview's position,
		// rotation and footprint corners.
		var wagon = (SettlerWagon)InputController.SelectedEntities.First();
		wagon.SettleHere(CachedTransform.position, CachedTransform.rotation, this.BuildAreaCorners);
	}

	/// <summary>
	/// Kept empty so the base tooltip check does not run for this preview.
	/// </summary>
	protected override void CheckTooltip()
	{
	}

	protected override string GetTooltipDescText()
	{
		return I2.Loc.ScriptLocalization.Get("buildings/messages/build_hall_tip") + " " + I2.Loc.ScriptLocalization.Get("buildings/messages/build_tip");
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	protected override void Update()
	{
		// The tint is chosen after base.Update so it matches this frame's placement state.
		base.Update();
		if (CanBuild())
		{
			ToGrantColors();
		}
		else
		{
			ToDenyColors();
		}

        // A pending border reset clears the border tool's cached position so the border is redrawn
        // from scratch.
        if (GhostBuilding.ResetBorder)
        {
            borderTool.currentPosition = Vector3.zero;
            GhostBuilding.ResetBorder = false;
        }
        // The border is rebuilt every frame around the current position with the first territory
        // size, so CanBuild and CornerInPolygon see it a frame later.
        borderPoints = borderTool.GenerateBorder(CachedTransform.position, GameManager.Instance.territorySizes[0], 0, GameManager.GetFreeTerritoryColor());
     }

    protected override bool CornerInPolygon()
    {
        if (borderPoints == null)
            return false;

        Vector3 pos = CachedTransform.position;
        Vector3 right = CachedTransform.right;
        Vector3 forward = CachedTransform.forward;

        // All four footprint corners, including the rotated offset, must lie inside the border
        // polygon on the XZ plane.
        bool a = GameUtils.PolygonUtils.IsPointInPolygon(GameUtils.VectorUtils.ToVector2_XZ(pos + CachedTransform.rotation * offset + right * (halfWidth) + forward * (halfHeight)), borderPoints);
        bool b = GameUtils.PolygonUtils.IsPointInPolygon(GameUtils.VectorUtils.ToVector2_XZ(pos + CachedTransform.rotation * offset + right * (halfWidth) + (-forward) * (halfHeight)), borderPoints);
        bool c = GameUtils.PolygonUtils.IsPointInPolygon(GameUtils.VectorUtils.ToVector2_XZ(pos + CachedTransform.rotation * offset - right * (halfWidth) + forward * (halfHeight)), borderPoints);
        bool d = GameUtils.PolygonUtils.IsPointInPolygon(GameUtils.VectorUtils.ToVector2_XZ(pos + CachedTransform.rotation * offset - right * (halfWidth) + (-forward) * (halfHeight)), borderPoints);
        if (!a || !b || !c || !d)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Determines whether this instance is near hall.
    /// </summary>
    /// <returns><c>true</c> if this instance is near hall; otherwise, <c>false</c>.</returns>
    private bool IsNearHall()
	{
		// This searches physics layer mask 1024 within twice cruisingRadius for colliders tagged
		// "Hall".
		Collider[] cs = Physics.OverlapSphere(CachedTransform.position, BuildingType.cruisingRadius * 2f, 1024);
		if (cs.Length == 0)
		{
			return false;
		}
		foreach (var item in cs)
		{
			if (item.tag == "Hall")
			{
				return true;
			}
		}
		return false;
	}
}
