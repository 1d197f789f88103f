/*
 * Steers a human away from a threat, which is either a live transform or a fixed position, through
 * its cached path agent. OnStart points the agent's target at the spot lookAheadDistance straight
 * away from the threat. Each tick with a live threat, TaskUpdate moves that target to the first
 * point that WaypointValid accepts, sampled on rings around the straight-away spot. Every tick
 * also snaps the human's height to the ground below it. Once a path exists and the human is far
 * enough from the threat, the task returns Success, and OnEnd parks the target on the human and
 * stops the agent.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using TooltipAttribute = BehaviorDesigner.Runtime.Tasks.TooltipAttribute;

[TaskCategory("HoW")]
[TaskDescription("Move the creature")]
public class CreatureFlee : BasicActionTask
{
	public SharedObject humanObject;
	[Tooltip("The speed of the agent")]
	public SharedFloat speed;
	[Tooltip("Turn speed of the agent")]
	public SharedFloat angularSpeed;
	[Tooltip("The transform that the agent is moving towards")]
	public SharedTransform targetTransform;
	[Tooltip("If target is null then use the target position")]
	public SharedVector3 targetPosition;
	[Tooltip("The distance to look ahead when fleeing")]
	public SharedFloat lookAheadDistance;
	[Tooltip("The agent has fleed when the square magnitude is greater than this value")]
	public SharedFloat fleedDistance;

	public SharedTransform moveTargetTransform;
	public SharedFloat endReachDistance;

	private bool dynamicTarget;
	private AIPathAgent aiPathAgent;
	private static Transform targetsTransform;
	private Human human;
	RaycastHit hit;
	private float currentRadius;
	public override void OnAwake()
	{
	}

	/// <summary>
	/// dynamicTarget is worked out here so that Target(), called below, reads the right threat
	/// source before the first TaskUpdate.
	/// </summary>
	public override void OnStart()
	{
		human = ((Human)humanObject.Value); 
		aiPathAgent = human.CachedAIPathAgent;
		dynamicTarget = targetTransform != null && targetTransform.Value != null;
		aiPathAgent.target = moveTargetTransform.Value;
		aiPathAgent.speed = speed.Value;
		aiPathAgent.rotationSpeed = angularSpeed.Value;
		// The agent target starts at the straight-away point with no offset, at lookAheadDistance
		// units directly away from the threat.
		aiPathAgent.target.position = Target(Vector3.zero);
		aiPathAgent.enabled = true;
		aiPathAgent.canMove = true;
		aiPathAgent.canSearch = true;
		// The arrival distance is fixed at 0.1 here and does not come from a shared variable.
		aiPathAgent.endReachedDistance = 0.1f;

	}

	public override TaskStatus TaskUpdate()
	{
		// The ring search starts again from radius 1 on every tick, so a point found on an earlier
		// tick is not reused.
		currentRadius = 1;
		dynamicTarget = targetTransform != null && targetTransform.Value != null;
		
		if(dynamicTarget)
		{
			int pointsOnCircle = 0;
			int pointsInCircle = 0;
			bool pointValid = false;
			// Loops until WaypointValid accepts a point or the rings pass lookAheadDistance; then
			// the target keeps its previous position.
			while(!pointValid)
			{
				// The first sample (pointsOnCircle 0) is a single point, the centre. After that, a
				// ring of radius r gets floor(2πr) steps: radius 1 gives 6 and radius 2 gives 12.
				int pointsForThisCircle = pointsOnCircle == 0 ? 1 : Mathf.FloorToInt(Mathf.PI * 2 * (currentRadius / 1f));
				// pointsInCircle keeps counting from the centre sample, so radius 1 tries indices
				// 1 to 6 of 6. Index 6 gives t = 1, which lands on the same spot as t = 0. At
				// index 7 the radius grows. With lookAheadDistance 5, the rings stop after radius
				// 5.
				if(pointsInCircle > pointsForThisCircle)
				{
					if(currentRadius >= lookAheadDistance.Value)
					{
						break;
					}
					currentRadius += 1;
					pointsInCircle = 0;
				}
				// t is the fraction of a full turn. For example, index 3 of 6 gives t = 0.5, rad =
				// π, and an offset of (0, 0, -r).
				float t = pointsInCircle*1.0f / pointsForThisCircle;

				float rad = t * Mathf.PI * 2;
				float x = Mathf.Sin(rad)*currentRadius;
				float z = Mathf.Cos(rad)*currentRadius;
				Vector3 offset = Vector3.zero;
				
				// Only the very first sample uses the unshifted straight-away point. Every later
				// sample is pushed onto the current ring.
				if(pointsOnCircle != 0)
				{
					offset = new Vector3(x,0,z);
				}
				Vector3 waypoint = Target(offset);
				if(human.WaypointValid(waypoint, false))
				{
					aiPathAgent.target.position = waypoint;
					pointValid = true;
				}
				pointsOnCircle ++;
				pointsInCircle ++;	
			}
		}
		var pathCalculated = aiPathAgent.PathCalculated();
		// fleedDistance is compared with the squared distance. The default of 20 therefore means
		// about 4.47 units from the threat.
		var targetDistanceSqr = Vector3.SqrMagnitude(human.RawCachedTransform.position - TargetPosition());
		// The cast starts one unit above the human and reaches 100 units down, limited to a fixed
		// layer mask. A hit moves the human to the ground height and leaves x and z unchanged.
		if (Physics.Raycast(human.CachedTransform.position + Vector3.up, Vector3.down, out hit, 100.0f, 262400))
		{
			Vector3 pos = human.CachedTransform.position;
			pos.y = hit.point.y;
			human.CachedTransform.position = pos;
		}
		// Both a computed path and enough distance are needed. Until then the task keeps returning
		// Running.
		return pathCalculated && targetDistanceSqr > fleedDistance.Value ? TaskStatus.Success : TaskStatus.Running;
	}

	private Vector3 TargetPosition()
	{
		if (dynamicTarget) {
			return targetTransform.Value.position;
		} else {
			return targetPosition.Value;
		}
	}

	private Vector3 Target(Vector3 offset)
	{
		// The direction points from the threat toward the human, so adding it moves the target
		// away from the threat.
		var direction = (human.RawCachedTransform.position - TargetPosition()).normalized;
		if (direction == Vector3.zero) {
			// When the human and the threat occupy the same spot, the direction is random with
			// both x and z in [0, 1]. This vector is not normalized, so the look-ahead length
			// varies.
			direction = new Vector3(Random.value, 0, Random.value);
		}
		return human.RawCachedTransform.position + direction * lookAheadDistance.Value + offset;
	}

	public override void OnEnd()
	{
		// Parking the target on the human and turning off moving and searching leaves the agent
		// standing where the flee ended.
		aiPathAgent.target.position = (human.CachedTransform.position);
		aiPathAgent.canMove = false;
		aiPathAgent.canSearch = false;
	}

	public override void OnReset()
	{
		// These defaults set look-ahead to 5 and the squared flee distance to 20.
		speed = 0;
		angularSpeed = 0;
		targetTransform = null;
		targetPosition = Vector3.zero;
		lookAheadDistance = 5;
		fleedDistance = 20;
	}
}
