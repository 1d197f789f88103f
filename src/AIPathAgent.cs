/*
 * Extends the A* Pathfinding AIPath agent with its own repath timer and per-frame movement step.
 * RepeatTrySearchPath loops while the component is enabled and waits whatever TrySearchPath
 * returns. TrySearchPath calls SearchPath once repathRate has passed and a target exists;
 * otherwise it returns the time still left. SearchPath asks the seeker for a path from the feet to
 * the target. MovementUpdate then follows the finished path by projecting a lookahead point into
 * the movement plane, slowing near the end, rotating and moving, and FixedUpdate skips the base
 * update whenever canMove is false.
 */
using System.Collections;
using Pathfinding;
using UnityEngine;

public class AIPathAgent : AIPath
{
    /// <summary>
    /// Passed to seeker.StartPath in SearchPath together with the start and end points.
    /// </summary>
    public int graphPosition = 1;

    /// <summary>
    /// When set, and followEntity is null, reaching the target raises this tree's tick priority to
    /// High.
    /// </summary>
    public AdvancedBehaviorTree executedByBehaviorTree;

    public GameEntity followEntity;
    public Creature creature;
    /// <summary>
    /// A nonzero value replaces the y of the start position handed to Move in MovementUpdate; zero
    /// keeps the transform's own height.
    /// </summary>
    public float yOffset;

    public Vector3 lastTargetPoint;

    private RaycastHit hit;

    public ABPath GetPath()
    {
        // A null path casts to null, but a path of another Path type throws InvalidCastException.
        return (ABPath) path;
    }

    public bool PathCalculated()
    {
        // True only when a path object exists and its search ended without error; a path still
        // being computed has no error and also counts.
        return path != null && path.error == false;
    }

    public void RemovePath()
    {
        path = null;
    }

    public Vector3 Velocity()
    {
        return velocity;
    }

    public override void OnTargetReached()
    {
        if (executedByBehaviorTree != null && followEntity == null)
        {
            executedByBehaviorTree.SetPriority(TickPriority.High);
        }
    }

    /// <summary>
    /// Each loop waits the seconds returned by TrySearchPath, so searches are spaced at least
    /// repathRate apart; a returned 0 still waits until a later frame.
    /// </summary>
    protected override IEnumerator RepeatTrySearchPath()
    {
        while (enabled)
        {
            yield return new WaitForSeconds(TrySearchPath());
        }
    }

    public override float TrySearchPath()
    {
        // Example: repathRate 0.5, lastRepath 10.0 and Time.time 10.2 skip the search and return
        // 0.3 seconds to wait.
        if (Time.time - lastRepath >= repathRate && canSearchAgain && canSearch && target != null)
        {
            SearchPath();
            return repathRate;
        }
        else
        {
            // When the interval has passed but the search was still blocked (no target, canSearch
            // false or canSearchAgain false), canSearchAgain is re-armed and 0 is returned, so the
            // next loop tries again at once.
            float time = repathRate - (Time.time - lastRepath);
            if (time <= 0)
            {
                canSearchAgain = true;
            }
            return time < 0 ? 0 : time;
        }
    }

    public override void SearchPath()
    {
        // Precondition: target must be set, since its position is the path's end point.
        if (target == null) throw new System.InvalidOperationException("Target is null");

        lastRepath = Time.time;
        //This is where we should search to
        Vector3 targetPosition = target.position;

        // Blocks TrySearchPath from starting another search until canSearchAgain is set true
        // again; in this class that happens only in TrySearchPath's else branch.
        canSearchAgain = false;

        //We should search from the current position
        seeker.StartPath(GetFeetPosition(), targetPosition, null, graphPosition);
    }

    protected override void MovementUpdate(float deltaTime)
    {
        // Without a path the agent does not move, and velocity keeps its previous value.
        if (path == null)
        {
            return;
        }

        if (canMove == false)
        {
            return;
        }

        // An invalid interpolator zeroes velocity2D, but Move is not called and velocity is not
        // updated in this frame.
        if (!interpolator.valid)
        {
            velocity2D = Vector2.zero;
        }
        else
        {
            //Get our current position. We read from the transform here since we have not calculated our new position yet
            var currentPosition = tr.position;

            // First snaps to the nearest point on the path, then advances to where the path leaves
            // a circle of radius pickNextWaypointDist, so the agent steers toward a lookahead
            // point.
            interpolator.MoveToLocallyClosestPoint(currentPosition, true, false);
            interpolator.MoveToCircleIntersection2D(currentPosition, pickNextWaypointDist, movementPlane);

            //Target position is the closest point on the path - this is where we want to move towards
            targetPoint = interpolator.position;

            Vector2 dir = movementPlane.ToPlane(targetPoint - currentPosition);

            //Remaining distance to the end of the path
            float remainingDistanceToEnd = dir.magnitude + interpolator.remainingDistance;

            // Example: 2 units left with slowdownDistance 4 gives 0.5; far from the end the ratio
            // is above 1, and slowdownDistance 0 gives 1.
            float slowdown = slowdownDistance > 0 ? remainingDistanceToEnd / slowdownDistance : 1;

            float maxAccelerationDuringDeltaTime = speed / 0.4f;

            velocity2D = dir.normalized * speed;

            // Passes the slowdown ratio and the agent's facing (up in 2D mode, otherwise forward)
            // projected into the plane.
            velocity2D = Pathfinding.Util.MovementUtilities.ClampVelocity(velocity2D, speed, slowdown, true, movementPlane.ToPlane(rotationIn2D ? tr.up : tr.forward));
            ApplyGravity(deltaTime);

            //Check if we have reached the target
            if (remainingDistanceToEnd <= endReachedDistance && TargetReached == false)
            {
                TargetReached = true;
                OnTargetReached();
            }

            // Maps sqrt(slowdown) from 0.3..1 onto 0..1; for example, slowdown 0.25 gives sqrt 0.5
            // and a factor of 0.2/0.7 ≈ 0.29, and slowdown at or below 0.09 stops turning.
            float rotationAmount = rotationSpeed * Mathf.Clamp01((Mathf.Sqrt(slowdown) - 0.3f) / 0.7f);
            RotateTowards(velocity2D, rotationAmount * deltaTime);

            if (rvoController != null && rvoController.enabled)
            {
                // Use RVO for avoidance (also works on the XZ plane)
                Vector3 vel = currentPosition + movementPlane.ToWorld(Vector2.ClampMagnitude(velocity2D, remainingDistanceToEnd), 0f);
                // The target point is the position plus velocity clamped to the remaining
                // distance, so avoidance never aims past the path's end.
                rvoController.SetTarget(vel, velocity2D.magnitude, speed);
            }

            Vector2 deltaPosition = CalculateDeltaToMoveThisFrame(movementPlane.ToPlane(currentPosition), remainingDistanceToEnd, deltaTime);
            // Applied after the delta is computed, so yOffset changes only the start height given
            // to Move, not the planar step.
            if (yOffset != 0)
            {
                currentPosition.y = yOffset;
            }
            Move(currentPosition, movementPlane.ToWorld(deltaPosition, verticalVelocity * deltaTime));

            // Stored in world space with the vertical component; Velocity() returns this value.
            velocity = movementPlane.ToWorld(velocity2D, verticalVelocity);
        }
    }

    protected override void FixedUpdate()
    {
        // Velocity2D is cleared before the base update is skipped, so the agent does not keep
        // moving with the last velocity it had.
        if (canMove == false)
        {
            velocity2D = Vector2.zero;
            return;
        }

        base.FixedUpdate();
    }
}
