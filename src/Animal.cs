/*
 * Drives a single animal creature through its life: setup when placed, wandering, herding,
 * breeding, fleeing or fighting, then death, rotting and return to its pool. OnPlaced fills
 * attributes, restores herd and skin data kept on cellObject2, registers the animal in the world
 * list and starts ExecuteAI once per second. ExecuteAI makes the slow decisions: breeding,
 * spotting threats and choosing a waypoint. UpdateCall advances timers by Time.deltaTime and turns
 * path-agent progress into Status and animator flags. Both share Status, isMoving, waitTimer,
 * getsHitTimer and the leader/leaderSize herd fields, and OnDespawned resets them so a pooled
 * instance can be placed again.
 */
using UnityEngine;

using System;
using System.Collections.Generic;
using System.Linq;

using GameUtils;
using GameUtils.ObjectPool;

using Pathfinding;

using PathologicalGames;

using DarkTonic.MasterAudio;

using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

/// <summary>
/// A Creature whose movement runs through the A* path agent and whose persistent data (meat,
/// leather, herd, growth) lives in cellObject2.
/// </summary>
public class Animal : Creature
{
		#region Variables
		/// <summary>
		/// UpdateCall sets this to Cholera once a corpse has lain past choleraDelay, and only if a
		/// flies object is assigned.
		/// </summary>
		public HumanDiseaseType disease;
		/// <summary>
		/// Assign through Status, not this field, so that statusTime is reset as well.
		/// </summary>
		public AnimalStatus status;
		public float currentSpeed;
		/// <summary>
		/// Seconds since Status was last assigned; UpdateCall increases it every frame, dead or
		/// alive.
		/// </summary>
		public float statusTime;
		public bool isFleeing;
		public float deathTime;
		public ParticleSystem footSmoke;
		public GameObject flies;
		public bool moveSoundIsPlaying;
		/// <summary>
		/// Seconds since the last idle sound; PlayIdleSound needs at least 60 before another can
		/// play.
		/// </summary>
		public float idleSoundCooldown;
		/// <summary>
		/// When true, OnPlaced does not enable the path agent, UpdateCall skips growth, status and
		/// animator updates, and ExecuteAI returns before making any decision.
		/// </summary>
		public bool IsControlled;
		/// <summary>
		/// Saved with the animal so that OnPlaced can apply the skinned look again to a loaded
		/// corpse.
		/// </summary>
		public bool skinned;
		public Creature followTarget;
		/// <summary>
		/// Wanted gap to followTarget; UpdateCall sets the speed from it.
		/// </summary>
		public float followDistance;
		public Building homeBuilding;
		/// <summary>
		/// Cache behind the animalType property, filled on first access.
		/// </summary>
		protected AnimalType mAnimalType;
		public Transform insideAnimal;
		/// <summary>
		/// Shared material of the first LOD renderer, saved before the death material is applied
		/// and put back in OnDespawned.
		/// </summary>
		Material origMaterial;
		public Material deathMaterial;
		/// <summary>
		/// Used in place of the root transform once the animal is dead, and as the spawn point for
		/// blood effects.
		/// </summary>
		public Transform spineTransform;
		public BuildingWorkPosition occupieWorkPosition;
		[HideInInspector]
		public Vector3 startPosition;
		/// <summary>
		/// This animal when it leads a herd, another Animal when it follows one, null when it is
		/// alone.
		/// </summary>
		public Animal leader;
		[HideInInspector]
		public Vector3 leaderArea;
		/// <summary>
		/// Herd count kept on the leader itself, including the leader; FindLeader, UnFlock and
		/// breeding change it.
		/// </summary>
		public int leaderSize;
		/// <summary>
		/// Upper limit on herd members, rolled at placement or copied from the herd an animal
		/// joins.
		/// </summary>
		public int herdSize;
		public bool dontFindLeader;
		/// <summary>
		/// Helper GameObject whose position serves as the path agent's destination; MoveTo moves
		/// it.
		/// </summary>
		protected Transform targetTransform;
		/// <summary>
		/// Seconds spent without a new wander order; ExecuteAI picks a waypoint once it passes a
		/// random 10–20.
		/// </summary>
		protected float waitTimer;
		bool scaredByHuman;
		bool isAttacking;
		float attackingCooldown;
		/// <summary>
		/// While zero or above, a hit reaction is running and ExecuteAI makes no decisions; it
		/// counts down in UpdateCall, and once it goes negative getHit is set again.
		/// </summary>
		float getsHitTimer;
		protected bool isMoving;
		/// <summary>
		/// The last attacker, kept so a non-aggressive animal can flee from it when the hit
		/// reaction ends.
		/// </summary>
		GameObject lastAttackFromGO;
		/// <summary>
		/// Resource types shared by all animals, looked up once in Start and used for tooltip
		/// names.
		/// </summary>
		static ResourceType meatType;
		static ResourceType leatherType;
		/// <summary>
		/// Scratch vectors that FindWaypoint overwrites on every call.
		/// </summary>
		Vector3 t = Vector3.zero;
		Vector3 ra = Vector3.zero;
		Vector3 pb = Vector3.zero;
		/// <summary>
		/// Last waypoint chosen by ExecuteAI for idle wandering.
		/// </summary>
		protected Vector3 nextPosi = Vector3.zero;
		/// <summary>
		/// In-game time of placement; breeding waits at least 5 units after it.
		/// </summary>
		float placedTime;
		#endregion
		#region Properties
		/// <summary>
		/// Setting any value, including the current one, restarts statusTime at zero.
		/// </summary>
		public AnimalStatus Status {
			get {return status;}
			set
			{
				status = value;
				statusTime = 0;
			}
		}
		/// <summary>
		/// True only when aggression is enabled in the game settings and the animal type is marked
		/// aggressive.
		/// </summary>
		public bool IsAggressive
		{
			get
			{
				if (!GameManager.Instance.AgressiveAnimals) return false;
				if (animalType.aggressive) return true;
				return false;
			}
		}
		/// <summary>
		/// When dead, this returns the spine bone, so position reads on a corpse follow the spine
		/// rather than the root object.
		/// </summary>
		public override Transform CachedTransform
		{
			get
			{
				if (IsDead)
				{
					return spineTransform;
				}
				else
				{
					if (m_Transform == null) m_Transform = transform;
					return m_Transform;
				}
			}
		}
		/// <summary>
		/// Counts humans whose attack target is this animal and who are not armed; it walks the
		/// full human list on each read.
		/// </summary>
		public override int AmountOfMeleeAttackers
		{
			get
			{
				int a = 0;
				foreach (Human h in GameCreatures.Humans)
				{
					if (h.attackTarget != null && h.attackTarget == this && !h.IsArmed)
					{
						a += 1;
					}
				}
				return a;
			}
		}
		/// <summary>
		/// Setting false starts a 5-second timer; setting true zeroes it. Both values stop
		/// ExecuteAI until UpdateCall has counted the timer below zero.
		/// </summary>
		public override bool GetHit
		{
			get
			{
				return getHit;
			}
			set
			{
				getHit = value;
				if (!getHit)
				{
					getsHitTimer = 5f;
				}
				else
				{
					getsHitTimer = 0f;
				}
			}
		}
		/// <summary>
		/// Meat is slot 0 of the cell object's fill amounts; the getter returns 0 without a cell
		/// object, but the setter requires one.
		/// </summary>
		public int MeatAmount
		{
			get
			{
				if (cellObject2 == null) return 0;
				return cellObject2.fillAmounts[0];
			}
			set
			{
				cellObject2.fillAmounts[0] = value;
			}
		}

		/// <summary>
		/// Leather is slot 1; a cell object with a single slot reads as 0 leather.
		/// </summary>
		public int LeatherAmount
		{
			get
			{
				if (cellObject2 == null) return 0;
				if (cellObject2.fillAmounts.Length == 1) return 0;
				return cellObject2.fillAmounts[1];
			}
			set
			{
				cellObject2.fillAmounts[1] = value;
			}
		}
		public override float AttackDamage
		{
			get
			{
				return 0.1f;
			}
		}
		public override bool CanFightBack
		{
			get
			{
				return animalType.FightBackByAttack;
			}
		}
		/// <summary>
		/// Resolved from entityType on first access and cached for the life of the instance.
		/// </summary>
		[HideInInspector]
		public AnimalType animalType
		{
			get
			{
				if (mAnimalType == null)
				{
					mAnimalType = GameCreatures.GetAnimalTypeByEntityType(entityType);
				}
				return mAnimalType;
			}
		}
		/// <summary>
		/// Backed by the "a_health" attribute. The attribute reference is cached, and OnDespawned
		/// clears it so it is looked up again on reuse.
		/// </summary>
		public override float Health {
			get
			{
				if (healthValue == null)
				{
					healthValue = GetAttribute("a_health");
				}
				return healthValue.Value;
			}
			set
			{
				if (healthValue == null)
				{
					healthValue = GetAttribute("a_health");
				}
				healthValue.Value = value;
			}
		}
		#endregion
		#region Actions
		/// <summary>
		/// The behavior tree starts disabled; OnPlaced pushes speeds into it only when something
		/// else has enabled it.
		/// </summary>
		protected override void Awake()
		{
			base.Awake();
			if (behaviorTree != null)
			{
				behaviorTree.enabled = false;
			}
		}
		/// <summary>
		/// Static resource types are resolved only by the first animal to start and then reused by
		/// all.
		/// </summary>
		protected override void Start()
		{
			base.Start();
			if (meatType == null)
			{
				meatType = GameResources.GetResourceTypeByEntityType(EntityType.Meat);
			}
			if (leatherType == null)
			{
				leatherType = GameResources.GetResourceTypeByEntityType(EntityType.Leather);
			}
		}
		/// <summary>
		/// Prepares a freshly placed or loaded animal. The order matters: herd and scale data are
		/// restored before attributes are built, and the AI invoke starts last, once the path agent
		/// is ready.
		/// </summary>
		public override void OnPlaced()
		{
			placedTime = GameManager.InGameTimeGone;
			base.OnPlaced();

			// A loaded corpse that was skinned gets its death material again.
			if (loaded)
			{
				if (skinned && IsDead)
				{
					Skin();
				}
			}
			if (cellObject2 != null)
			{
				// A leader saved on its cell object takes up leadership again with a count of 1;
				// followers that carry the same herdId can join again through FindLeader.
				if (cellObject2.isLeader)
				{
					leader = this;
					leaderSize = 1;
				}
			}

			if (cellObject2 != null)
			{
				// A growTime of zero marks a fully grown animal, which gets the template's default
				// scale unless that scale is all zeros.
				if (cellObject2.growTime == 0f)
				{
					if (((AnimalTemplate)animalType.templates[templateIndex]).defaultScale != Vector3.zero)
					{
						RawCachedTransform.localScale = ((AnimalTemplate)animalType.templates[templateIndex]).defaultScale;
					}
				}
			}

			// Attributes are created only when the dictionary is empty, so placing a reused
			// instance again does not Add duplicate keys, which Dictionary.Add would throw on.
			if (attributes.Count == 0)
			{
				for (int i = 0; i < animalType.attributes.Length; i++)
				{
					attributes.Add(animalType.attributes[i].key, ListObjectPool<AttributeValue>.Claim().Initialize(animalType.attributes[i].key, animalType.attributes[i]));
					attributesList.Add(attributes[animalType.attributes[i].key]);
				}
			}

			// Copies movement speeds into the behavior tree's shared variables.
			if (behaviorTree != null)
			{
				if (behaviorTree.enabled)
				{
					SharedFloat wSpeed = ((SharedFloat)behaviorTree.GetVariable("walkSpeed"));
					wSpeed.Value = walkSpeed;
					SharedFloat wRotSpeed = ((SharedFloat)behaviorTree.GetVariable("walkAngularSpeed"));
					wRotSpeed.Value = walkAngularSpeed;
					SharedFloat rSpeed = ((SharedFloat)behaviorTree.GetVariable("runSpeed"));
					rSpeed.Value = runSpeed;
					SharedFloat rRotSpeed = ((SharedFloat)behaviorTree.GetVariable("runAngularSpeed"));
					rRotSpeed.Value = runAngularSpeed;
				}
			}
	
			// The first roll is used only without a cell object. Otherwise a stored maxHerdSize of
			// 0 means no size was rolled yet, and the new roll is written back so it lasts across
			// reloads.
			herdSize = UnityEngine.Random.Range(animalType.minHerdSize, animalType.maxHerdSize);
			if (cellObject2 != null)
			{
				herdSize = cellObject2.maxHerdSize == 0 ? UnityEngine.Random.Range(animalType.minHerdSize, animalType.maxHerdSize) : cellObject2.maxHerdSize;
				cellObject2.maxHerdSize = herdSize;
			}

			startPosition = CachedTransform.position;
			// Starting at 10 instead of 0 lets the first idle wander come sooner, since ExecuteAI
			// compares against a random 10–20.
			waitTimer = 10f;
			// The agent stays stopped until MoveTo gives it a destination.
			CachedAIPathAgent.speed = 0f;
			CachedAIPathAgent.canMove = false;
			CachedAIPathAgent.canSearch = false;
			if (!IsControlled)
			{
				CachedAIPathAgent.enabled = true;
			}
			
			// Registers with the world animal list; OnDespawned removes it again.
			WorldEventHandler.Animals.Get.Invoke().Add(this);

			// Runs ExecuteAI at once and then every second until OnDespawned cancels it.
			InvokeRepeating("ExecuteAI", 0f, 1f);
		}
		/// <summary>
		/// Returns null for an unknown key.
		/// </summary>
		public override AttributeValue GetAttribute(string key)
		{
			AttributeValue av = null;
			attributes.TryGetValue(key, out av);
			return av;
		}
		/// <summary>
		/// Unknown keys are ignored, not added.
		/// </summary>
		public override void SetAttributeValue(string key, float value)
		{
			if (attributes.ContainsKey(key))
			{
				attributes[key].Value = value;
			}
		}
		/// <summary>
		/// The base class decides whether the hit lands. An animal that fights back turns on a
		/// human attacker who is not inside a building, either when it has no target or when it
		/// cannot reach its current one. A hit that lands while getHit is true starts a 1-second
		/// reaction: it stops moving, plays sounds and sets gethit, and clears getHit so later
		/// blows do not restart the reaction. Health at or below zero calls Death.
		/// </summary>
		public override bool Hit(Creature from)
		{
			bool hit = base.Hit(from);
			if (CanFightBack)
			{
				if (from is Human)
				{
					if (!((Human)from).IsInside(null))
					{
						if (attackTarget == null)
						{
							attackTarget = from;
						}
						else if (!canAttackTarget)
						{
							attackTarget = from;
						}
					}
				}
			}
			if (hit)
			{
				if (((Human)from).HasGunOut)
				{
					SpawnBloodSplash();
				}
				if (getHit)
				{
					StopMoving();
					from.PlayAttackSound();
					PlayHitSound();
					CachedAnimator.SetBool("gethit", true);
					getsHitTimer = 1;
					getHit = false;
					lastAttackFromGO = from.CachedGameObject;
				}
				if (Health <= 0f)
				{
					Death();
				}
			}
			return hit;
		}
		public void PlayHitSound()
		{
			MasterAudio.PlaySound3DAtTransformAndForget(animalType.getHitSound, CachedTransform, 1f, null, 0.1f);
		}
		public override void PlayAttackSound()
		{
			if (!string.IsNullOrEmpty(animalType.attackSound))
			{
				MasterAudio.PlaySound3DAtTransformAndForget(animalType.attackSound, CachedTransform, 1f);
			}
		}
		/// <summary>
		/// Blood comes from the spine when one is set, otherwise from the root, and is spawned from
		/// the "Objects" pool.
		/// </summary>
		public void SpawnBloodSplash()
		{
			Vector3 pos = CachedTransform.position;
			if (spineTransform != null) {
				pos = spineTransform.position;
			}
			PoolManager.Pools["Objects"].Spawn("bloodsplash", pos, Quaternion.identity);
		}
		/// <summary>
		/// Releases any earlier position first, so an animal holds at most one work position.
		/// </summary>
		public void OccupieWorkPosition(BuildingWorkPosition position)
		{
			UnOccupieWorkPosition();
			occupieWorkPosition = position;
			position.occupied = true;
			position.occupiedBy = this;
		}
		public void UnOccupieWorkPosition()
		{
			if (occupieWorkPosition != null)
			{
				occupieWorkPosition.occupied = false;
				occupieWorkPosition.occupiedBy = null;
				occupieWorkPosition = null;
			}
		}
		/// <summary>
		/// Returns true on the first cached cell object whose herdId equals this animal's.
		/// </summary>
		bool IsLeaderAlive()
		{
			foreach (CellObject2 o in ClusterManager2.cachedCellObjects)
			{
				if (o.herdId == cellObject2.herdId)
				{
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Keeps or finds a herd. A leader counting only itself that is not saved as a leader gives
		/// up leadership; a follower with a living leader does nothing. Otherwise it scans nearby
		/// same-type, living, spawned animals and acts on the first neighbour that fits one of
		/// three cases, then stops.
		/// </summary>
		public void FindLeader()
		{
			if (dontFindLeader)
				return;

			// leaderSize 1 means no followers have joined.
			if (leader == this)
			{
				if (leaderSize <= 1)
				{
					if (!cellObject2.isLeader)
					{
						leader = null;
						leaderSize = 0;
					}
				}
			}
			else
			{
				if (leader != null && !leader.IsDead)
				{
					return;
				}

				// A dead leader's herd is dropped, so this animal may form or join a new one.
				if (leader != null && leader.IsDead)
				{
					leader = null;
					cellObject2.herdId = string.Empty;
					cellObject2.currentHerdSize = 0;
				}

				leaderSize = 0;
				// Finds herd colliders within the type's herdDistance; each collider is expected
				// to sit under the Animal object, which is read from its parent.
				Collider[] cols = Physics.OverlapSphere(CachedTransform.position, animalType.herdDistance, 131072);
				Animal otherAnimal = null;
				for (int i = 0; i < cols.Length; i++)
				{
					if (cols[i].transform != null)
						otherAnimal = cols[i].transform.parent.GetComponent<Animal>();
					if (otherAnimal != null)
					{
						if (otherAnimal == this)
							continue;
						if (entityType != otherAnimal.entityType)
							continue;
						if (otherAnimal.IsDespawned)
							continue;
						if (otherAnimal.IsDead)
							continue;
						// New herd: two grown, leaderless animals with no herdId. Example:
						// leaderSize goes 0 → 2 and currentHerdSize is set to 2, counting both
						// animals.
						if (cellObject2.Grown() && leader == null && otherAnimal.leader == null && string.IsNullOrEmpty(cellObject2.herdId) && string.IsNullOrEmpty(otherAnimal.cellObject2.herdId))
						{
							leader = this;
							cellObject2.isLeader = true;
							cellObject2.herdId = RandomUtils.GetUniqueID();
							otherAnimal.leader = this;
							otherAnimal.cellObject2.herdId = cellObject2.herdId;
							leaderSize += 2;
							cellObject2.currentHerdSize = 2;
							break;
						}
						else if (leader == null && otherAnimal.leader != null && otherAnimal.leader.cellObject2 != null && !string.IsNullOrEmpty(cellObject2.herdId) && cellObject2.herdId == otherAnimal.cellObject2.herdId && otherAnimal.leader.leaderSize < otherAnimal.leader.herdSize && otherAnimal.leader.leaderSize < otherAnimal.leader.herdSize)
						{
							leader = otherAnimal.leader;
							cellObject2.herdId = leader.cellObject2.herdId;
							leader.leaderSize += 1;
							herdSize = otherAnimal.herdSize;
							cellObject2.maxHerdSize = herdSize;
							break;
						}
						else if (leader != null && otherAnimal.leader != leader && otherAnimal.leader.cellObject2 != null && string.IsNullOrEmpty(cellObject2.herdId) && otherAnimal.leader != null && otherAnimal.leader.leaderSize >= leader.leaderSize && otherAnimal.leader.leaderSize < otherAnimal.leader.herdSize)
						{
							leader.leaderSize -= 1;
							otherAnimal.leader.leaderSize += 1;
							otherAnimal.leader.cellObject2.currentHerdSize += 1;
							leader = otherAnimal.leader;
							
							cellObject2.herdId = leader.cellObject2.herdId;
							herdSize = otherAnimal.herdSize;
							cellObject2.maxHerdSize = herdSize;
							break;
						}
					}
				}

			}
		}
		/// <summary>
		/// Only a follower leaves; a leader calling this keeps leading. The leader's counts drop by
		/// one and this animal's herdId is cleared.
		/// </summary>
		public void UnFlock()
		{
			if (leader != null)
			{
				if (leader != this)
				{
					leader.leaderSize -= 1;
					if (leader.cellObject2 != null)
					{
						leader.cellObject2.currentHerdSize -= 1;
					}
					if (cellObject2 != null)
					{
						cellObject2.herdId = string.Empty;
					}
					leader = null;
				}
			}
		}
		public void WalkTimeOut()
		{
			UnFlock();
		}
		/// <summary>
		/// A collider on layer 17 that this animal enters is stored by its parent; leaving any such
		/// collider clears it.
		/// </summary>
		public override void OnTriggerEnter(Collider col)
		{
			if (col.gameObject.layer == 17)
			{
				insideAnimal = col.transform.parent;
			}
		}
		public override void OnTriggerExit(Collider col)
		{
			if (col.gameObject.layer == 17)
			{
				insideAnimal = null;
			}
		}
		/// <summary>
		/// The agent's own check is confirmed on the ground plane: both heights are flattened to 10
		/// and the gap must be within endReachedDistance + 0.25. Example: with 0.1 the animal must
		/// be within 0.35. On success the target snaps to the animal so the agent stops closing the
		/// rest of the gap.
		/// </summary>
		protected bool AnimalReachedTarget()
		{
			if (CachedAIPathAgent.TargetReached)
			{
				Vector3 animalS = CachedTransform.position;
				animalS.y = 10;
				Vector3 target = CachedAIPathAgent.target.position;
				target.y = 10;
				float distance = Vector3.Distance(target, animalS);
				
				if (distance <= CachedAIPathAgent.endReachedDistance+0.25f) {
					CachedAIPathAgent.target.position = animalS;
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Only idle animals past the 60-second cooldown can play the sound, and then with a 0.0001
		/// chance per call; the cooldown grows on every call whatever the status.
		/// </summary>
		protected virtual void PlayIdleSound()
		{
			if (Status == AnimalStatus.Idle)
			{
				if (idleSoundCooldown >= 60f)
				{
					if (UnityEngine.Random.value <= 0.0001f)
					{
						MasterAudio.PlaySound3DAtTransform(animalType.idleSound, CachedTransform, 1f, null, 0f, null, false, false);
						idleSoundCooldown = 0f;
					}
				}
			}
			idleSoundCooldown += Time.deltaTime;
		}
		/// <summary>
		/// Per-frame update. A corpse counts deathTime toward flies and rotting. A living animal
		/// grows, derives Status from the path agent, runs the hit-reaction timer, and then follows
		/// or fights.
		/// </summary>
		public virtual void UpdateCall()
		{

			statusTime += Time.deltaTime;

			if (IsDead)
			{
				deathTime += Time.deltaTime;
				// Rot runs once despawnDelay is passed, otherwise flies appear after choleraDelay.
				if (deathTime > animalType.despawnDelay)
				{
					Rot();
				}
				else
				{
					if (deathTime > animalType.choleraDelay)
					{
						if (flies != null)
						{
							disease = HumanDiseaseType.Cholera;
							flies.SetActive(true);
						}
					}
				}
			}
			else
			{
				PlayIdleSound();

				if (!IsControlled)
				{
					if (cellObject2 != null)
					{
						if (cellObject2.growTime != 0f)
						{
							// Scale starts at 0.5 and grows linearly to 1. Example: growTime 100
							// and age 25 give 0.25 + 0.5 = 0.75; at age 50 it reaches 1, and
							// growTime is set to 0 so growth stops for good.
							float scale = Mathf.Clamp((GameManager.InGameTimeGone - cellObject2.CreationTime) / cellObject2.growTime + 0.5f, 0.5f, 1f);
							RawCachedTransform.localScale = ((AnimalTemplate)animalType.templates[templateIndex]).defaultScale*scale;
							if (scale == 1f)
							{
								cellObject2.growTime = 0f;
							}
						}
					}

					// Status is read from the agent's speed, which MoveTo set exactly to the
					// requested value; following is checked first because it uses varying speeds.
					if (followTarget != null && isMoving && !AnimalReachedTarget()  && CachedAIPathAgent.speed == currentSpeed)
					{
						Status = AnimalStatus.Walking;
					}
					else if (isMoving && !AnimalReachedTarget()  && CachedAIPathAgent.speed == WalkSpeed)
					{
						Status = AnimalStatus.Walking;
					}
					else if (isMoving && !AnimalReachedTarget() && CachedAIPathAgent.speed == RunSpeed)
					{
						Status = AnimalStatus.Running;
					}
					else if (isMoving && AnimalReachedTarget())
					{
						Status = AnimalStatus.Idle;
						isMoving = false;
						waitTimer = 0f;
						CachedAIPathAgent.canMove = false;
						CachedAIPathAgent.canSearch = false;
						scaredByHuman = false;
						isFleeing = false;
					}

					if (Status == AnimalStatus.Walking)
					{
						CachedAnimator.SetBool("run", false);
						CachedAnimator.SetBool("walk", true);
					}
					else if (Status == AnimalStatus.Running)
					{
						CachedAnimator.SetBool("walk", false);
						CachedAnimator.SetBool("run", true);
					}
					else
					{
						CachedAnimator.SetBool("walk", false);
						CachedAnimator.SetBool("run", false);
					}

				}


				// The hit reaction has ended: getHit is restored, and a non-aggressive animal
				// flees from its last attacker once and drops its target.
				if (getsHitTimer < 0)
				{
					getHit = true;
					if (lastAttackFromGO != null)
					{
						if (!IsAggressive)
						{
							TryToFlee(lastAttackFromGO);
							attackTarget = null;
							lastAttackFromGO = null;
						}
					}
				}
				if (getsHitTimer >= 0)
				{
					// The gethit animator flag is cleared in the final second of the reaction.
					if (getsHitTimer < 1)
					{
						CachedAnimator.SetBool("gethit", false);
					}
					getsHitTimer -= Time.deltaTime;
				}
				else
				{
					if (followTarget != null)
					{
						if (!followTarget.IsDead && !(followTarget is Human && ((Human)followTarget).IsRaging))
						{
							// Speed bands around followDistance. Example with distance 1: at 1.3
							// it stands still, at 1.7 it walks, at 2.4 it goes at 1.5× walk speed.
							float speed = WalkSpeed;
							float dist = Vector3.Distance(CachedTransform.position, followTarget.CachedTransform.position);
							if (dist < followDistance+0.5f)
							{
								speed = 0.0f;
							}
							else if (dist > followDistance+1f)
							{
								speed = WalkSpeed * 1.5f;
							}
							MoveTo(followTarget.CachedTransform.position, speed, WalkAngularSpeed, followDistance);
						}
						else if (followTarget.IsDead || (followTarget is Human && ((Human)followTarget).IsRaging))
						{
							StopFollow();
						}
					}
					else
					{
						if (attackTarget != null)
						{
							Creature target = (Creature)attackTarget;
							// A gone target resets the fight and returns, which also skips the
							// waitTimer increase for this frame.
							if (target.IsDead || target.IsDespawned)
							{
								ResetAttackTarget();
								return;
							}
							attackingCooldown += Time.deltaTime;
							float distance = Vector3.Distance(CachedTransform.position, target.CachedTransform.position);
							if (canAttackTarget && distance <= MeleeRange+0.2f)
							{
								Vector3 relativePos = Vector3.zero;
								Quaternion tRotation = Quaternion.identity;
								relativePos = target.CachedTransform.position - CachedTransform.position;
								tRotation = Quaternion.LookRotation(relativePos);
								// The animal first turns at 200 degrees a second until it faces
								// the target within 15 degrees, and only then attacks.
								float angle = Quaternion.Angle(this.CachedTransform.rotation, tRotation);

								if (angle > 15)
								{
									CachedAnimator.SetBool("walk", true);
									CachedTransform.rotation = Quaternion.RotateTowards(CachedTransform.rotation, tRotation, 200f * Time.deltaTime);
								}
								else
								{

									// isAttacking blocks further blows until attackingCooldown
									// passes 2.5 seconds, so a blow lands about every 2.5 seconds;
									// the attack flag drops after 0.5.
									if (attackingCooldown > 2.5f)
									{
										this.isAttacking = false;
										attackingCooldown = 0f;
									}
									else if (attackingCooldown > 0.5f)
									{
										CachedAnimator.SetBool("attack", false);
									}
									DisableAnimations();

									Status = AnimalStatus.Fighting;
									if (!isAttacking)
									{
										CachedAnimator.SetBool("walk", false);

										CachedAnimator.speed = 1f;

										isAttacking = true;
										CachedAnimator.SetBool("attack", true);
										// Only targets with a behavior tree are struck; a landed
										// hit that left the target's getHit true sends "GetsHit"
										// to its tree and child trees.
										if (target.behaviorTree != null)
										{
											if (target.Hit(this))
											{
												if (target.getHit)
												{
													BehaviorTreeUtils.SendEventToTree(target.behaviorTree, "GetsHit", this);
													BehaviorTreeUtils.SendEventToChildTrees(target.behaviorTree, "GetsHit", this);
												}
											}
										}
									}
								}
							}
							else
							{
								// In every branch except an assigned melee slot, the destination
								// is the target's own position; a slot puts it on a circle of
								// MeleeRange around the target.
								Vector3 p = target.CachedTransform.position;

								if (!canAttackTarget && distance <= MeleeRange+3)
								{
									if (!target.AttackPermission(this))
									{
										p = target.CachedTransform.position;
									}
								}
								else if (currentMeleePosition != -1)
								{
									p = GetPositionAroundCircle(target.CachedTransform.position, currentMeleePosition, MeleeRange);
								}
								else
								{
									p = target.CachedTransform.position;
								}
								MoveTo(p, RunSpeed, RunAngularSpeed, 0.1f);

							}
						}
					}
				}
				waitTimer += Time.deltaTime;
			}
		}
		/// <summary>
		/// Once-a-second decisions. A fall below height 0 despawns the animal, and the helper
		/// target is created if it is missing. Dead, following, controlled or hit-reacting animals
		/// decide nothing further.
		/// </summary>
		protected virtual void ExecuteAI()
		{
			if (CachedTransform.position.y < 0)
			{
				Despawn();
			}
			if (targetTransform == null)
			{
				targetTransform = new GameObject(name + "target").transform;
				CachedAIPathAgent.target = targetTransform;
			}

			if (IsDead)
			{
				return;
			}
			
			if (followTarget != null)
			{
				return;
			}
			
			if (IsControlled)
				return;

			if (getsHitTimer >= 0)
			{
				return;
			}

			if (Status != AnimalStatus.Fighting)
			{
				if (Status == AnimalStatus.Walking && !isFleeing)
				{
					// Breeding needs all of these: the setting on, being the herd's grown leader,
					// a herd of at least 2 and below its maximum, more than 5 units since
					// placement, and the breed cooldown passed or never bred. At 5% per one-second
					// tick, an eligible walking leader breeds about once every 20 seconds on
					// average.
					if (GameManager.Instance.WildAnimalsBreed)
					{
						if (leader == this)
						{
							if (cellObject2.Grown())
							{
								if (cellObject2.currentHerdSize >= 2)
								{
									if (cellObject2.currentHerdSize < cellObject2.maxHerdSize)
									{
										if (placedTime + 5f < GameManager.InGameTimeGone)
										{
											if (cellObject2.lastGrowTime == 0 || cellObject2.lastGrowTime+GameManager.Instance.animalBreedCooldown < GameManager.InGameTimeGone)
											{
												if (UnityEngine.Random.value <= 0.05f)
												{
													Vector3 r = Vector3.zero;
													r.y = UnityEngine.Random.Range(0f, 360f);
													// The calf appears 3 units from the parent with a
													// random yaw, copies its meat and leather, starts
													// growing from half size and carries the herd's id.
													CellObject2 cellObject = ListObjectPool<CellObject2>.Claim().Initialize(animalType, MeatAmount, templateIndex, GameUtils.VectorUtils.RandomPointOnCircleEdge(3f)+CachedTransform.position, Quaternion.Euler(r), cellObject2.biom, false, true);
													cellObject.fillAmounts = new int[2];
													cellObject.fillAmounts[0] = MeatAmount;
													cellObject.fillAmounts[1] = LeatherAmount;

													cellObject.CreationTime = GameManager.InGameTimeGone;
													cellObject.growTime = GameManager.Instance.defaultAnimalGrowTime;
													cellObject.herdId = cellObject2.herdId;
													cellObject2.currentHerdSize += 1;
													Animal animal = (Animal)cellObject.GetEntity(false);
													animal.leader = this;
													leaderSize += 1;

													cellObject2.lastGrowTime = GameManager.InGameTimeGone;

												}
											}
										}
									}
								}
							}
						}
					}
					if (IsAggressive)
					{
						// Each qualifying human within 10 units is passed to Attack; humans
						// indoors, at a front door, dead, mounted, working as Hunter or entering
						// town are skipped.
						Collider[] cols = Physics.OverlapSphere(CachedTransform.position, 10f, 16384);
						if (cols.Length > 0)
						{
							for (int i = 0; i < cols.Length; i++)
							{
								Human h = cols[i].transform.parent.GetComponent<Human>();
								if (h.IsInside(null) || h.IsInsideFrontDoor(null) || h.IsDead || h.isOnHorse || h.Job == JobType.Hunter || h.entersTown)
									continue;
								Attack(h, false);
							}
						}
					}
					else if (animalType.scaredByBuildings || animalType.scaredByHumans)
					{
						// The animal flees from the first nearby collider its type fears, skipping
						// objects tagged "Hunter"; if a flee waypoint is invalid, it tries the
						// next collider.
						Collider[] scaredCols = Physics.OverlapSphere(CachedTransform.position, 10f, 17408);
						if (scaredCols.Length > 0)
						{
						
							for (int i = 0; i < scaredCols.Length; i++)
							{
								if (scaredCols[i].gameObject.layer == 10 && !animalType.scaredByBuildings)
								{
									continue;
								}
								if (scaredCols[i].gameObject.layer == 14 && !animalType.scaredByHumans)
								{
									continue;
								}
								if (scaredCols[i].gameObject.tag == "Hunter")
								{
									continue;
								}
								if (TryToFlee(scaredCols[i].gameObject))
									break;
							}
						}
					}
				}
				else if (Status == AnimalStatus.Idle)
				{
					if (followTarget == null)
					{
						if (attackTarget == null)
						{
							// A fresh 10–20 threshold is rolled on every tick. waitTimer resets
							// even when the waypoint is invalid, so the next try waits a full
							// cycle.
							if (waitTimer > UnityEngine.Random.Range(10f, 20f))
							{
								FindLeader();

								nextPosi = FindWaypoint();

								if (WaypointValid(nextPosi))
								{
									MoveTo(nextPosi, walkSpeed, walkAngularSpeed, 0.1f);
								}
								waitTimer = 0f;
							}
						}
					}
				}
			}
		}
		/// <summary>
		/// The cell object stays active while the fight lasts; the status becomes Fighting, and an
		/// aggressive animal also sets AttackOnSight.
		/// </summary>
		public override void Attack(GameEntity from, bool doubleClick = false)
		{
			if (cellObject2 != null)
			{
				cellObject2.disableDeactivation = true;
			}
			base.Attack(from, doubleClick);
			Status = AnimalStatus.Fighting;
			if (IsAggressive)
			{
				AttackOnSight = true;
			}
		}
		/// <summary>
		/// The only place that starts agent movement. currentSpeed mirrors the agent speed for
		/// UpdateCall's status check, and endReachedDistance feeds AnimalReachedTarget.
		/// </summary>
		public void MoveTo(Vector3 point, float speed, float turnSpeed, float distance = 0.1f)
		{
			if (targetTransform == null)
			{
				targetTransform = new GameObject(name + "target").transform;
			}
			CachedAIPathAgent.target = targetTransform;
			CachedAIPathAgent.target.position = point;
			CachedAIPathAgent.speed = speed;
			currentSpeed = speed;
			CachedAIPathAgent.rotationSpeed = turnSpeed;
			CachedAIPathAgent.enabled = true;
			CachedAIPathAgent.canMove = true;
			CachedAIPathAgent.canSearch = true;
			isMoving = true;
			CachedAIPathAgent.endReachedDistance = distance;
		}
		/// <summary>
		/// Leaves the fight as Idle. Setting getsHitTimer to 0 makes UpdateCall run one more
		/// reaction pass before getHit is restored.
		/// </summary>
		public override void ResetAttackTarget(bool unsetWeapons = true)
		{
			base.ResetAttackTarget();
			if (AnimatorHasParameter.HasParameter(CachedAnimator, "attack"))
			{
				CachedAnimator.SetBool("attack", false);
			}
			Status = AnimalStatus.Idle;
			attackingCooldown = 0f;
			isAttacking = false;
			this.getsHitTimer = 0f;
		}
		/// <summary>
		/// Returns false and stays put when the flee point fails WaypointValid; a source on layer
		/// 14 marks the flight as caused by a human.
		/// </summary>
		bool TryToFlee(GameObject fleeFrom)
		{
			Vector3 p = FleeWaypoint(fleeFrom.transform.position);
			if (WaypointValid(p))
			{
				MoveTo(p, runSpeed, runAngularSpeed, 0.1f);
				if (fleeFrom.layer == 14)
				{
					scaredByHuman = true;
				}
				isFleeing = true;
				return true;
			}
			return false;
		}
		/// <summary>
		/// The point lies roamingArea.x away, directly opposite the threat. When both positions are
		/// equal, a random direction with x and z in [0,1] is used unnormalised, giving up to about
		/// 1.41 × roamingArea.x.
		/// </summary>
		Vector3 FleeWaypoint(Vector3 fleeFrom)
		{
			Vector3 target = (CachedTransform.position - fleeFrom).normalized;
			if (target == Vector3.zero)
			{
				target = new Vector3(UnityEngine.Random.value, 0, UnityEngine.Random.value);
			}
			return CachedTransform.position + target * animalType.roamingArea.x;
		}
		/// <summary>
		/// A leader sizes its box as leaderSize × leaderAreaMultiplier + 1 per axis. Example: 3
		/// members and multiplier 2 give ±7 around it. Followers sample within their leader's box
		/// around the leader; others use roamingArea around startPosition. Height is fixed at 10.
		/// </summary>
		public Vector3 FindWaypoint()
		{
			t = Vector3.zero;
			if (leader == this)
			{
				leaderArea = Vector3.one * (leaderSize * animalType.leaderAreaMultiplier + 1f);
			}
			ra = Vector3.zero;
			pb = Vector3.zero;
			if (leader != null && leader != this)
			{
				ra = leader.leaderArea;
				pb = leader.CachedTransform.position;
			}
			else
			{
				ra = animalType.roamingArea;
				pb = startPosition;
			}
			t.x = UnityEngine.Random.Range(-ra.x, ra.x) + pb.x;
			t.z = UnityEngine.Random.Range(-ra.z, ra.z) + pb.z;
			t.y = 10f;
			return t;
		}
		/// <summary>
		/// Uses the same box as FindWaypoint, edges included, and also refreshes leaderArea for a
		/// leader.
		/// </summary>
		private bool IsWaypointInsideRoamingArea(Vector3 point)
		{
			Vector3 ra = Vector3.zero;
			if (leader == this)
			{
				leaderArea = Vector3.one * (leaderSize * animalType.leaderAreaMultiplier + 1f);
			}
			Vector3 ra2 = Vector3.zero;
			Vector3 pb = Vector3.zero;
			if (leader != null && leader != this)
			{
				ra2 = leader.leaderArea;
				pb = leader.CachedTransform.position;
			}
			else
			{
				ra2 = animalType.roamingArea;
				pb = startPosition;
			}
			if (point.x < -ra2.x + pb.x || point.x > ra2.x + pb.x || point.z < -ra2.z + pb.z || point.z > ra2.z + pb.z)
			{
				return false;
			}
			return true;
		}
		/// <summary>
		/// A point is usable only if it lies inside the map rectangle, the terrain there is higher
		/// than 9.98, and no collider in mask 1024 or tagged "Mountain" lies within 0.5 of it.
		/// </summary>
		bool WaypointValid(Vector3 targetPosition)
		{
			if (!VectorUtils.PointInRectangle2D(new Vector2(targetPosition.x, targetPosition.z), ProceduralMap.Instance.Center2D, ProceduralMap.Instance.TerrainSize.x, ProceduralMap.Instance.TerrainSize.y))
			{
				return false;
			}
			if (Terrain.activeTerrain.SampleHeight(targetPosition) <= 9.98f)
			{
				return false;
			}
			if (Physics.CheckSphere(targetPosition, 0.5f, 1024))
			{
				return false;
			}
			Collider[] cols = Physics.OverlapSphere(targetPosition, 0.5f, Int32.MinValue);
			for (int i = 0; i < cols.Length; i++)
			{
				if (cols[i].tag == "Mountain")
				{
					return false;
				}
			}
		
			return true;
		}
		/// <summary>
		/// Clears walk, run, death and gethit; the attack flag is handled in UpdateCall and
		/// ResetAttackTarget.
		/// </summary>
		protected override void DisableAnimations(params string[] without)
		{
			CachedAnimator.SetBool("walk", false);
			CachedAnimator.SetBool("run", false);
			CachedAnimator.SetBool("death", false);
			CachedAnimator.SetBool("gethit", false);
		}
		/// <summary>
		/// Resets the instance for pool reuse: stops effects and the AI invoke, restores LOD 0 and
		/// the original material, disables the agent, clears the health cache, leadership and death
		/// state, and leaves the world list before the base despawn runs.
		/// </summary>
		protected override void OnDespawned()
		{
			if (flies != null)
			{
				flies.SetActive(false);
			}

			if (footSmoke != null) footSmoke.Stop();

			CancelInvoke("ExecuteAI");
			
			Status = AnimalStatus.Idle;
			deathTime = 0f;
			DisableAnimations();
			StopFollow();
			if (CachedBakerLODs != null)
			{
				if (CachedBakerLODs.Length > 0)
				{
					CachedBakerLODs[0].isDisabled = false;
				}
			}
			CachedAIPathAgent.RemovePath();
			CachedAIPathAgent.enabled = false;
			healthValue = null;

			leader = null;
			leaderSize = 0;

			if (origMaterial != null)
			{
				for (int i = 0; i < CachedBakerLODs.Length; i++)
				{
					for (int j = 0; j < CachedBakerLODs[i].lodLevels.Length; j++)
					{
						CachedBakerLODs[i].lodLevels[j].renderer.material = origMaterial;
					}
				}
			}
			Status = AnimalStatus.Idle;
			IsDead = false;
			isFleeing = false;
			WorldEventHandler.Animals.Get.Invoke().Remove(this);
			base.OnDespawned();
		}
		/// <summary>
		/// Editor view: a leader draws its wander box and a follower a line to its leader; the blue
		/// box is the roaming area around startPosition.
		/// </summary>
		public void OnDrawGizmos()
		{
			GUIStyle style = new GUIStyle();
			Color32 hex = new Color32(255, 255, 000, 255);
			style.normal.textColor = Color.yellow;
			if (leader == this)
			{
				Gizmos.color = hex;
				Gizmos.DrawWireCube(CachedTransform.position, new Vector3(leaderArea.x*2f, 0, leaderArea.y*2f));
			}
			else if (leader != null)
			{
				Gizmos.color = hex;
				Gizmos.DrawLine(CachedTransform.position, leader.CachedTransform.position);
			}
			Gizmos.color = Color.blue;

			if (animalType != null)
			{
				Gizmos.DrawWireCube(startPosition, new Vector3(animalType.roamingArea.x*2f, 0, animalType.roamingArea.z*2f));
			}
		}

		/// <summary>
		/// Also sets the target's followedBy link, which StopFollow clears.
		/// </summary>
		public void Follow(Creature target, float distance = 1f)
		{
			followTarget = target;
			target.followedBy = this;
			followDistance = distance;
		}
		public virtual void StopFollow()
		{
			if (followTarget != null)
			{
				followTarget.followedBy = null;
			}
			followTarget = null;
		}
		/// <summary>
		/// IsDead is set first, so CachedTransform already returns the spine when the path target
		/// is parked. ResetAttackTarget sets Idle, and blood follows after 2 seconds if anyone
		/// attacked. A dying leader clears the herdId on every cached cell object of its herd so
		/// the followers can regroup; a dying follower leaves through UnFlock.
		/// </summary>
		public override void Death()
		{
			IsDead = true;
			CachedAIPathAgent.RemovePath();
			CachedAIPathAgent.enabled = false;
			if (CachedAIPathAgent.target != null) {
				CachedAIPathAgent.target.position = CachedTransform.position;
			}

			DisableAnimations();
			SetDeathAnimation();
			StopBleeding();
			ResetAttackTarget();

			if (attackedFrom.Count > 0)
			{
				Invoke("SpawnBlood", 2f);
			}

			homeBuilding = null;

			ResetAttackFrom();

			if (leader == this)
			{
				foreach (CellObject2 cell in ClusterManager2.cachedCellObjects) {
					if (cell.herdId == cellObject2.herdId) {
						cell.herdId = string.Empty;
					}
				}
			}
			UnFlock();
		}
		public override void SpawnBlood()
		{
			// Blood is laid at height 10, under the spine when one is set.
			Vector3 pp = CachedTransform.position;
			if (spineTransform != null)
			{
				pp = spineTransform.position;
			}
			pp.y = 10f;
			deathBloodSpawn = PathologicalGames.PoolManager.Pools["Objects"].Spawn("Blood", pp, Quaternion.identity);
		}
		protected virtual void SetDeathAnimation()
		{
			CachedAnimator.SetBool("death", true);
		}
		/// <summary>
		/// Marks the corpse used and counts the stat; the look changes only when a death material
		/// is set.
		/// </summary>
		public virtual void Skin()
		{
			skinned = true;

			used = true;

			SteamManager.StatsAndAchievements.AddStat(SteamStat.stat_animals_skined, 1, true);

			if (deathMaterial == null) return;

			ChangeSkinMaterialToDeath();
		}
		public void TakeMeat(int amount)
		{
			MeatAmount -= amount;
		}
		public void TakeLeather(int amount)
		{
			LeatherAmount -= amount;
		}
		/// <summary>
		/// Saves the shared material of the first LOD renderer, then assigns the death material to
		/// every level and forces level 0 of each LOD group visible. Assigning renderer.material
		/// gives each renderer its own material instance.
		/// </summary>
		void ChangeSkinMaterialToDeath()
		{
			origMaterial = CachedBakerLODs[0].lodLevels[0].renderer.sharedMaterial;
			for (int i = 0; i < CachedBakerLODs.Length; i++)
			{
				for (int j = 0; j < CachedBakerLODs[i].lodLevels.Length; j++)
				{
					CachedBakerLODs[i].lodLevels[j].renderer.material = deathMaterial;
					if (j == 0)
					{
						CachedBakerLODs[i].lodLevels[j].renderer.enabled = true;
						CachedBakerLODs[i].lodLevels[j].renderGO.SetActive(true);
					}
				}
			}
		}
		/// <summary>
		/// With a cell object the removal is handed to it; otherwise the animal despawns directly.
		/// </summary>
		public void Rot()
		{
			if (cellObject2 != null)
			{
				cellObject2.UnregisterObject();
			}
			else
			{
				Despawn();
			}
		}
		public void StartMoving()
		{
			if (footSmoke)
			{
				footSmoke.Play();
			}
		}
		/// <summary>
		/// Only walking or running turns into Idle with a fresh wait; a fighting status is kept.
		/// </summary>
		public override void StopMoving()
		{
			isMoving = false;
			base.StopMoving();
			if (footSmoke)
			{
				footSmoke.Stop();
			}
			DisableAnimations();
			if (Status == AnimalStatus.Running || Status == AnimalStatus.Walking)
			{
				Status = AnimalStatus.Idle;
				waitTimer = 0f;
			}
		}
		#endregion

		public override void OnHover (bool isOver)
		{
			base.OnHover (isOver);
		}
		/// <summary>
		/// On attack or gather hover, the tooltip text is a localised format string whose key is
		/// built from the lower-cased action name. Otherwise it lists meat and leather, using the
		/// plural only above 1, so 0 and 1 use the singular name.
		/// </summary>
		public override void OnTooltip(bool show)
		{
			if (show)
			{
				if (InputController.HoverAction == PlayerAction.Attack || InputController.HoverAction == PlayerAction.GatherMeat)
				{
					GameTooltip.Show(gameObject, string.Format(I2.Loc.ScriptLocalization.Get("playeraction/"+InputController.HoverAction.ToString().ToLower()+"_animal"), animalType.TranslatedName) + " " + GetBehaviorText(), string.Empty);
				}
				else if (cellObject2 != null)
				{
					System.Text.StringBuilder sb = new System.Text.StringBuilder();
					
					if (cellObject2.fillAmounts[0] > 1)
					{
						sb.Append(cellObject2.fillAmounts[0]).Append(" ").Append(meatType.TranslatedNamePlural);
					}
					else
					{
						sb.Append(cellObject2.fillAmounts[0]).Append(" ").Append(meatType.TranslatedName);
					}
					sb.Append("\n");
					if (LeatherAmount > 1)
					{
						sb.Append(LeatherAmount).Append(" ").Append( leatherType.TranslatedNamePlural);
					}
					else
					{
						sb.Append(LeatherAmount).Append(" ").Append( leatherType.TranslatedName);
					}

					GameTooltip.Show(gameObject, animalType.TranslatedName + " " + GetBehaviorText(), sb.ToString());
				}
				else
				{
					GameTooltip.Show(gameObject, animalType.TranslatedName + " " + GetBehaviorText(), string.Empty);
				}
			}
			else
			{
				GameTooltip.Hide();
			}
		}

		/// <summary>
		/// Wraps the localised behaviour word in a colour tag closed by "[-]".
		/// </summary>
		string GetBehaviorText()
		{
			if (!IsAggressive)
			{
				return "[46C32E]"+I2.Loc.ScriptLocalization.Get("animal/behavior/friendly")+"[-]";
			}
			else
			{
				return "[FF0000]"+I2.Loc.ScriptLocalization.Get("animal/behavior/aggressive")+"[-]";
			}
		}

		/// <summary>
		/// Without a cell object, the instance goes back to its template's pool only if that pool
		/// still holds it as spawned, so a second call has no effect.
		/// </summary>
		public override void Despawn ()
		{
			if (cellObject2 != null)
			{
				cellObject2.UnregisterObject();
			}
			else
			{
				if (PathologicalGames.PoolManager.Pools[animalType.Template.PrefabPoolName].IsSpawned(RawCachedTransform))
				{
					PathologicalGames.PoolManager.Pools[animalType.Template.PrefabPoolName].Despawn(RawCachedTransform);
				}
			}
		}
}
