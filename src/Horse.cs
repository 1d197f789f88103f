/*
 * Runs a horse that a Human owner may ride, tie to a stand position, or leave idle, on top of the
 * Animal base behaviour. UpdateCall runs every frame: it freezes a tied horse that has been hit,
 * sets the animator walk and run flags and the movement sounds, and adds to standTime while the
 * horse is idle. It then kills the horse or sends a warning once standTime passes
 * GameManager.Instance.horseDeathAfter away from shelter. OnPlaced picks random coat material
 * indices and applies them to every LOD renderer. SetLines and ResetLines move the reins between
 * the rider's hands and the horse body.
 */
using UnityEngine;
using System.Collections.Generic;
using DarkTonic.MasterAudio;

public class Horse : Animal {
	public Human owner;
	public OccupiePosition standPosition;
	/// <summary>
	/// Seconds spent idle. It is reset when the owner rides, on despawn, and each idle frame for a
	/// bandit or Indian owner who is off the horse. It is compared against horseDeathAfter.
	/// </summary>
	public float standTime;

	/// <summary>
	/// Indices into the materials of randomMats[0] and randomMats[1]. They are rolled only for
	/// horses that are not loaded, so restored values are reapplied as they are.
	/// </summary>
	public int rndMatIdx1;
	public int rndMatIdx2;

	public Transform leftLine;
	public Transform rightLine;

	private Vector3 origLocalScale;
	/// <summary>
	/// Reused buffers handed to sharedMaterials: two slots when the template has two material
	/// groups, otherwise one.
	/// </summary>
	private Material[] mats = new Material[2];
	private Material[] indianMats = new Material[1];

	public Material noSattleMaterial;
	public ParticleSystem footSmokeFast;

	// Use this for initialization
	protected override void Awake() {
		// Restored in OnDespawned.
		origLocalScale = CachedTransform.localScale;
		base.Awake();
	}

	// External call
	public override void OnPlaced() {
		IsControlled = true;
		base.OnPlaced();

		// Random.Range on ints excludes the maximum, so 4 materials gives an index from 0 to 3.
		// The second index is rolled only when a second group exists.
		if(!loaded && animalType.templates[templateIndex].randomMats.Length > 0) {

			if(animalType.templates[templateIndex].randomMats.Length > 0) {
				rndMatIdx1 = Random.Range(0, animalType.templates[templateIndex].randomMats[0].materials.Length);
			}

			if(animalType.templates[templateIndex].randomMats.Length > 1) {
				rndMatIdx2 = Random.Range(0, animalType.templates[templateIndex].randomMats[1].materials.Length);
			}
		}

		StopMoving();

        // Runs for loaded horses too, so they get their saved coat back.
        SetMaterials(rndMatIdx1, rndMatIdx2);
		
		// A horse placed as dead gets its reins back on its own body, with both lines at the
		// parent origin.
		if(IsDead) {
			ResetLines();
			leftLine.localPosition = Vector3.zero;
			rightLine.localPosition = Vector3.zero;
		}
	}
	public bool HasStandPosition {
		get { 
			// World has stand position, but is loaded after this so it could be null.
			if(standPosition != null && standPosition.entity != null) {
				return true;
			}
			return false;
		}
	}

	// External call
	public override bool Hit(Creature from) {
		// If animal has owner and this animal has been hit by the npc - redirect to human hit.
		if( owner != null && owner.horse == this && owner.isOnHorse ) {
			return owner.Hit(from);
		}

		return base.Hit(from);
	}
	public override void Death() {
        cellObject2.Hide();
        CachedBakerLODs[0].CheckLod();

		base.Death();



		// The owner is unlinked after base.Death, so both sides drop the reference.
		if(owner != null) {
			owner.UnsetHorse();
			owner = null;
		}

		SetDeathAnimation();

		ResetLines();
		leftLine.localPosition = Vector3.zero;
		rightLine.localPosition = Vector3.zero;

		// Notifies only inside a hall territory. The 300 s cooldown is set even when the player
		// setting hides the message, so it still limits repeats.
		if(HorseInTownRange() && !GameMessages.OnCooldown("horseDied")) {
			if(PlayerPrefs.GetInt("settings.message_types.horse_died", 1) == 1) {
				GameMessages.AddMessage(I2.Loc.ScriptLocalization.Get("animal/horse/message/died"), this, "icon_horse_died");
			}
			GameMessages.SetCooldown("horseDied", 300f);
		}
	}
	/// <summary>
	/// Returns true at the first hall whose territory contains the horse, and false when there are
	/// no halls.
	/// </summary>
	public bool HorseInTownRange() {
		foreach(Hall hall in GameBuildings.halls) {
			if(hall.PointInTerritory(CachedTransform.position)) {
				return true;
			}
		}
		return false;
	}
	// Extended version of Animal skin
	public override void Skin() {
		SetNoSattle();
		base.Skin();
	}

	// Because horse just stand, we standby controller and animal delay
	protected override void PlayIdleSound() {
		// A sound can play only after 120 s since the last one, and then only with a chance of
		// 0.00002 per call. The cooldown grows on every call.
		if(Status == AnimalStatus.Idle && idleSoundCooldown >= 120f && Random.value <= 0.000020f) {
			MasterAudio.PlaySound3DAtTransform(animalType.idleSound, CachedTransform);
            idleSoundCooldown = 0.0f;
		}
        idleSoundCooldown += Time.deltaTime;
	}
	protected override void ExecuteAI() {
		// A horse tied at a Horse-type stand skips the base AI entirely unless its owner is riding
		// it.
		if(!isActiveAndEnabled) {
			return;
		}

		// If Horse does not have owner and it has stand position.
		if(HasStandPosition && standPosition.type == OccupiedType.Horse) {
			// If horse is tied wait for owner to come back and not update the AI.
			if(owner == null || !owner.isOnHorse) {
				return;
			}
		}

		base.ExecuteAI();
	}
	public override void UpdateCall() {
		if(!isActiveAndEnabled) {
			return;
		}

		// FIRST: Check if means according that horse is not randomly walking.
		// If the horse have stand position and stand time is ok and position is horse stand position 
		if(HasStandPosition == true && standTime < GameManager.Instance.horseDeathAfter && standPosition.type == OccupiedType.Horse) {
			// If the horse don't have owner or owner is not riding.
			if(owner == null || !owner.isOnHorse) {
				if(getHit) {
					// If animal is not moving.
					if(Status == AnimalStatus.Idle) {
						if(moveSoundIsPlaying) {
							MasterAudio.StopSoundGroupOfTransform(CachedTransform, animalType.walkSound);
							MasterAudio.StopSoundGroupOfTransform(CachedTransform, animalType.runSound);
							moveSoundIsPlaying = false;
						}

						PlayIdleSound();

						// Increment this if the horse have stand position and is not moving.
						standTime += Time.deltaTime;

						// If the horse have owner, but it was disabled - reset stand time if owner is bandit or indian.
						if(owner != null && owner.horse == this && !owner.isOnHorse) {
							// Bandit and Indian owners keep resetting the timer, so their tied
							// horses never reach the starving checks.
							if(owner.Job == JobType.Bandit || owner is Indian) {
								standTime = 0.0f;
							}
						}
					}
					return;
				}
			}
		}

		base.UpdateCall();

		// If the owner is on horse - give to horse the owner move speed 
		if(IsControlled && owner != null && owner.isOnHorse) {
			CachedAIPathAgent.canMove = false;
			CachedAIPathAgent.canSearch = false;
		}

		// If horse has finished the move - stop moving
		if(isMoving && AnimalReachedTarget()) {
			Status = AnimalStatus.Idle;
			isMoving = false;
			statusTime = 0f;
		}

		// If controls horse and the status is fighting/idle
		if(owner != null && owner.isOnHorse) {
			if(owner.status == HumanStatus.Fighting || owner.status == HumanStatus.Idle) {
				status = AnimalStatus.Idle;
			}
		}

		// Set animator walk/run animations
		if(Status == AnimalStatus.Walking) {

			// Any movement releases the stand position, so a moving horse is no longer tied.
			UnOccupieStandPosition();

			CachedAnimator.SetBool("run", false);
			// Use slow animation at slow speed. ~ inspector value: 0.5
			if(CachedAIPathAgent.speed == 0.5f) {
				CachedAnimator.SetBool("walk_slow", true);
				CachedAnimator.SetBool("walk", false);
			} else {
				CachedAnimator.SetBool("walk_slow", false);
				CachedAnimator.SetBool("walk", true);
			}

			if(footSmoke) {
				footSmoke.Play();
			}
		} else if(Status == AnimalStatus.Running) {

			UnOccupieStandPosition();

			CachedAnimator.SetBool("walk", false);
			CachedAnimator.SetBool("run", true);

			if(footSmokeFast) {
				footSmokeFast.Play();
			}
		} else {

			if(CachedAnimator.isActiveAndEnabled) {
				CachedAnimator.SetBool("walk", false);
				CachedAnimator.SetBool("run", false);
			}
			// Every non-moving frame stops movement and reapplies the death flag for dead horses.
			StopMoving();

			if(IsDead) {
				SetDeathAnimation();
			}
		}

		// Move sounds.
		if(Status == AnimalStatus.Walking && !moveSoundIsPlaying) {
			if(moveSoundIsPlaying) {
				MasterAudio.StopSoundGroupOfTransform(CachedTransform, animalType.runSound);
				moveSoundIsPlaying = false;
			}
			MasterAudio.PlaySound3DFollowTransformAndForget(animalType.walkSound, CachedTransform);
			moveSoundIsPlaying = true;
		} else if(Status == AnimalStatus.Running && !moveSoundIsPlaying) {
			if (moveSoundIsPlaying) {
				MasterAudio.StopSoundGroupOfTransform(CachedTransform, animalType.walkSound);
				moveSoundIsPlaying = false;
			}
			MasterAudio.PlaySound3DFollowTransformAndForget(animalType.runSound, CachedTransform);
			moveSoundIsPlaying = true;
		}

        // Increment stand time and stop the move sound.
        if (Status == AnimalStatus.Idle)
        {
            if (moveSoundIsPlaying) {
                MasterAudio.StopSoundGroupOfTransform(CachedTransform, animalType.walkSound);
                MasterAudio.StopSoundGroupOfTransform(CachedTransform, animalType.runSound);
                moveSoundIsPlaying = false;
            }

            PlayIdleSound();
			standTime += Time.deltaTime;

		} else if(owner != null && owner.horse == this && owner.isOnHorse) {
			standTime = 0f;
		}

		// Kill when standing outside of the building for too long.
		if (!IsDead && standTime > GameManager.Instance.horseDeathAfter && standPosition != null && !standPosition.isInside) {

			if(owner == null || (owner != null && !(owner is Indian) && !(owner is Bandit))) {
				Death();
			}

		} else if(!IsDead && standTime > GameManager.Instance.horseDeathAfter && standPosition == null && owner == null) {

			Death();

		} else if(!IsDead && standTime > GameManager.Instance.horseDeathAfter / 2f && standPosition != null && standPosition.entity != null && !standPosition.isInside && standPosition.entity.entityType != EntityType.IndianCampfire && standPosition.entity.entityType != EntityType.BanditCampfireNew) {

			if(owner != null && !owner.IsDead && !GameMessages.OnCooldown("horseDies")) {

				if(PlayerPrefs.GetInt("settings.message_types.horse_starving", 1) == 1) {
					GameMessages.AddMessage(I2.Loc.ScriptLocalization.Get("animal/horse/message/dies"), this, "icon_horse");
				}
				// The warning cooldown lasts the full limit, so one horse going through the
				// half-way stage gives at most one warning in that span.
				GameMessages.SetCooldown("horseDies", GameManager.Instance.horseDeathAfter);

			} else if (owner == null && !GameMessages.OnCooldown("horseDies")) {

				if(PlayerPrefs.GetInt("settings.message_types.horse_starving", 1) == 1) {
					GameMessages.AddMessage(I2.Loc.ScriptLocalization.Get("animal/horse/message/dies_no_owner"), this, "icon_horse");
				}
				GameMessages.SetCooldown("horseDies", GameManager.Instance.horseDeathAfter);
			}
		}
	}
	public override void StopMoving() {
		if(footSmokeFast) {
			footSmokeFast.Stop();
		}

		base.StopMoving();
	}

	/// <summary>
	/// Flattening y after scaling means the horizontal offset is at most radius and can be near
	/// zero when the direction was near vertical.
	/// </summary>
	private Vector3 FindRandomPointInRange(float radius) {
		Vector3 randomDirection = Random.onUnitSphere.normalized * radius;
		randomDirection.y = 0.0f;

		return CachedTransform.position + randomDirection;
	}

	/// <summary>
	/// An idle, unridden, untied horse that has stood for 2 s walks up to 3 units away from an
	/// unmounted human on layer 14 that has an attack target.
	/// </summary>
	private void OnTriggerStay(Collider col) {
		if(Status == AnimalStatus.Idle && statusTime >= 2.0f) {
			
			// If the horse does not have owner or owner is not on it.
			if (owner == null || (owner != null && !owner.isOnHorse)) {
				
				// If collidde object is player.
				if (col.gameObject.layer == 14 && !HasStandPosition) {
					
					// Objects on layer 14 are expected to carry a Human, because the result is
					// used without a check.
					Human human = col.gameObject.GetComponent<Human>();
					
					// Check if its not human on horse.
					if(human.isOnHorse == false && human.attackTarget != null) {
						
						Vector3 destination = FindRandomPointInRange(3f);
						if(destination != Vector3.zero) {
							MoveTo(destination, WalkSpeed, WalkAngularSpeed, 0.1f);
							Status = AnimalStatus.Walking;
						}
					}
				}
			}
		}
	}

	// Animator
	protected override void SetDeathAnimation() {
		CachedAnimator.SetBool("death", true);
	}
	/// <summary>
	/// Skipped when the animator is inactive, because SetBool needs an active animator.
	/// </summary>
	protected override void DisableAnimations(params string[] without) {
		if(!CachedAnimator.isActiveAndEnabled) {
			return;
		}

		CachedAnimator.SetBool("walk", false);
		CachedAnimator.SetBool("run", false);
		CachedAnimator.SetBool("death", false);
		CachedAnimator.SetBool("gethit", false);
	}

	// Spawn solutions
	protected override void OnSpawned() {
		// Stops move sounds and clears the flag before the base spawn logic runs.
		if(moveSoundIsPlaying) {
			MasterAudio.StopSoundGroupOfTransform(CachedTransform, animalType.walkSound);
			MasterAudio.StopSoundGroupOfTransform(CachedTransform, animalType.runSound);
			moveSoundIsPlaying = false;
		}
		
		base.OnSpawned();
	}

	/// <summary>
	/// Applies the coat to every LOD level renderer. The death material is taken from
	/// randomDeathMats[0] at matIdx1, so that list must be at least as long as randomMats[0].
	/// </summary>
	private void SetMaterials(int matIdx1, int matIdx2) {
        for (int i = 0; i < CachedBakerLODs.Length; i++)
        {
            for (int j = 0; j < CachedBakerLODs[i].lodLevels.Length; j++)
            {
                Renderer rend = CachedBakerLODs[i].lodLevels[j].renderer;

                if (animalType.templates[templateIndex].randomMats.Length > 1)
                {
                    mats[0] = animalType.templates[templateIndex].randomMats[0].materials[matIdx1];
                    mats[1] = animalType.templates[templateIndex].randomMats[1].materials[matIdx2];
                    rend.sharedMaterials = mats;
                }
                else
                {
                    indianMats[0] = animalType.templates[templateIndex].randomMats[0].materials[matIdx1];
                    rend.sharedMaterials = indianMats;
                }
            }
        }

        AnimalTemplate temp = (AnimalTemplate)animalType.templates[templateIndex];
        this.deathMaterial = temp.randomDeathMats[0].materials[matIdx1];
    }
    /// <summary>
    /// Called from Skin. It keeps the coat from randomMats[0] at rndMatIdx1 and replaces the second
    /// slot with noSattleMaterial.
    /// </summary>
    private void SetNoSattle()
    {
        for (int i = 0; i < CachedBakerLODs.Length; i++)
        {
            for (int j = 0; j < CachedBakerLODs[i].lodLevels.Length; j++)
            {
                Renderer rend = CachedBakerLODs[i].lodLevels[j].renderer;

                mats[0] = animalType.Template.randomMats[0].materials[rndMatIdx1]; 
                mats[1] = noSattleMaterial;
                rend.sharedMaterials = mats;
            }
        }
    }

	/// <summary>
	/// True at the first finished stable in the owner's home town that has an inside, unoccupied
	/// Horse-type position. False with no owner or no stables.
	/// </summary>
	private bool FreeStableInTown() {
		if(owner == null) {
			return false;
		}

		List<Building> stables = WorldEventHandler.Instance.GetBuildings.Get().ByEntityType(EntityType.Stable, owner.homeTownEntityId, false);
		if(stables.Count == 0) {
			return false;
		}

		for(int i = 0; i < stables.Count; i++) {
			Building stable = stables[i];
			if(!stable.Unfinished) {
				if(stable.occupiePositions.Length > 0) {
					for(int j = 0; j < stable.occupiePositions.Length; j++) {
						if(stable.occupiePositions[j].isInside == false) {
							continue;
						}

						if(stable.occupiePositions[j].type == OccupiedType.Horse && !stable.occupiePositions[j].Occupied) {
							return true;
						}
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// ResetLines runs first, then each line is parented to a rider's hand bone. The offsets are in
	/// that bone's local space.
	/// </summary>
	public void SetLines(Human human) {
		ResetLines();

		leftLine.parent = human.leftHandBone;
		leftLine.localPosition = new Vector3(-0.021f, 0.149f, 0.081f);

		rightLine.parent = human.rightHandBone;
		rightLine.localPosition = new Vector3(0f, 0.244f, 0.077f);
	}
	/// <summary>
	/// Puts both lines back under the horse at their resting offsets.
	/// </summary>
	public void ResetLines() {
		leftLine.parent = CachedTransform;
		leftLine.localPosition = new Vector3(-0.114f, 0.81f, -0.026f);

		rightLine.parent = CachedTransform;
		rightLine.localPosition = new Vector3(-0.12f, 0.819f, 0.023f);
	}

	/// <summary>
	/// Frees the slot on the entity when one is present. standPosition is nulled in every case.
	/// </summary>
	public void UnOccupieStandPosition() { 
		if(standPosition != null && standPosition.entity != null){
			GameEntity entity = standPosition.entity;
			entity.ResetOccupiePosition(this);
		}
		standPosition = null;
	}
	/// <summary>
	/// Keys are built from the lowercased action name, so Attack becomes
	/// "playeraction/attack_animal", which is formatted with the animal name. With no action, the
	/// tooltip shows the owner's name, or the none label when the owner is missing or dead.
	/// </summary>
	public override void OnTooltip(bool show) {
		if (show) {

			if (InputController.HoverAction == PlayerAction.Attack || InputController.HoverAction == PlayerAction.GatherMeat) {
				GameTooltip.Show (gameObject, string.Format (I2.Loc.ScriptLocalization.Get ("playeraction/" + InputController.HoverAction.ToString ().ToLower () + "_animal"), animalType.TranslatedName), string.Empty);
			} else if (InputController.HoverAction != PlayerAction.None) {
				GameTooltip.Show (gameObject, I2.Loc.ScriptLocalization.Get ("playeraction/" + InputController.HoverAction.ToString ().ToLower ()), string.Empty);
			} else {
				GameTooltip.Show (gameObject, animalType.TranslatedName +" "+ "(" + I2.Loc.ScriptLocalization.Get("menu/horse_owner") + ": " + ((owner != null && !owner.IsDead) ? owner.humanName : I2.Loc.ScriptLocalization.Get("menu/horse_owner_none")) + ")", string.Empty);
			}
		} else {
			GameTooltip.Hide (false);
		}
	}
	/// <summary>
	/// Unlinks the owner and clears the timer and stand position. It also restores the scale and
	/// reins so the next spawn starts fresh.
	/// </summary>
	protected override void OnDespawned() {		
		if(owner != null) {
			owner.UnsetHorse();
			owner = null;
		}

		standTime = 0f;
		standPosition = null;

		CachedTransform.localScale = origLocalScale;
		ResetLines();

		base.OnDespawned();
	}
}
