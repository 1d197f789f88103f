using UnityEngine;
using Pathfinding;

/// <summary>
/// Magnet.
/// </summary>
public class Magnet : MonoBehaviour
{
	public PointNode pointNode;

	public int[] snapOnlyWithEntityId;
	/// <summary>
	/// When set, this magnet snaps only to other explicit magnets.
	/// </summary>
	public bool explicitMagnet; // snap to explicitMagnets only (townfarm)

	public bool snapped;
}
