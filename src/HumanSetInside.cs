using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Set human inside")]
public class HumanSetInside : BasicActionTask
{
    public SharedObject humanObject;
    public SharedObject buildingObject;
    public bool inside;

    private Human human;
    private Building building;

    // Use this for initialization
    public override void OnStart()
    {
        human = (Human)humanObject.Value;
        building = (Building)buildingObject.Value;
    }

    // Update is called once per frame
    public override TaskStatus TaskUpdate()
    {
        human.isInside = inside;

        // The human's building reference and the building's own record are updated together so
        // both sides agree.
        if (inside)
        {
            // set building
            human.insideBuilding = building;

            // add human to building
            building.HumanEnterBuilding(human);
        }
        else
        {
            // remove building
            human.insideBuilding = null;

            // remove human from building
            building.HumanLeaveBuilding(human);
        }

        return TaskStatus.Success;
    }
}
