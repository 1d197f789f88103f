/*
 * Drives a tribe party member armed with a bow (and a torch for buildings). ExecuteAI is a
 * per-tick state machine with three states. When idle, the member rides to attack the next city or
 * takes a chill or gather spot near its home town. When scared, it either flees to a random point
 * or turns on the scarer. When it has a target, it picks bow or torch by target type, approaches,
 * and starts an attack. Attacking then runs timed phases measured from lastAttackTime. Hit and
 * Attacking use bowComponent, so both rely on OnPlaced having run first.
 */
using Pathfinding;
using PathologicalGames;
using UnityEngine;

public class Indian : PartyMember {
	private OccupiePosition lastOP;
	private Bow bowComponent;

	public AnimationCurve bowAttackAccuracyCurve;
	public AnimationCurve bowAnimalAttackAccuracyCurve;

	/// <summary>
	/// Members of this type never join a multi-selection.
	/// </summary>
	public override bool CanMultiSelect() {
		return false;
	}

	/// <summary>
	/// Bow stats are fixed: accuracy 1, range 8, damage 0.4.
	/// </summary>
	public override float AttackAccuracy {
		get {
			return 1f;
		}
	}

	public override float AttackRange {
		get {
			return 8f;
		}
	}

	public override float AttackDamage {
		get {
			return .4f;
		}
	}

	public override AnimationCurve HumanAttackAccuracyCurve {
		get {
			return bowAttackAccuracyCurve;
		}
	}

	public override AnimationCurve AnimalAttackAccuracyCurve {
		get {
			return bowAnimalAttackAccuracyCurve;
		}
	}

	/// <summary>
	/// Only males fight back or count as armed.
	/// </summary>
	public override bool CanFightBack {
		get {
			return sex == HumanSex.Male ? true : false;
		}
	}

	public override bool IsArmed {
		get {
			return sex == HumanSex.Male ? true : false;
		}
	}

	/// <summary>
	/// The party turns aggressive at mood 0.33 or below. Hit sets the mood to 0, so a hit from a
	/// non-NPC human triggers this.
	/// </summary>
	public override bool PartyMemberIsAgressive {
		get {
			return Party.Mood <= .33f ? true : false;
		}
	}

	public override void OnPlaced() {
		base.OnPlaced();
		// Passing true also finds a bow on an inactive child.
		bowComponent = GetComponentInChildren<Bow>(true);
	}
	
	protected override string GetAttackIdleAnimation() {
		return "arch_idle";
	}
	
	protected override string GetAttackAnimation() {
		return "arch_shoot";
	}

	protected override void ExecuteAI() {
		if (IsDead) {
			return;
		}

		base.ExecuteAI();

		// Both scared flags are cleared on every tick. The flee branch sets "scared" again only on
		// the tick it picks a new run point.
		CachedAnimator.SetBool("scared_idle", false);
		CachedAnimator.SetBool("scared", false);

		// Nothing to do so go somwhere and vault some neededs
		if (attackTarget == null && scaredEntity == null) {
			// A member still meant to stay mounted, with no spot, goes to attack the next city
			// instead of idling.
			if (!HasOccupiePosition && attackTarget == null && keepOnHorse) {
				AttackNextCity();
			} else if (!HasOccupiePosition && attackTarget == null && !keepOnHorse) {
				// 20% chance of chilling, otherwise gathering, within 10 units of the home town.
				OccupiedType type = Random.value <= .2f ? OccupiedType.Chilling : OccupiedType.Gathering;

				// If the home town entity is gone, or no spot lies within 10 units of it, the
				// member does nothing this tick and retries on the next one.
				GameEntity entity = GameObjects.FindObjectById(homeTownEntityId);
				if (entity == null) {
					return;
				}

				OccupiePosition position = GameBuildings.FindRandomPartyOccupiePosition(type, entity.CachedTransform.position, 10f, homeTownEntityId);
				if (position == null) {
					return;
				}
				OccupieOccupiePosition(position);

				// If the spot found is the one just left, it is released at once, which stops the
				// same spot from being reused back-to-back. A new search runs on the next tick.
				if (lastOP == occupiePosition) {
					UnOccupieOccupiePosition();
				}
			}

			// Horse spots are skipped here. On a chill or gather spot, the member leaves after 60
			// s of chilling or 15 s of gathering, clears that spot's animator bools, and remembers
			// the spot as lastOP.
			if (HasOccupiePosition && occupiePosition.type != OccupiedType.Horse) {
				if (occupiePosition.onPoint && ((status == HumanStatus.Chilling && statusTime > 60f) || (status == HumanStatus.Gathering && statusTime > 15f))) {
					occupiePosition.onPoint = false;
					status = HumanStatus.Idle;

					foreach (OccupieAnimation animationClip in occupiePosition.animations) {
						CachedAnimator.SetBool(animationClip.animationClip, false);
					}

					lastOP = occupiePosition;
					UnOccupieOccupiePosition();
					return;
				}

				// On arrival at an idle spot, status follows the spot type. Otherwise the member
				// walks there, unless it is already moving.
				if (occupiePosition.onPoint && status == HumanStatus.Idle) {
					if (occupiePosition.type == OccupiedType.Gathering) {
						status = HumanStatus.Gathering;
					} else {
						status = HumanStatus.Chilling;
					}
				} else if (!occupiePosition.onPoint && status != HumanStatus.Moving) {
					MoveToPosition(occupiePosition.PositionTransform.position, WalkSpeed, walkAngularSpeed);
				}
			}
		} 
		// Run away if scared of an entity
		else if (scaredEntity != null) {
			// A held spot is released first and the tick ends, so fleeing starts on the next tick.
			if (HasOccupiePosition) {
				UnoccupiePosition();
				return;
			}

			float statusDistance = Vector3.Distance(scaredEntity.CachedTransform.position, CachedTransform.position);
			
			// Once the scarer is within 1 unit, fear turns into attack: the scarer becomes the
			// target.
			if (statusDistance <= 1f)  {
				attackTarget = scaredEntity;
				scaredEntity = null;
				isScared = false;
			} else if (isScared == false) {
				// run somewhere!
				Vector3 randomPosition = GameUtils.RandomUtils.RandomPoint(CachedTransform.position, 5f);

				// The flee point lies within 5 units. If it fails WaypointValid, the member stays
				// put and tries again next tick. isScared blocks picking a new point while a run
				// is under way.
				if (WaypointValid(randomPosition)) {
					MoveToPosition(randomPosition, RunSpeed, RunAngularSpeed);
					CachedAnimator.SetBool("scared", true);
					isScared = true;
				}
			}
		} else if (attackTarget != null) {
			// Run to horse and mount up
			if ((!isOnHorse && horse == null) || horse == null) {
				// The check above is true exactly when horse is null. A member with no horse that
				// was meant to stay mounted drops its target and the mounted intent.
				if (keepOnHorse) {
					attackTarget = null;
					keepOnHorse = false;
					DisableAnimations();
					return;
				}
			}

			// While the member should be mounted but is not, it takes no attack action.
			if (!isOnHorse && keepOnHorse) {
				return;
			}

			// attack target is a creature
			if (attackTarget is Creature) {
				// Creature probably dead somehow, stop attacking
				if (((Creature)attackTarget).IsDead) {
					// A dead creature target ends the attack and stows the bow and arrow. A living
					// one swaps the torch for the bow and arrow.
					UnsetJobItem(JobItem.Arrow);
					UnsetJobItem(JobItem.Bow);

					attackTarget = null;
					isAttacking = false;
					return;
				} else {
					UnsetJobItem(JobItem.Torch);

					// set item
					SetJobItem(JobItem.Arrow);
					SetJobItem(JobItem.Bow);
				}
			} else if (attackTarget is Building) {
				// Building probably destroyed, stop attacking
				if (attackTarget.IsDespawned) {
					// A despawned building ends the attack. Otherwise the bow gear is swapped for
					// the torch.
					attackTarget = null;
					isAttacking = false;
					return;
				} else {
					UnsetJobItem(JobItem.Arrow);
					UnsetJobItem(JobItem.Bow);

					// set item
					SetJobItem(JobItem.Torch);
				}
			}

			if (attackTarget is Building && !isAttacking) {
				// Calculate safepoint
				Vector3 reverseDirection = (CachedTransform.position - attackTarget.CachedTransform.position);
				// The safe point is 15 units from the member, directly away from the building, and
				// towards points from it back toward the building. For example, member at x 0 and
				// building at x 10 give a safe point at x −15, with the ray running along +x.
				Vector3 safePosition = CachedTransform.position + (reverseDirection.normalized * 15f);

				Vector3 towards = CachedTransform.position - safePosition;
				towards.y = 0.1f;

				// The ray starts above the safe point at height 10.1 and runs flat for 30 units,
				// so it meets the building's near face from outside.
				RaycastHit[] hits = Physics.RaycastAll(GameUtils.VectorUtils.ToY(safePosition, 10.1f), GameUtils.VectorUtils.ToY(towards, 0), 30f, 1024);
				if (hits.Length > 0) {
					bool found = false;
					foreach (RaycastHit hit in hits) {
						if (hit.collider.gameObject == attackTarget.CachedGameObject) {
							found = true;
							// The throwing spot is 2 units back from the hit point toward the safe
							// side. Within 0.2 units of it, the member starts an attack at most
							// once per 3 s; otherwise it runs there.
							if (Vector3.Distance(hit.point - (towards.normalized * 2f), CachedTransform.position) <= .2f) {
								if (lastAttackTime + 3f < Time.time) {
									// goto-attacking status
									CachedAnimator.SetBool(GetAttackIdleAnimation(), true);
									lastAttackTime = Time.time;
									isAttacking = true;

									// rotate to target
									Vector3 direction = attackTarget.CachedTransform.position - CachedTransform.position;
									direction.y = 0f;
									RotateTo(Quaternion.LookRotation(direction));
								}
							} else {
								MoveToPosition(hit.point - (towards.normalized * 2f), RunSpeed, RunAngularSpeed);
							}
							
							break;
						}
					}

					// If the ray misses the building's collider, the member heads for the building
					// centre and stops at range minus 1 (7 units).
					if (!found) {
						MoveToPosition(attackTarget.CachedTransform.position, RunSpeed, RunAngularSpeed, AttackRange - 1f);
					}
				} else {
					MoveToPosition(attackTarget.CachedTransform.position, RunSpeed, RunAngularSpeed, AttackRange - 1f);
				}
			} else if (Vector3.Distance(attackTarget.CachedTransform.position, CachedTransform.position) <= AttackRange && status == HumanStatus.Idle) {
				if (lastAttackTime + 3f < Time.time) {
					// goto-attacking status
					CachedAnimator.SetBool(GetAttackIdleAnimation(), true);
					lastAttackTime = Time.time;
					isAttacking = true;

					// rotate to target
					Vector3 direction = attackTarget.CachedTransform.position - CachedTransform.position;
					direction.y = 0f;
					RotateTo(Quaternion.LookRotation(direction));
				}
			} else {
				// A member out of range first leaves any spot and ends the tick. On later ticks it
				// chases to 7 units, unless an attack is already running.
				if (HasOccupiePosition && occupiePosition.onPoint) {
					occupiePosition.onPoint = false;

					foreach (OccupieAnimation animationClip in occupiePosition.animations) {
						CachedAnimator.SetBool(animationClip.animationClip, false);
					}

					UnOccupieOccupiePosition();
					return;
				}

				if (!isAttacking) {
					MoveToPosition(attackTarget.CachedTransform.position, RunSpeed, RunAngularSpeed, AttackRange - 1);
				}
			}
		}
	}

	/// <summary>
	/// Same release steps that ExecuteAI runs inline: clear onPoint, turn off the spot's animator
	/// bools, then give the spot up.
	/// </summary>
	protected void UnoccupiePosition() {
		if (!HasOccupiePosition) {
			return;
		}

		occupiePosition.onPoint = false;
		
		foreach (OccupieAnimation animationClip in occupiePosition.animations) {
			CachedAnimator.SetBool(animationClip.animationClip, false);
		}

		UnOccupieOccupiePosition();
	}

	/// <summary>
	/// Each tick runs the latest phase reached since lastAttackTime, because the checks go from the
	/// latest threshold down. Phases in between repeat every tick; for example, Pull is called on
	/// every tick between 0.5 s and 0.8 s.
	/// </summary>
	protected override void Attacking() {
		if (isAttacking) {
			// Its a building!
			if (attackTarget is Building) {
				// Attack the building
				if (lastAttackTime + 0.75f <= Time.time) {
					// After 0.75 s a torch is spawned from the Objects pool. It arcs at height 20
					// from the right hand to the building centre, the torch is removed, and the
					// attack ends.
					Transform ttRes = PoolManager.Pools["Objects"].Spawn("ThrownTorch");
					ThrownTorch tt = ttRes.GetComponent<ThrownTorch>();
					tt.startPoint = rightHandBone.position;
					tt.endPoint = attackTarget.CachedTransform.position;
					tt.height = 20;
					tt.Throw(this);

					UnsetJobItem(JobItem.Torch);

					CachedAnimator.SetBool("throwing", false);
					isAttacking = false;
				} else if (lastAttackTime <= Time.time) {
					// Until then, "throwing" is held on.
					CachedAnimator.SetBool("throwing", true);
				}
			} else {
				// Attack the creature
				if (lastAttackTime + 1.5f <= Time.time) {
					// At 1.5 s the shot resolves: the animation is cleared, the attack ends, and a
					// living target is hit.
					CachedAnimator.SetBool(GetAttackAnimation(), false);
					isAttacking = false;

					if (attackTarget is Creature) {
						Creature target = (Creature)attackTarget;

						// creature already dead/destroyed
						if (target.IsDead) {
							// If the target is already dead, the held item is removed and the
							// target cleared.
							UnsetJobItem();
							attackTarget = null;
						} else {
							// Hit the creature
							if (target.Hit(this)) {
								// A hit that lands stops the target and sends "GetsHit" to its
								// behaviour tree and its child trees.
								if (target.behaviorTree != null) {
									target.StopMoving();
									GameUtils.BehaviorTreeUtils.SendEventToTree(target.behaviorTree, "GetsHit", this);
									GameUtils.BehaviorTreeUtils.SendEventToChildTrees(target.behaviorTree, "GetsHit", this);
								}
							}
						}
					}
				} else if (lastAttackTime + 1.2f <= Time.time) {
					// Creature shot timeline: draw animation on at 0.2 s, bow pulled at 0.5 s,
					// animation off and arrow shown at 0.8 s, bow released and arrow hidden at 1.2
					// s.
					bowComponent.Release();
					UnsetJobItem(JobItem.Arrow);
				} else if (lastAttackTime + 0.8f <= Time.time) {
					CachedAnimator.SetBool(GetAttackAnimation(), false);
					
					// show arrow
					SetJobItem(JobItem.Arrow);
				} else if (lastAttackTime + 0.5f <= Time.time) {
					bowComponent.Pull();
				} else if (lastAttackTime + 0.2f <= Time.time) {
					CachedAnimator.SetBool(GetAttackAnimation(), true);
				}
			}
		}
	}

	public override bool Hit(Creature from) {
		bool ableToBeHit = base.Hit(from);

		if (ableToBeHit) {
			// A hit from a non-NPC human drops party mood to 0, which makes the whole party
			// aggressive.
			if (from is Human && !((Human)from).HumanType.isNPC) {
				Party.Mood = 0f;
			}

			// Being hit cancels a shot in progress: the bow is released, the arrow hidden, and
			// movement stopped.
			bowComponent.Release();
			UnsetJobItem(JobItem.Arrow);
			StopMoving(false);
		}

		return ableToBeHit;
	}

	public override void PlayAttackSound() {
		// play shootsound
		DarkTonic.MasterAudio.MasterAudio.PlaySound3DAtTransformAndForget("bow_shoot", CachedTransform);
	}

	/// <summary>
	/// The tooltip shows the name, with the party name in parentheses when the member has a party;
	/// the false case hides it.
	/// </summary>
	public override void OnTooltip(bool show) {
		if (show) {
			if (Party == null) {
				GameTooltip.Show(gameObject, humanName, string.Empty);
			} else {
				GameTooltip.Show(gameObject, humanName + " (" + Party.partyName + ")", string.Empty);
			}

			return;
		}

		
		GameTooltip.Hide();
	}
}
