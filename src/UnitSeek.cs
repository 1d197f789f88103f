/*
 * Seek task that moves a unit with its own path agent toward a shared target transform, which is
 * moved to targetPosition on every update. Every fifth update it compares the unit's position with
 * the last check: if the unit has not moved, the agent's graphPosition switches to Terrain,
 * otherwise to Everywhere. The task succeeds once the path is calculated, the agent reports the
 * target reached and the unit is within endReachDistance plus 1 of the target. OnEnd disables the
 * agent.
 */
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime.Tasks.Movement.AstarPathfindingProject.AIPath;
using UnityEngine;

[TaskCategory("HoW"), TaskDescription("Move the unit")]
public class UnitSeek : Seek {

    public BehaviorDesigner.Runtime.SharedObject unitObject;

    public BehaviorDesigner.Runtime.SharedTransform moveTargetTransform;

    public BehaviorDesigner.Runtime.SharedFloat endReachDistance;

    public BehaviorDesigner.Runtime.SharedFloat yOffset;

    public BehaviorDesigner.Runtime.SharedVector3 endPosition;

    private static Transform targetsTransform;

    private Unit unit;

    private RaycastHit hit;

    private Vector3 startPosition;

    private int waitFrames;

    private Vector3 previousPosition;

    public UnitSeek() {
    }

    public override void OnAwake() {
    }

    public override void OnStart() {
        this.unit = (Unit)this.unitObject.Value;
        this.startPosition = this.unit.CachedTransform.position;
        this.previousPosition = this.startPosition;
        this.aiPathAgent = this.unit.CachedAIPathAgent;
        this.aiPathAgent.target = this.moveTargetTransform.Value;
        this.aiPathAgent.endReachedDistance = this.endReachDistance.Value;
        // Counter for the stuck check; the first check happens on the fifth update.
        this.waitFrames = 5;
    }

    public override TaskStatus TaskUpdate() {
        int framesLeft = this.waitFrames - 1;
        this.waitFrames = framesLeft;
        if (framesLeft == 0) {
            // Unity's Vector3 == allows only a tiny tolerance, so almost any movement counts as
            // progress.
            if (this.previousPosition == this.unit.CachedTransform.position) {
                this.aiPathAgent.graphPosition = PositionType.Terrain;
            } else {
                this.previousPosition = this.unit.CachedTransform.position;
                this.aiPathAgent.graphPosition = PositionType.Everywhere;
            }
            this.waitFrames = 5;
        }
        this.aiPathAgent.speed = this.speed.Value;
        this.aiPathAgent.rotationSpeed = this.turningSpeed.Value;
        // The target transform is shared with the agent, so moving it here moves the agent's goal.
        this.aiPathAgent.target.position = this.targetPosition.Value;
        this.aiPathAgent.canMove = true;
        this.aiPathAgent.canSearch = true;
        this.aiPathAgent.enabled = true;
        if (this.aiPathAgent.PathCalculated() && this.aiPathAgent.TargetReached) {
            float distance = Vector3.Distance(this.aiPathAgent.target.position, this.unit.CachedTransform.position);
            // Even when the agent reports the target reached, the task stays Running until the
            // distance is within endReachDistance + 1; with 2, that is 3 units.
            if (distance <= this.endReachDistance.Value + 1f) {
                return TaskStatus.Success;
            }
            return TaskStatus.Running;
        }
        return TaskStatus.Running;
    }

    public override void OnEnd() {
        this.aiPathAgent.enabled = false;
    }
}
