/*
 * Base behavior-tree action that drives the GameRichAIAgent on the same GameObject. OnAwake
 * disables the agent and gives it a target transform if the shared variable has none. OnStart
 * copies the shared speed, rotation and end-distance values into the agent and enables it. OnEnd
 * disables the agent and sends a zero move to any RVO controller. Every created target is parented
 * under one "Targets" object, which is found or created once and cached in a static field.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Pathfinding;
using Pathfinding.RVO;
using UnityEngine;

public abstract class GameRichAIAgentMovement : BasicActionTask
{
    public SharedTransform moveTargetTransform;

    [BehaviorDesigner.Runtime.Tasks.Tooltip("The max speed of the agent")] public SharedFloat maxSpeed = 5;

    [BehaviorDesigner.Runtime.Tasks.Tooltip("Rotation speed of the agent")] public SharedFloat rotationSpeed = 360;
    public SharedFloat endReachDistance;

    protected GameRichAIAgent richAIAgent;
    private RVOController rvoController;
    /// <summary>
    /// Static, so it is shared by every task instance and looked up only while it is still null.
    /// </summary>
    private static Transform targetsTransform;

    public override void OnAwake()
    {
        richAIAgent = gameObject.GetComponent<GameRichAIAgent>();
        richAIAgent.enabled = false;

        rvoController = gameObject.GetComponent<RVOController>();

        if (targetsTransform == null)
        {
            GameObject ObjTargetsTransform = GameObject.Find("Targets");
            if (ObjTargetsTransform == null)
            {
                targetsTransform = new GameObject("Targets").transform;
            }
            else
            {
                targetsTransform = ObjTargetsTransform.transform;
            }
        }

        // A new target is created only when the shared variable is empty; a target supplied
        // through the variable is not assigned to richAIAgent.target here.
        if (moveTargetTransform.Value == null)
        {
            GameObject target = new GameObject();
            target.transform.parent = targetsTransform;
            target.name = Owner.name + " target";

            moveTargetTransform.Value = target.transform;
            target.layer = 12;

            richAIAgent.target = target.transform;
        }
    }

    public override void OnStart()
    {
        richAIAgent.maxSpeed = maxSpeed.Value;
        richAIAgent.rotationSpeed = rotationSpeed.Value;
        richAIAgent.endReachedDistance = endReachDistance.Value;
        richAIAgent.enabled = true;
    }

    public override void OnEnd()
    {
        richAIAgent.enabled = false;

        if (rvoController != null)
        {
            // Sends a zero move so local avoidance stops using the last velocity after the agent
            // is disabled.
            rvoController.Move(Vector3.zero);
        }
    }

    public override void OnReset()
    {
        // Restores the defaults of 5 and 360; endReachDistance is left as it is.
        maxSpeed.Value = 5f;
        rotationSpeed.Value = 360f;
    }
}
