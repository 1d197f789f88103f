/*
 * Behavior-tree seek task that places the RichAI agent's target either at a shared transform's
 * position or at a fixed shared position. OnStart decides once whether the transform is used, and
 * in that case TaskUpdate moves the target every tick. The task succeeds once the agent has no
 * pending path request and reports the target reached; until then it returns Running.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Pathfinding;
using UnityEngine;

[TaskDescription("Seek the target specified using the A* Pathfinding Project.")]
[TaskCategory("Movement/A* Pathfinding Project/RichAI")]
[TaskIcon("Assets/Behavior Designer Movement/Editor/Icons/{SkinColor}SeekIcon.png")]
public class GameRichAISeek : GameRichAIAgentMovement
{
    [BehaviorDesigner.Runtime.Tasks.Tooltip("The transform that the agent is moving towards")]
    public SharedTransform targetTransform;

    [BehaviorDesigner.Runtime.Tasks.Tooltip("If target is null then use the target position")]
    public SharedVector3 targetPosition;

    private bool dynamicTarget;

    public override void OnStart()
    {
        dynamicTarget = targetTransform != null && targetTransform.Value != null;
        // The target is placed before base.OnStart enables the agent, so the agent starts with the
        // target already in position.
        richAIAgent.target.position = Target();
        base.OnStart();
    }

    public override TaskStatus TaskUpdate()
    {
        if (dynamicTarget)
        {
            richAIAgent.target.position = Target();
        }

        // Both conditions are needed because TargetReached is cleared by UpdatePath, and a stale
        // reached flag could otherwise end the task early.
        return richAIAgent.PathCalculated() && richAIAgent.TargetReached ? TaskStatus.Success : TaskStatus.Running;
    }

    private Vector3 Target()
    {
        if (dynamicTarget)
        {
            return targetTransform.Value.position;
        }

        return targetPosition.Value;
    }

    public override void OnReset()
    {
        base.OnReset();

        targetTransform = null;
        // Assigns through the SharedVector3 conversion from Vector3, resetting the fallback
        // position to the origin.
        targetPosition = Vector3.zero;
    }
}
