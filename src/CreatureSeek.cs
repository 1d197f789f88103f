/*
 * Moves a creature with its cached path agent, built on the Seek task's inherited agent, speed and
 * targetPosition. OnStart clears the agent's old path, wires in the move target, the owning tree
 * and the optional follow entity, then starts a path search. TaskUpdate applies speed and target
 * again every tick. When following, it keeps the target on the followed entity and halts within
 * endReachDistance. Otherwise it succeeds once the agent reports arrival and the creature is close
 * enough. RefreshAnimations then chooses animator flags from the human's state and speed, and can
 * overwrite the agent's speed.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using PathologicalGames;

[TaskCategory("HoW")]
[TaskDescription("Move the creature")]
public class CreatureSeek : BehaviorDesigner.Runtime.Tasks.Movement.AstarPathfindingProject.AIPath.Seek
{
	public SharedObject humanObject;
	public SharedTransform moveTargetTransform;
	public SharedFloat endReachDistance;
	public SharedFloat yOffset;
	public SharedObject followEntity;
	public SharedBool follow;
	private static Transform targetsTransform;
	private Creature creature;
	private RaycastHit hit;

	public override void OnAwake()
	{
	}

	public override void OnStart()
	{
		creature = ((Creature)humanObject.Value); 
		aiPathAgent = creature.CachedAIPathAgent;
		// Clears any path left from an earlier run before the new target is wired in and
		// SearchPath runs at the end of OnStart.
		aiPathAgent.RemovePath ();

		aiPathAgent.target = moveTargetTransform.Value;
		aiPathAgent.creature = creature; //so that the agent can check if there's a shit on the way
		aiPathAgent.endReachedDistance = endReachDistance.Value;
		// The owning tree is linked here and unlinked in OnEnd, so the agent only refers to it
		// while the task is active.
		aiPathAgent.executedByBehaviorTree = (AdvancedBehaviorTree)Owner;
		aiPathAgent.yOffset = yOffset.Value;

		// A follow entity is set only when follow is true. Otherwise a follow entity left from an
		// earlier run is cleared.
		if (follow.Value){
			aiPathAgent.followEntity = (GameEntity)followEntity.Value; 
		}else{
			aiPathAgent.followEntity = null;
		}

		aiPathAgent.target.position = targetPosition.Value;
		aiPathAgent.SearchPath ();
	}

	public override TaskStatus TaskUpdate()
	{
		if (!follow.Value && aiPathAgent.followEntity != null) {
			aiPathAgent.followEntity = null;
			targetPosition.Value = creature.CachedTransform.position;
		}
		// Speed is set again from the shared variable every tick. RefreshAnimations may then lower
		// it to 0.5 or 1 during the same tick.
		aiPathAgent.speed = speed.Value;
		aiPathAgent.target.position = targetPosition.Value;
		aiPathAgent.enabled = true;
		aiPathAgent.canMove = true;
		aiPathAgent.canSearch = true;

		// While following, the target is moved onto the followed entity every tick. The route that
		// reaches Success needs follow to be false, so a following task keeps returning Running.
		if(aiPathAgent.followEntity != null){

			aiPathAgent.target.position = aiPathAgent.followEntity.CachedTransform.position;

			var range = creature.CachedTransform.position - aiPathAgent.target.position;
			range.y = 0;

			if (range.magnitude <= endReachDistance.Value){
				aiPathAgent.canMove = false;
				aiPathAgent.canSearch = false;
				RefreshAnimations ();
				return TaskStatus.Running;
			}
		}

		RefreshAnimations ();

		if (aiPathAgent.TargetReached && !follow.Value){
			// This local shadows the inherited targetPosition field and holds the creature's own
			// position.
			var targetPosition = creature.CachedTransform.position;
			var range = aiPathAgent.target.position - creature.CachedTransform.position;
			range.y = 0;
			// The check allows 0.5 extra beyond endReachDistance. For example, endReachDistance 1
			// succeeds within 1.5 units horizontally once TargetReached is true.
			if (range.magnitude <= endReachDistance.Value + 0.5f){
				// The target is moved onto the creature before the agent stops, so it does not
				// keep heading for the old point.
				aiPathAgent.target.position = targetPosition;
				aiPathAgent.canMove = false;
				aiPathAgent.canSearch = false;
				return TaskStatus.Success;
			}else{
				return TaskStatus.Running;
			}
		}else{
			return TaskStatus.Running;
		}
	}

	public override void OnEnd()
	{
		aiPathAgent.executedByBehaviorTree = null;
	}

	private void RefreshAnimations(){
		if(creature != null){
			if(creature is Human)
			{
				var human = (Human)creature;

				// The branches are checked in order: sick, then injured, then escorting a hurt
				// human on horseback, then on foot, then speed-based. Sickness and injury apply
				// only when the human is off the horse, not escorted to a cell and not tied to a
				// cart, and both force speed 0.5.
				if (human.disease != HumanDiseaseType.None && !human.isOnHorse && !human.escortedToCell && !human.IsConnectedToCart()){
					creature.CachedAnimator.SetBool("sick_walk", true);
					creature.CachedAnimator.SetBool("injured_walk", false);
					creature.CachedAnimator.SetBool("scared", false);
					creature.CachedAnimator.SetBool("walk", false);
					creature.CachedAnimator.SetBool("run", false);
					aiPathAgent.speed = 0.5f;
				}else if (human.Injured && !human.isOnHorse && !human.escortedToCell && !human.IsConnectedToCart()){
					creature.CachedAnimator.SetBool("injured_walk", true);
					creature.CachedAnimator.SetBool("scared", false);
					creature.CachedAnimator.SetBool("sick_walk",false);
					creature.CachedAnimator.SetBool("walk", false);
					creature.CachedAnimator.SetBool("run", false);
					aiPathAgent.speed = 0.5f;
				}else if (aiPathAgent.followEntity != null && human.isOnHorse && 
					aiPathAgent.followEntity is Human && ((Human)aiPathAgent.followEntity).IsHurt){
					if (aiPathAgent.canMove) {
						creature.CachedAnimator.SetBool("h_walk", true);
						creature.CachedAnimator.SetBool("h_run", false);
						human.horse.status = AnimalStatus.Walking;
					}

					var difference = human.CachedTransform.position - aiPathAgent.followEntity.CachedTransform.position;
					if (difference.magnitude <= 2.5f){
						aiPathAgent.speed = 0.5f;
					}else{
						aiPathAgent.speed = 1f;
					}
				}else if (aiPathAgent.followEntity != null && !human.isOnHorse && aiPathAgent.followEntity is Human && 
					!aiPathAgent.followEntity.IsDespawned && ((Human)aiPathAgent.followEntity).IsHurt){
					if (aiPathAgent.canMove) {
						creature.CachedAnimator.SetBool ("walk", true);
						creature.CachedAnimator.SetBool ("run", false);
					} else {
						creature.CachedAnimator.SetBool ("walk", false);
						creature.CachedAnimator.SetBool ("run", false);
					}
						
					var difference = human.CachedTransform.position - aiPathAgent.followEntity.CachedTransform.position;
					if (difference.magnitude <= 2.5f){
						aiPathAgent.speed = 0.5f;
					}else{
						aiPathAgent.speed = 1f;
					}
				}else{
					// These checks use exact float equality, so the speed has to equal a walk or
					// run value exactly. Any other speed falls through to the final else, which
					// clears the on-foot flags.
					if (aiPathAgent.canMove && human.isOnHorse && (aiPathAgent.speed == human.horse.WalkSpeed || aiPathAgent.speed == 1f)) {
						creature.CachedAnimator.SetBool ("h_walk", true);
						creature.CachedAnimator.SetBool ("h_run", false);
						human.horse.status = AnimalStatus.Walking;
					} else if (aiPathAgent.canMove && human.isOnHorse && aiPathAgent.speed == human.horse.RunSpeed) {
						creature.CachedAnimator.SetBool ("h_walk", false);
						creature.CachedAnimator.SetBool ("h_run", true);
						human.horse.status = AnimalStatus.Running;
					} else if (aiPathAgent.canMove && (aiPathAgent.speed == creature.walkSpeed || aiPathAgent.speed == 0.5f)) {
						creature.CachedAnimator.SetBool ("walk", true);
						creature.CachedAnimator.SetBool ("run", false);
						creature.CachedAnimator.SetBool ("injured_walk", false);
						creature.CachedAnimator.SetBool ("sick_walk", false);
					} else if (aiPathAgent.canMove && aiPathAgent.speed == creature.runSpeed) {
						creature.CachedAnimator.SetBool ("run", true);
						creature.CachedAnimator.SetBool ("walk", false);
						creature.CachedAnimator.SetBool ("injured_walk", false);
						creature.CachedAnimator.SetBool ("sick_walk", false);
					} else {
						creature.CachedAnimator.SetBool ("run", false);
						creature.CachedAnimator.SetBool ("walk", false);
						creature.CachedAnimator.SetBool ("injured_walk", false);
						creature.CachedAnimator.SetBool ("sick_walk", false);
					}
				}
			}else{

				// For a creature that is not a human, any speed other than walkSpeed selects the
				// run animation.
				if (aiPathAgent.speed == creature.walkSpeed) {
					creature.CachedAnimator.SetBool ("walk", true);
					creature.CachedAnimator.SetBool ("run", false);
				} else {
					creature.CachedAnimator.SetBool ("run", true);
					creature.CachedAnimator.SetBool ("walk", false);
				}
			}
		}
	}
}
