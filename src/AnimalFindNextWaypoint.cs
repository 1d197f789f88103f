/*
 * Conditional task that picks a random waypoint for an animal and writes it to targetPosition. A
 * herd leader first sizes its own area from leaderSize. Followers roam around their leader within
 * that area. Animals without a leader, and leaders themselves, roam around their start position
 * within their type's roamingArea. A point outside the map fails the task.
 */
using UnityEngine;
using Pathfinding;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW/Animal")]
[TaskDescription("Find next waypoint for the animal")]
public class AnimalFindNextWaypoint : BasicConditionalTask
{
    #region Variables
    public SharedObject animalObject;
    public SharedTransform moveTargetTransform;
    public SharedVector3 targetPosition;

    private Animal animal;
    #endregion

    public override void OnAwake()
    {
        this.animal = (Animal)this.animalObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        Vector3 waypoint = Vector3.zero;
        if (this.animal.leader == this.animal)
        {
            // Example: leaderSize 3 and leaderAreaMultiplier 2 give 7, so followers pick x and z
            // within ±7 of the leader.
            this.animal.leaderArea = Vector3.one * (this.animal.leaderSize * this.animal.animalType.leaderAreaMultiplier + 1f);
        }
        Vector3 area = Vector3.zero;
        Vector3 pos = Vector3.zero;
        if (this.animal.leader != null && this.animal.leader != this.animal)
        {
            area = this.animal.leader.leaderArea;
            pos = this.animal.leader.CachedTransform.position;
        }
        else
        {
            area = this.animal.animalType.roamingArea;
            pos = this.animal.startPosition;
        }
        waypoint.x = Random.Range(-area.x, area.x) + pos.x;
        waypoint.z = Random.Range(-area.z, area.z) + pos.z;
        // Height is fixed at 10; only x and z are randomized.
        waypoint.y = 10f;
        if (!this.WaypointValid(waypoint))
        {
            // On failure targetPosition keeps its previous value.
            return TaskStatus.Failure;
        }
        this.targetPosition.Value = waypoint;
        return TaskStatus.Success;
    }

    private bool WaypointValid(Vector3 targetPosition)
    {
        // Only the x/z point is tested, against the rectangle built from the map's Center2D and
        // TerrainSize.
        if (!GameUtils.VectorUtils.PointInRectangle2D(new Vector2(targetPosition.x, targetPosition.z), ProceduralMap.Instance.Center2D, ProceduralMap.Instance.TerrainSize.x, ProceduralMap.Instance.TerrainSize.y))
        {
            return false;
        }
        return true;
    }
}
