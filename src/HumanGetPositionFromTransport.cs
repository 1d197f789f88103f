/*
 * Behavior-tree action that turns the transport held in the shared transportObject into a world
 * position and writes it to the shared position variable. OnStart casts the shared value to a
 * GameTransport once. Each TaskUpdate then chooses the destination building, a ground resource or
 * the source building, and looks it up by id. When the lookup returns null, it logs a warning and
 * fails.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

/// <summary>
/// Returns the position of a transport.
/// </summary>
[TaskCategory("HoW")]
[TaskDescription("Returns the position of a transport.")]
public class HumanGetPositionFromTransport : BasicActionTask {
	public SharedSystemObject transportObject;

	public SharedVector3 position;

	private Building building;

	/// <summary>
	/// When true, the destination building (ToEntityId) is used. When false, the source is used: a
	/// ground resource if fromGround is set, otherwise a building.
	/// </summary>
	public bool toDirection = true;

	private GameTransport transport;

	public override void OnStart() {
		// The cast runs once per start, so the transport must already be in the shared variable; a
		// value of another type throws InvalidCastException.
		transport = (GameTransport)transportObject.Value;
	}

	public override TaskStatus TaskUpdate() {
		if (toDirection) {
			Building toBuilding = GameBuildings.ById(transport.ToEntityId);
			if (toBuilding == null) {
				Debug.LogWarning(string.Concat("Can't find building position from transport ", transport.TransportId, ". Building ", transport.ToEntityId, " missing?"));
				return TaskStatus.Failure;
			}
			position.Value = toBuilding.CachedTransform.position;
		}
		else if (transport.fromGround) {
			// For ground pickups, FromId is an id among ground resources rather than buildings,
			// and their stored groundPosition replaces a transform position.
			GroundResource groundResource = WorldEventHandler.Instance.GetGroundResources.Get().ById(transport.FromId);
			if (groundResource == null) {
				Debug.LogWarning(string.Concat("Can't find ground position from transport ", transport.TransportId, ". Ground resource ", transport.FromId, " missing?"));
				return TaskStatus.Failure;
			}
			position.Value = groundResource.groundPosition;
		}
		else {
			Building building = GameBuildings.ById(transport.FromId);
			if (building == null) {
				Debug.LogWarning(string.Concat("Can't find building position from transport ", transport.TransportId, ". Building ", transport.FromId, " missing?"));
				return TaskStatus.Failure;
			}
			position.Value = building.CachedTransform.position;
		}
		return TaskStatus.Success;
	}
}
