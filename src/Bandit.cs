/*
 * A bandit party member whose per-tick ExecuteAI takes one branch by priority: die at zero health,
 * flee and despawn, surrender and go to jail, idle at camp positions, or attack a creature or
 * building. ExecuteAI only starts an attack, by setting isAttacking and lastAttackTime; Attacking
 * then plays it out against that shared clock, throwing a torch at buildings or shooting
 * creatures. A new attack can start only once 3 seconds have passed since the previous one. Hit
 * drops the party mood to zero when a non-NPC human lands a hit.
 */
using UnityEngine;
using GameUtils;
using PathologicalGames;
using AdvancedInspector;
using BehaviorDesigner.Runtime;

public class Bandit : PartyMember {
	/// <summary>
	/// The position most recently left after its idle time ran out, so the bandit does not take the
	/// same spot again straight away.
	/// </summary>
	private OccupiePosition lastOP;

	public override bool CanMultiSelect()
	{
		return false;
	}

	public override float AttackAccuracy
	{
		get
		{
			return 1;
		}
	}

	public override void OnPlaced()
	{
		base.OnPlaced();
		// A bandit that is placed with loaded set, mounted and without a target heads for the next
		// city at once.
		if(loaded && isOnHorse && attackTarget == null)
			AttackNextCity();
	}

	protected override string GetAttackIdleAnimation()
	{
		// Returns the animator bool that is used for aiming: the rifle one if a rifle is carried,
		// otherwise the colt one.
		if(HasRifle)
			return "winchester_idle";
		return "colt_idle";
	}
		
	protected override string GetAttackAnimation()
	{
		if(HasRifle)
			return "winchester_shoot";
		return "colt_shoot";
	}
		

	private BanditCampfireNew _campfire = null;
	protected BanditCampfireNew BanditCampfire
	{
		get
		{
			// The campfire is looked up from banditCampEntityId on first use and cached; while
			// that lookup returns null, each access tries again.
			if(_campfire == null)
				_campfire = (BanditCampfireNew)GameObjects.FindObjectById(banditCampEntityId);
			return _campfire;
		}
	}

	protected override void ExecuteAI()
	{	
		if(IsDead)
			return;	

		base.ExecuteAI();

		// This runs after base.ExecuteAI; at zero health or below the bandit dies and no other
		// branch runs this tick.
		if(Health <= 0)
			Death();
		else
		if(leavesTownRunning)
		{
			// While fleeing and not moving, the bandit runs to a random ground point near itself;
			// once within 0.1 of targetTransform it despawns.
			if(status != HumanStatus.Moving)
			{
				Vector3 to = GameParties.RandomGroundPoint(CachedTransform.position, 40f, 0.25f, 10, 15, 10);
				MoveToPosition(to, RunSpeed, RunAngularSpeed, 0.1f);
			}
			else if(Vector3.Distance(targetTransform.position, CachedTransform.position) <= 0.1f)
			{
				Despawn();
				return;
			}
		}
		else
		if(GaveUp)
		{
			// Surrendering first dismounts, drops the job item and clears keepOnHorse, so the idle
			// branch below will not send the bandit back toward a city.
			if(isOnHorse && !readyToGetDownHorse)
			{
				UnsetJobItem();
				GoDownHorse();
				keepOnHorse = false;
			}
			else
			if(!isOnHorse)
			{
				if(!inPrison && !inCustody)
				{	//	Is on ground
					// Free and on foot: the bandit kneels with its hands up and stands still;
					// after 300 seconds of GaveUpTime the surrender lapses.
					CachedAnimator.SetBool("kneeling", true);
					CachedAnimator.SetBool("handsup", true);

					if(status == HumanStatus.Moving)
						StopMoving();

					if(GaveUpTime > 300f)
					{
						GaveUp = false;
						CachedAnimator.SetBool("kneeling", false);
						CachedAnimator.SetBool("handsup", false);
					}
				}
				else
				if(!inPrison && inCustody)
				{	//	has arrested
					// In custody the bandit walks to its work position with its hands up and opens
					// the building's door when within 1 unit of it; within 0.1 of the spot it is
					// jailed, the bounty is paid, and it is healed and its icons cleared.
					if(HasOccupieWorkPosition)
					{
						if(IsInside(occupieWorkPosition.entity))
						{
							CachedAnimator.SetBool("kneeling", false);
							CachedAnimator.SetBool("handsup", false);
						}
						else
						{
							if(!occupieWorkPosition.entity.doorOpen && Vector3.Distance(occupieWorkPosition.entity.doorPosition.position, CachedTransform.position) <= 1f)
								occupieWorkPosition.entity.OpenDoor();	

							CachedAnimator.SetBool("kneeling", false);
							CachedAnimator.SetBool("handsup", true);
							MoveToPosition(occupieWorkPosition.positionTransform.position, WalkSpeed, WalkAngularSpeed, 0.1f);
							if(Vector3.Distance(occupieWorkPosition.positionTransform.position, CachedTransform.position) <= 0.1f)
							{
								CachedAnimator.SetBool("handsup", false);
								inPrison = true;
								CollectBounty();
								insideBuilding = occupieWorkPosition.entity;
								HealUp();
								RemoveAllIcons();
							}
						}
					}
				}
				else
				if(inPrison && statusTime >= GameManager.Instance.wantedLevels[wantedLevel].jailTime)
				{
					ReleaseFromPrison();
					GaveUp = false;
				}
			}
		}
		else
		if(attackTarget == null)
		{	
			// With no target, a bandit that is kept on its horse rides to the next city; otherwise
			// it idles around its camp.
			if(!HasOccupiePosition && attackTarget == null && keepOnHorse)
			{
				AttackNextCity();
			}
			else
			if(!HasOccupiePosition && attackTarget == null && !keepOnHorse)
			{	//	Go to a random OccupiePosition
				GameEntity entity = GameObjects.FindObjectById(banditCampEntityId);
				// If the camp no longer exists, the bandit flees from the next tick on.
				if(entity == null)
				{
					leavesTownRunning = true;
					return;
				}
				// Picks a random chilling position within 10 of the camp; if this is the one just
				// left, it is released again so that another is tried next tick.
				OccupiePosition op = GameBuildings.FindRandomPartyOccupiePosition(OccupiedType.Chilling, entity.CachedTransform.position, 10, banditCampEntityId);
				if(op == null)
					return;
				OccupieOccupiePosition(op);

				if(lastOP == occupiePosition)
					UnOccupieOccupiePosition();
			}
			else
			if(HasOccupiePosition && occupiePosition.type != OccupiedType.Horse)
			{
				// The bandit leaves after 60 s of chilling or 15 s of gathering, clearing the
				// position's animations and remembering it in lastOP.
				if(occupiePosition.onPoint && ((status == HumanStatus.Chilling && statusTime > 60f) || (status == HumanStatus.Gathering && statusTime > 15f)))
				{
					occupiePosition.onPoint = false;
					status = HumanStatus.Idle;
					foreach(OccupieAnimation oAnim in occupiePosition.animations)
						CachedAnimator.SetBool(oAnim.animationClip, false);
					lastOP = occupiePosition;
					UnOccupieOccupiePosition();
				}
				else
				if(occupiePosition.onPoint && status == HumanStatus.Idle)
				{
					// Arriving idle on the point starts gathering or chilling, as the position's
					// type says, which the leave check above then times.
					status = occupiePosition.type == OccupiedType.Gathering ? HumanStatus.Gathering : HumanStatus.Chilling;
				}
				else
				if(!occupiePosition.onPoint && status != HumanStatus.Moving)
					MoveToPosition(occupiePosition.PositionTransform.position, WalkSpeed, walkAngularSpeed, 0.1f);
			}
		}
		else
		if(attackTarget != null)
		{
			// With no horse while keepOnHorse is set, the attack is dropped and keepOnHorse
			// cleared.
			if(!isOnHorse && horse == null || horse == null)
			{
				if(keepOnHorse)
				{
					attackTarget = null;
					keepOnHorse = false;
					DisableAnimations();
					return;
				}
			}

            // A bandit meant to stay mounted does nothing while it is off the horse.
            if(!isOnHorse && keepOnHorse)
                return;

			// Creature targets get a gun, the rifle if carried and else the colt; a dead target
			// ends the attack.
			if(attackTarget is Creature)
			{
				if(((Creature)attackTarget).IsDead)
				{
					UnsetJobItem();
					attackTarget = null;
					isAttacking = false;
					return;
				}
				UnsetJobItem(JobItem.Molotov);
				SetJobItem(HasRifle ? JobItem.Rifle : JobItem.Colt);
			}
			else
			if(attackTarget is Building)
			{
				// Building targets get a molotov; a despawned building ends the attack.
				if(attackTarget.IsDespawned)
				{
					attackTarget = null;
					isAttacking = false;
					return;
				}
				UnsetJobItem();
				SetJobItem(JobItem.Molotov);
			}

			if(attackTarget is Building && !isAttacking)
			{
				// The ray starts 15 units behind the bandit, on the side away from the target, and
				// runs 30 units back through it toward the building, on layer mask 1024 (layer
				// 10). The stand point is 2 units short of the wall hit. For example, with the
				// bandit at the origin and the building centre at x 10, the ray starts at x -15
				// and points along +x; a wall hit at x 8 gives a stand point at x 6.
				Vector3 dir = CachedTransform.position - attackTarget.CachedTransform.position;
				Vector3 rayStart = CachedTransform.position + dir.normalized * 15;
				Vector3 rayEnd = CachedTransform.position - rayStart;
				rayEnd.y = 0.1f;
				RaycastHit[] hits = Physics.RaycastAll(rayStart.ToY(10.1f), rayEnd.ToY(0), 30, 1024);
                if(hits.Length > 0)
				{
					bool found = false;
					foreach(RaycastHit hit in hits)
					{
						if(hit.collider.gameObject == attackTarget.CachedGameObject)
						{
							if(Vector3.Distance(hit.point - rayEnd.normalized * 2, CachedTransform.position) <= 0.2f)
							{
								// At the stand point a throw starts at most once every 3 seconds,
								// facing the building; Attacking performs the throw itself.
								if(lastAttackTime + 3 < Time.time)
								{
									lastAttackTime = Time.time;
									isAttacking = true;
									Vector3 toTarget = attackTarget.CachedTransform.position - CachedTransform.position;
									toTarget.y = 0;
									RotateTo(Quaternion.LookRotation(toTarget));
								}
							}
							else
							{
								MoveToPosition(hit.point - rayEnd.normalized * 2, RunSpeed, RunAngularSpeed, 0.1f);
							}
							found = true;
							break;
						}
					}
					// When the ray misses the building, the bandit closes in to AttackRange - 1 of
					// the building's centre.
					if(!found)
						MoveToPosition(attackTarget.CachedTransform.position, RunSpeed, RunAngularSpeed, AttackRange - 1);
				}
                else
                    MoveToPosition(attackTarget.CachedTransform.position, RunSpeed, RunAngularSpeed, AttackRange - 1);
            }
			else
			if(Vector3.Distance(attackTarget.CachedTransform.position, CachedTransform.position) <= AttackRange && status == HumanStatus.Idle)
			{
				if(lastAttackTime + 3 < Time.time)
				{
					CachedAnimator.SetBool(GetAttackIdleAnimation(), true);

					lastAttackTime = Time.time;
					isAttacking = true;
					Vector3 toTarget = attackTarget.CachedTransform.position - CachedTransform.position;
					toTarget.y = 0;
					RotateTo(Quaternion.LookRotation(toTarget));
				}
			}
			else
			{
				// Out of range, any held position is released first and the bandit returns, so the
				// chase starts on the next tick.
				if(HasOccupiePosition && occupiePosition.onPoint)
				{
					occupiePosition.onPoint = false;
					foreach(OccupieAnimation oAnim in occupiePosition.animations)
						CachedAnimator.SetBool(oAnim.animationClip, false);
					UnOccupieOccupiePosition();
					return;
				}
				if(!isAttacking)
					MoveToPosition(attackTarget.CachedTransform.position, RunSpeed, RunAngularSpeed, AttackRange - 1);
			}
		}
	}

	/// <summary>
	/// Does the same release as ExecuteAI, clearing onPoint and the position's animation bools; it
	/// does nothing when no position is held.
	/// </summary>
	protected void UnoccupiePosition()
	{
		if(!HasOccupiePosition)
			return;
					
		occupiePosition.onPoint = false;
		foreach(OccupieAnimation oAnim in occupiePosition.animations)
			CachedAnimator.SetBool(oAnim.animationClip, false);
		UnOccupieOccupiePosition();
	}

	protected override void Attacking()
	{
		// Timeline from lastAttackTime. For a building, throwing plays and at 0.75 s a pooled
		// torch flies from the right hand to the building's centre with arc height 20. For a
		// creature, the shot plays and the target is hit from 0.2 s, the animation is turned off
		// at 0.5 s, and the attack ends at 1.5 s.
		if(isAttacking)
		{												
			if(attackTarget is Building)
			{
				if(lastAttackTime + 0.75f <= Time.time)
				{
					Transform t = PoolManager.Pools["Objects"].Spawn("ThrownTorch");
					ThrownTorch torch = t.GetComponent<ThrownTorch>();

					torch.startPoint = rightHandBone.position;
					torch.endPoint = attackTarget.CachedTransform.position;
					torch.height = 20;

					torch.Throw(this);

					UnsetJobItem(JobItem.Torch);
					CachedAnimator.SetBool("throwing", false);
					
					isAttacking = false;
				}
				else
				if(lastAttackTime <= Time.time)
					CachedAnimator.SetBool("throwing", true);
			}
			else
			{
				CachedAnimator.SetBool("throwing", false);
				if(lastAttackTime + 1.5f <= Time.time)
				{
					isAttacking = false;
				}
				else
				if(lastAttackTime + 0.5f <= Time.time)
				{
					CachedAnimator.SetBool(GetAttackAnimation(), false);
				}
				else
				if(lastAttackTime + 0.2f <= Time.time)
				{
					CachedAnimator.SetBool(GetAttackAnimation(), true);

					if(attackTarget is Creature)
					{
						Creature entity = (Creature)attackTarget;
						if(entity.IsDead)
						{
							UnsetJobItem();
							attackTarget = null;
						}
						else
						if(entity.Hit(this) && entity.behaviorTree != null)
						{
							entity.StopMoving();
							GameUtils.BehaviorTreeUtils.SendEventToTree(entity.behaviorTree, "GetsHit", this);
							GameUtils.BehaviorTreeUtils.SendEventToChildTrees(entity.behaviorTree, "GetsHit", this);
						}
					}
				}
			}
		}
	}
		
	public override bool Hit(Creature from)
	{
		// A landed hit from a non-NPC human sets the party mood to 0, and the bandit stops moving.
		bool result = base.Hit(from);
		if(result)
		{
			if(from is Human && !((Human)from).HumanType.isNPC)
				Party.Mood = 0;
			StopMoving();
		}
		return result;
	}
		
	public override void OnTooltip(bool show)
	{
		// The tooltip shows the name, followed by the party name in parentheses when the bandit is
		// in a party.
		if(show)
		{
			if(Party == null)
				GameTooltip.Show(gameObject, humanName, string.Empty);
			else
				GameTooltip.Show(gameObject, humanName + " (" + Party.partyName + ")", string.Empty);
		}
		else
			GameTooltip.Hide();
	}
}
