/*
 * Condition that samples the active terrain's height under the human and succeeds when it is under
 * the belowHeight limit.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("HoW"), TaskDescription("Returns Success if the human terrain height is below.")]
public class HumanIsTerrainHeight : BasicConditionalTask
{
    public BehaviorDesigner.Runtime.SharedObject humanObject;
    public BehaviorDesigner.Runtime.SharedFloat belowHeight;

    private Human human;

    public override void OnStart()
    {
        human = (Human)humanObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        // A belowHeight of zero turns the check off, and the task always returns Failure.
        if (belowHeight.Value != 0)
        {
            // Reads the terrain surface height at the human's position, not the human's own
            // height. For example, with belowHeight 5, a terrain height of 3 gives Success.
            float terrainHeight = Terrain.activeTerrain.SampleHeight(human.CachedTransform.position);
            if (terrainHeight < belowHeight.Value)
            {
                return TaskStatus.Success;
            }
        }

        return TaskStatus.Failure;
    }
}
