/*
 * Condition that casts a ray from the human toward a building. It succeeds when the ray hits that
 * same building and the hit point, pulled back by offsetRange, lies within range.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Returns Success if human is in range around the building.")]
public class HumanInAroundBuildingRange : BasicConditionalTask
{
    public SharedObject humanObject;
    public SharedObject buildingObject;
    public SharedFloat offsetRange;
    public SharedFloat range;

    private Human human;
    private Building building;

    public override void OnStart()
    {
        this.human = (Human)this.humanObject.Value;
        this.building = (Building)this.buildingObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        RaycastHit hit;

        Vector3 hitDir = building.CachedTransform.position - human.CachedTransform.position;
        // The vertical component is a fixed 0.5 rather than the height difference, so the ray
        // slants upward.
        hitDir.y = 0.5f;

        // Only layer 10 is tested, up to 30 units. The Building component must sit on the hit
        // collider's own object, or the task fails.
        if (Physics.Raycast(human.CachedTransform.position, hitDir, out hit, 30f, 1 << 10))
        {
            Building hitBuilding = hit.collider.transform.GetComponent<Building>();

            if (hitBuilding == null)
            {
                return TaskStatus.Failure;
            }

            if (hitBuilding != building)
            {
                return TaskStatus.Failure;
            }

            // The pulled-back point lies on the ray. For example, a hit 5 units out with
            // offsetRange 1 gives a distance of 4, which passes when range is 4 or more.
            float dist = Vector3.Distance(human.CachedTransform.position, hit.point - hitDir.normalized * offsetRange.Value);

            if (dist <= range.Value)
            {
                return TaskStatus.Success;
            }
        }

        return TaskStatus.Failure;
    }
}
