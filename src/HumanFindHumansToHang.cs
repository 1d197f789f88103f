/*
 * Scans a building's work positions for an occupant marked to hang who is alive, free and inside
 * this building, and returns the first match in slot order rather than the nearest.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("HoW")]
[TaskDescription("Find human to hang.")]
public class HumanFindHumansToHang : BasicActionTask
{
	public SharedObject buildingObject;

	public SharedObject resultHuman;

	private Building building;

	public override void OnStart()
	{
		building = (Building)buildingObject.Value;
	}

	public override TaskStatus TaskUpdate()
	{
		for (int i = 0; i < building.workPositions.Length; i++)
		{
			if (!(building.workPositions[i].occupiedBy == null))
			{
				// Every occupant of these slots is assumed to be a Human.
				Human human = (Human)building.workPositions[i].occupiedBy;
				if (human.Hang && !human.IsOccupied() && human.insideBuilding == building && !human.IsDead)
				{
					resultHuman.Value = human;
					return TaskStatus.Success;
				}
			}
		}
		return TaskStatus.Failure;
	}
}
