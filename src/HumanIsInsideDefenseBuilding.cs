/*
 * Condition that succeeds only when the human is inside some building whose type is marked as a
 * defense building.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("HoW"), TaskDescription("Returns Success if human is in defense building.")]
public class HumanIsInsideDefenseBuilding : BasicConditionalTask
{
    public BehaviorDesigner.Runtime.SharedObject humanObject;
    private Human human;

    public override void OnStart()
    {
        human = (Human)humanObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        
        // The short-circuit && matters here: insideBuilding is dereferenced only after IsInside()
        // confirms the human is in a building.
        if (human.IsInside() &&
            human.insideBuilding.BuildingType.isDefenseBuilding)
        {
            return TaskStatus.Success;
        }
        return TaskStatus.Failure;
    }
}
