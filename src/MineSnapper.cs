/*
 * A Snapper that, after the base checks pass, accepts only MountainMine entities of the configured
 * MineType; its Update just runs the base Update.
 */
using UnityEngine;
using World;

/// <summary>
/// Mine snapper.
/// </summary>
public class MineSnapper : Snapper
{
	public MineType snapOnlyWithMineType;

	protected override void Update()
	{
		base.Update();
	} 

	protected override bool IsSnapable(GameEntity entity, Magnet magnet, GhostBuilding ghost)
	{
		if (!base.IsSnapable(entity, magnet, ghost))
		{
			return false;
		}

		if (!(entity is MountainMine))
		{
			return false;
		}

		MountainMine mount = (MountainMine)entity; 

		if (mount.type != snapOnlyWithMineType)
		{
			return false;
		}

		return true;
	}
}
