using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Base for every living entity: health through the "health" attribute, bleeding, hit rolls, attack
/// cooldowns, six melee slots around itself and six save slots that are cleared when the pooled
/// object is despawned.
/// </summary>
public class Creature : GameEntity {
	#region Save Slots
	/// <summary>
	/// Slots 1 to 5 hold ints and slot 6 holds a Vector3; each has a matching flag that tells a
	/// stored zero apart from an unset slot.
	/// </summary>
	public enum SaveSlot {
		SaveSlot1,
		SaveSlot2,
		SaveSlot3,
		SaveSlot4,
		SaveSlot5,
		SaveSlot6
	}
	#endregion

	// Attack Cooldowns Dictionary
	public Dictionary<int, float> attackCooldowns = new Dictionary<int, float>();

	[HideInInspector()]
	public CreatureTrigger Trigger;

	[HideInInspector()]
	public Collider TriggerCollider;

	[HideInInspector()]
	public float OriginalTriggerColliderRadius;

	// The last attack target, if exists (used for idle, so he looks at the last attacker)
	public GameEntity attackTarget;

	// If something should follow this creature, this creature is the other's target
	public Creature followedBy;

	// Melee positions
	public bool[] meleePositions;

	// Which meele positions is this entity in?
	public int currentMeleePosition = -1;

	// Is this creature already attacked from someone?
	public bool canAttackTarget;

	// Last hit from
	public Creature lastHitFrom;

	// A list of creatures, that are attacking this creature (used when a creatures attackTarget is set to null, so he knows who attacked him before)
	public List<Creature> attackedFrom = new List<Creature>();

	#region SaveSlots
	public bool saveSlot1Set;
	public int SaveSlot1;
	public bool saveSlot2Set;
	public int SaveSlot2;
	public bool saveSlot3Set;
	public int SaveSlot3;
	public bool saveSlot4Set;
	public int SaveSlot4;
	public bool saveSlot5Set;
	public int SaveSlot5;
	public bool saveSlot6Set;
	public Vector3 SaveSlot6;
	#endregion

	// Creature movement script on object
	protected CreatureMovementController movementController;

	public float walkSpeed = 3;
	public float walkAngularSpeed = 3;
	public float runSpeed = 5;
	public float runAngularSpeed = 5;

	public virtual float WalkSpeed {
		get { return walkSpeed; }
	}

	public virtual float WalkAngularSpeed {
		get { return walkAngularSpeed; }
	}

	public virtual float RunSpeed {
		get { return runSpeed; }
	}

	public virtual float RunAngularSpeed {
		get { return runAngularSpeed; }
	}

	#region Cached Animator
	// Cached Animator
	protected Animator m_animator;
	public Animator CachedAnimator {
		get {
			// The searched flag makes a creature without an Animator call GetComponent only once
			// and then keep returning null.
			if (m_animator == null && !m_animatorSearched) {
				m_animatorSearched = true;
				m_animator = GetComponent<Animator>();
			}
			return m_animator;
		}
	}
	// Cached Animator parameter
	protected AnimatorControllerParameter[] m_animatorParameter;
	public AnimatorControllerParameter[] CachedAnimatorParameter {
		get {
			// Filled once from the first Animator found; if parameters come back null the lookup
			// runs again on the next call.
			if (m_animatorParameter == null && CachedAnimator != null) {
				m_animatorParameter = CachedAnimator.parameters;
			}
			return m_animatorParameter;
		}
	}

	protected bool m_animatorSearched;
	#endregion

	#region CreatureType

	protected CreatureType mCreatureType;
	public CreatureType CreatureType {
		get {
			// Resolved lazily from entityType on first use, so entityType must be set before the
			// first read.
			if(mCreatureType == null) {
				mCreatureType = GameCreatures.GetCreatureTypeByEntityType(entityType);
			}

			return mCreatureType;
		}
	}
	#endregion

	// Health. Uses attribute value securely too.
	protected AttributeValue healthValue;
	/// <summary>
	/// The attribute is looked up on first access, so a "health" entry must exist in attributes by
	/// then or the access throws. OnDespawned clears the cache so a reused creature looks it up
	/// again.
	/// </summary>
	public virtual float Health {
		set {
			if(healthValue == null) healthValue = GetAttribute("health");

			healthValue.Value = value;
		}
		get {
			if(healthValue == null) healthValue = GetAttribute("health");

			return healthValue.Value;
		}
	}

	public bool InWater {
		get {
			// Counts as in water when the terrain under the creature is below height 9.95 and
			// nothing on layer 10 lies within 1 unit, so standing on a layer 10 collider over low
			// ground is not water.
			if(Terrain.activeTerrain.SampleHeight(CachedTransform.position) < 9.95f && !Physics.CheckSphere(CachedTransform.position, 1f, 1<<10)) {
				return true;
			}
			return false;
		}
	}

	#region Status
	// Multipe getters to check some status conditions
	public virtual bool IsHurt {
		get {
			if(Injured || IsBleeding) {
				return true;
			}
			return false;
		}
	}
	
	public virtual bool Injured {
		get {
			// Any health below 1 counts as injured, including zero and negative values.
			if(Health < 1) {
				return true;
			}
			return false;
		}
	}

	[HideInInspector]
	public bool bleeds = false;
	public bool IsBleeding {
		set { bleeds = value; }
		get {
			if(bleeds) {
				return true;
			}
			return false;
		}
	}

	public bool AttackOnSight = false;

	public bool IsDead = false;
	public DeathReason deathReason = 0;

	#endregion

	public AdvancedBehaviorTree behaviorTree;

	// Attribute Dictionary
	public Dictionary<string, AttributeValue> attributes = new Dictionary<string, AttributeValue>();
	public List<AttributeValue> attributesList = new List<AttributeValue>();

	// Bool if a creature can fight back or not
	public virtual bool CanFightBack {
		get { return false; }
	}

	// Attack Damage can be overwritten by derived classes
	public virtual float AttackDamage {
		get { return 1f; }
	}

	// Attack Accuracy
	public virtual AnimationCurve AnimalAttackAccuracyCurve {
		get { return AnimationCurve.Linear(0f, 0f, 1f, 1f); }
	}

	public virtual AnimationCurve HumanAttackAccuracyCurve {
		get { return AnimationCurve.Linear(0f, 0f, 1f, 1f); }
	}

	public virtual float AttackAccuracy {
		get { return 0.5f; }
	}

	// Attack and melee ranges
	public virtual float MeleeRange {
		get { return 1f; }
	}
	
	public virtual float AttackRange {
		get { return 1f; }
	}
	
	public virtual float AttackRequestRange {
		get { return 3f; }
	}

	// Set/get GetHit, default yes
	public bool getHit = true;
	public virtual bool GetHit {
		set { getHit = value; }
		get { return getHit; }
	}

	// Amount Melee Attackers can be overwritten by derived classes
	public virtual int AmountOfMeleeAttackers {
		get;
		set;
	}

	// Sounds
	public virtual void PlayAttackSound() { }

	// Death can be overwritten by derived classes
	public virtual void Death() {}


	//Blood Effects
	protected Transform deathBloodSpawn;
	protected Transform bleedingBlood;
	protected Transform vultureCircleSpawn;

	public virtual void SpawnBlood() { }

	protected virtual void Awake() {
		// Get the creature movement script
		movementController = GetComponent<CreatureMovementController>();
	}

	protected override void Start() {
		base.Start();

		CachedAnimator.cullingMode = AnimatorCullingMode.AlwaysAnimate;
	}

	/// <summary>
	/// On a fresh placement the attacker list and the six melee slots are reset; a loaded creature
	/// keeps its restored state.
	/// </summary>
	public override void OnPlaced() {
		AddToEntitieList();

		// If not loaded set some things
		if (!loaded) {
			attackedFrom.Clear();
			meleePositions = new bool[6];
		}

		// If loaded and was dead, spawn blood
		if(loaded && IsDead && IsBleeding) {
			SpawnBlood();
		}

	}

	// Checks to see if the creature can see the target
	RaycastHit hit;
	public bool InSight(GameEntity target, LayerMask layerMask, float yOffsetSource = 0.0f, float yOffsetTarget = 0.0f) {
		Vector3 start = CachedTransform.position;
		start.y += yOffsetSource;
		Vector3 targetPosition = target.CachedTransform.position;
		targetPosition.y += yOffsetTarget;

		Vector3 fwd = targetPosition - start;
		float range = Vector3.Distance(targetPosition, start);

		// Only go on if there is something between us
		if(Physics.Raycast(start, fwd, out hit, range, (int) layerMask)) {
			return false;
		}
		return true;
	}

	// Checks if Creatures is on attack cooldown
	public bool IsOnAttackCooldown(Creature c) {
		if (!attackCooldowns.ContainsKey(c.EntityId)) return false;

		// A cooldown lasts 15 seconds from the last SetAttackCooldown; at exactly 15 seconds it is
		// still active.
		if (Time.time - attackCooldowns[c.EntityId] <= 15f) {
			return true;
		} else {
			return false;
		}
	}

	// Set attack cooldown for creature
	public void SetAttackCooldown(Creature c) {
		if (attackCooldowns.ContainsKey(c.EntityId)) {
			attackCooldowns[c.EntityId] = Time.time;
		} else {
			attackCooldowns.Add(c.EntityId, Time.time);
		}
	}

	public virtual void ResetBehaviorTreePrio() {
		behaviorTree.SetPriority(TickPriority.High);
	}

	public virtual void Attack(GameEntity target, bool doubleClick = false) {
		if (attackTarget == null) {
			attackTarget = target;
		}
	}

	/// <summary>
	/// Distance only affects the roll when MeleeRange and AttackRange differ; otherwise the hit
	/// chance is simply AttackAccuracy.
	/// </summary>
	public virtual bool Hit(Creature from) { // Get a random number to know if the creature gets hit or not
		if (!getHit) return false;

		float distanceAccuracyPercentage = 0f;

		if (from.MeleeRange != from.AttackRange) {
			// amount of difference at the range
			float distance = Vector3.Distance(from.CachedTransform.position, CachedTransform.position);
			// Distance is clamped just under AttackRange so the curve input stays below 1.
			// Example: AttackRange 10 at distance 12 gives 9.99 / 10 = 0.999.
			if (distance >= from.AttackRange) distance = from.AttackRange - 0.01f;
			
			//Used by melee and range weapons
			distanceAccuracyPercentage = distance / from.AttackRange;

			if (this is Animal) {
				//used by only melee or at least by hand obviously
				distanceAccuracyPercentage = from.AnimalAttackAccuracyCurve.Evaluate(distanceAccuracyPercentage);
			} else {
				distanceAccuracyPercentage = from.HumanAttackAccuracyCurve.Evaluate(distanceAccuracyPercentage);
			}
		}

		// Chance falls as the curve value rises. Example: accuracy 0.5 with curve value 0.4 gives
		// 0.5 - 0.2 = 0.3.
		float hitChance = from.AttackAccuracy - from.AttackAccuracy * distanceAccuracyPercentage;

		if (Random.value <= hitChance) {
			// A Hunter always deals exactly 1 damage to animals, whatever its AttackDamage is.
			if (from is Human && ((Human) from).Job == JobType.Hunter && this is Animal) {
				Health -= 1f;
			} else {
				Health -= from.AttackDamage;
			}

			// Set last hit from
			lastHitFrom = from;

			// Hit
			return true;
		}

		// Didn't hit
		return false;
	}

	/// <summary>
	/// This overload always hits; it ignores getHit and does no accuracy roll.
	/// </summary>
	public virtual bool Hit(Creature from, float dmg) {
		if (from is Human && ((Human) from).HasGunOut) {
			SetBleeding();
		}

		Health -= dmg;

		lastHitFrom = from;

		return true;
	}

	public virtual AttributeValue GetAttribute(string key) {
		AttributeValue value;
		attributes.TryGetValue(key, out value);
		return value;
	}

	public virtual void SetAttributeValue(string key, float value) {
		if (attributes.ContainsKey(key))
			attributes[key].Value = value;
	}

	public virtual void StopMoving() {
		CachedAIPathAgent.canMove = false;
		CachedAIPathAgent.canSearch = false;
		if (CachedAIPathAgent.target != null) CachedAIPathAgent.target.position = CachedTransform.position;
	}

	public void SetBleeding() {
		IsBleeding = true;

		// The blood lane is spawned once as a child of the creature and then only replayed, so
		// repeated calls do not stack effects.
		if (bleedingBlood == null) {
			bleedingBlood = PathologicalGames.PoolManager.Pools["Objects"].Spawn("bloodlane", CachedTransform);
			bleedingBlood.localPosition = new Vector3(0,0.1f,0);
		} else {
			bleedingBlood.GetComponent<ParticleSystem>().Play();
		}
	}

	public void StopBleeding() {
		if (bleedingBlood != null) {
			bleedingBlood.GetComponent<ParticleSystem>().Stop();
		}
	}

	public void StartBleeding() {
		if (bleedingBlood != null) {
			bleedingBlood.GetComponent<ParticleSystem>().Play();
		}
	}

	// Some Save Slots Getter and Setter
	#region SaveSlot Handling
	public bool IsSaveSlotSet(SaveSlot slot) {
		if (slot == SaveSlot.SaveSlot1) {
			return saveSlot1Set;
		} else if (slot == SaveSlot.SaveSlot2) {
			return saveSlot2Set;
		} else if (slot == SaveSlot.SaveSlot3) {
			return saveSlot3Set;
		} else if (slot == SaveSlot.SaveSlot4) {
			return saveSlot4Set;
		} else if (slot == SaveSlot.SaveSlot5) {
			return saveSlot5Set;
		} else if (slot == SaveSlot.SaveSlot6) {
			return saveSlot6Set;
		}
		return false;
	}

	public T GetSaveSlot<T>(SaveSlot slot) {
		if (slot == SaveSlot.SaveSlot1) {
			// Convert.ChangeType needs T to be IConvertible-compatible with the stored value; slot
			// 6 holds a Vector3, which only converts to itself or object.
			return (T) System.Convert.ChangeType(SaveSlot1, typeof(T));
		} else if (slot == SaveSlot.SaveSlot2) {
			return (T)System.Convert.ChangeType(SaveSlot2, typeof(T));
		} else if (slot == SaveSlot.SaveSlot3) {
			return (T)System.Convert.ChangeType(SaveSlot3, typeof(T));
		} else if (slot == SaveSlot.SaveSlot4) {
			return (T)System.Convert.ChangeType(SaveSlot4, typeof(T));
		} else if (slot == SaveSlot.SaveSlot5) {
			return (T)System.Convert.ChangeType(SaveSlot5, typeof(T));
		} else if (slot == SaveSlot.SaveSlot6) {
			return (T)System.Convert.ChangeType(SaveSlot6, typeof(T));
		}
		// With a slot outside the enum, conversion of null succeeds for reference types and throws
		// for value types.
		return (T)System.Convert.ChangeType(null, typeof(T));
	}

	public void SetSaveSlot<T>(SaveSlot slot, T value) {
		if (slot == SaveSlot.SaveSlot1) {
			// Slots 1 to 5 cast to int and slot 6 to Vector3, so a value of any other type throws
			// InvalidCastException and the slot stays unchanged.
			SaveSlot1 = (int)System.Convert.ChangeType(value, typeof(T));
			saveSlot1Set = true;
		} else if (slot == SaveSlot.SaveSlot2) {
			SaveSlot2 = (int)System.Convert.ChangeType(value, typeof(T));
			saveSlot2Set = true;
		} else if (slot == SaveSlot.SaveSlot3) {
			SaveSlot3 = (int)System.Convert.ChangeType(value, typeof(T));
			saveSlot3Set = true;
		} else if (slot == SaveSlot.SaveSlot4) {
			SaveSlot4 = (int)System.Convert.ChangeType(value, typeof(T));
			saveSlot4Set = true;
		} else if (slot == SaveSlot.SaveSlot5) {
			SaveSlot5 = (int)System.Convert.ChangeType(value, typeof(T));
			saveSlot5Set = true;
		} else if (slot == SaveSlot.SaveSlot6) {
			SaveSlot6 = (Vector3)System.Convert.ChangeType(value, typeof(T));
			saveSlot6Set = true;
		}
	}

	public void UnSetSaveSlot(SaveSlot slot) {
		if (slot == SaveSlot.SaveSlot1) {
			SaveSlot1 = 0;
			saveSlot1Set = false;
		} else if (slot == SaveSlot.SaveSlot2) {
			SaveSlot2 = 0;
			saveSlot2Set = false;
		} else if (slot == SaveSlot.SaveSlot3) {
			SaveSlot3 = 0;
			saveSlot3Set = false;
		} else if (slot == SaveSlot.SaveSlot4) {
			SaveSlot4 = 0;
			saveSlot4Set = false;
		} else if (slot == SaveSlot.SaveSlot5) {
			SaveSlot5 = 0;
			saveSlot5Set = false;
		} else if (slot == SaveSlot.SaveSlot6) {
			SaveSlot6 = Vector3.zero;
			saveSlot6Set = false;
		}
	}
	#endregion

	public override void Action(PlayerAction action, bool doubleClick, int index) {
		base.Action(action, doubleClick, index);

		// Move
		if (action == PlayerAction.Move) {
			// Stop current bt activity
			behaviorTree.SetPriority(TickPriority.High);
			// index picks this creature's entry in InputController.SelectedPositions and must be
			// within that list.
			MoveTo(InputController.SelectedPositions[index], doubleClick);
		}
	}

	public virtual void MoveTo(Vector3 position, bool doubleClick) { }

	public void ResetCanAttackTarget() {
		canAttackTarget = false;
	}
	
	#region Melee circle positions
	public bool AttackPermission(Creature fromCreature) {

		// if the attack was already permit -> "Jump" out of this function, no need to check positions
		if (attackedFrom.Contains(fromCreature)) {
			fromCreature.canAttackTarget = true;
			return true;
		}

		// Let every armed human attack!
		if (fromCreature is Human && ((Human)fromCreature).IsArmed) {
			fromCreature.canAttackTarget = true;
			// Armed humans take no melee slot, so fromCreature holds none.
			fromCreature.currentMeleePosition = -1;
			attackedFrom.Add(fromCreature);
			return true;
		}


		// meleePositions must have been created (OnPlaced) before any request; all six taken means
		// refusal.
		if (!meleePositions.Contains (false)) { // No free position, no permission
			fromCreature.currentMeleePosition = -1;
			return false;
		}

		// find free position and set the creature to it
		int position = FindFreeMeleeIndexByPosition (CachedTransform.position, fromCreature.CachedTransform.position);
		fromCreature.currentMeleePosition = position;

		// Something went wrong...
		if (position == -1) {
			return false;
		}

		meleePositions [position] = true;
		fromCreature.canAttackTarget = true;
		attackedFrom.Add(fromCreature);
		return true;
	}

	/// <summary>
	/// Returns the free slot closest to the attacker, or -1 when none is free. On ties the lower
	/// index wins, because the comparison is strict.
	/// </summary>
	private int FindFreeMeleeIndexByPosition(Vector3 center, Vector3 fromPosition) {
		int lowestPos = -1;
		float lowestDelta = float.MaxValue;
		
		for (int i = 0; i < 6; i++) {
			if (meleePositions[i]) {
				continue;
			}
			
			// Slots are measured on a radius 1 circle no matter how large the creature is.
			Vector3 pos = GetPositionAroundCircle(center, i, 1f);
			
			float delta = Vector3.Distance(fromPosition, pos);
			if (lowestDelta > delta) {
				lowestPos = i;
				lowestDelta = delta;
			}
		}
		
		return lowestPos;
	}
	#endregion

	protected void SetTriggerRadius(float radius) {
		if(TriggerCollider is SphereCollider) {
			((SphereCollider)TriggerCollider).radius = radius;
		} else if(TriggerCollider is CapsuleCollider) {
			((CapsuleCollider)TriggerCollider).radius = radius;
		}
	}

	public Vector3 GetPositionAroundCircle(Vector3 center, int pos, float radius) {
		// Six slots are spaced 60 degrees apart, starting at +z. Example: slot 1 lies at angle
		// π/3, giving (0.866, 0, 0.5) around the center.
		float adjustment = pos * 1f / 6f;

		float angle = adjustment * Mathf.PI * 2;
		float x = Mathf.Sin(angle) * radius;
		float z = Mathf.Cos(angle) * radius;

		return new Vector3(x, 0, z) + center;
	}

	protected override void OnSpawned() {
		if (CachedAIPathAgent == null) {
			Debug.LogWarning("No Pathfinding script found on creature " + CachedTransform.name);
			return;
		}

		if (CachedAIPathAgent.target != null) {
			CachedAIPathAgent.target.position = CachedTransform.position;
		}
	}

	// Trigger events
	public virtual void OnTriggerEnter(Collider col) {}
	public virtual void OnTriggerExit(Collider col) {}

	// On despawned, reset all vars
	protected override void OnDespawned() {
		SaveSlot1 = 0;
		SaveSlot2 = 0;
		SaveSlot3 = 0;
		SaveSlot4 = 0;
		SaveSlot5 = 0;
		SaveSlot6 = Vector3.zero;
		saveSlot1Set = false;
		saveSlot2Set = false;
		saveSlot3Set = false;
		saveSlot4Set = false;
		saveSlot5Set = false;
		saveSlot6Set = false;

		ResetAnimations();

		if (bleedingBlood != null) {
			// The effect may already have been despawned by its pool, so it is only despawned when
			// it is still spawned.
			if(PathologicalGames.PoolManager.Pools["Objects"].IsSpawned(bleedingBlood)) {
				PathologicalGames.PoolManager.Pools["Objects"].Despawn(bleedingBlood, PathologicalGames.PoolManager.Pools["Objects"].transform);
			}
			bleedingBlood = null;
		}

		if (deathBloodSpawn != null) {
			deathBloodSpawn.GetComponent<Blood>().Decompose();
			deathBloodSpawn = null;
		}

		if (vultureCircleSpawn != null) {
			PathologicalGames.PoolManager.Pools["Objects"].Despawn(vultureCircleSpawn);
			vultureCircleSpawn = null;
		}

		// Reset GetHit
		getHit = true;

		// Reset Attack Target
		ResetAttackTarget();

		// Clear Cooldown states
		attackCooldowns.Clear();

		// Reset Attacked from
		attackedFrom.Clear();

		lastHitFrom = null;

		// Reset Health Value
		healthValue = null;

		AttackOnSight = false;

		base.OnDespawned();
	}

	// Removes Attacker from AttackedFrom Dict and sets melee position to false
	public virtual void RemoveAttacker(Creature att) {
		if (! attackedFrom.Contains(att))
			  return;
		
		if (att.currentMeleePosition != -1) {
			// Frees the slot the attacker held so a later request can take it.
			meleePositions [att.currentMeleePosition] = false;
		}
		attackedFrom.Remove(att);
	}

	// Resets attack target, some animations etc.
	public virtual void ResetAttackTarget(bool unsetWeapons = true) {
		if (attackTarget != null) {
			if (attackTarget is Creature) {
				((Creature) attackTarget).RemoveAttacker(this);
			}
			
			attackTarget = null;
		}
	
		canAttackTarget = false;
		currentMeleePosition = -1;
	}

	#region Attacked From Searcher
	// Looks if there is a human
	public bool AttackFromContainsHuman() {
		for (int i = 0; i < attackedFrom.Count; i ++) {
			if (attackedFrom[i] is Human) return true;
		}
		return false;
	}
	#endregion

	// Resets the attackedFrom Dictionary
	public virtual void ResetAttackFrom() {
		if (attackedFrom.Count != 0) {
			for (int i = 0; i < attackedFrom.Count; i ++) {
				// RemoveAttacker on each attacker removes this creature from that attacker's own
				// attackedFrom list, not this list, so iteration is not disturbed.
				attackedFrom[i].RemoveAttacker(this);
			}
			attackedFrom.Clear();
		}
	}

	#region Rebind Animations
	// Resets the Animator
	public virtual void ResetAnimations() {
		CachedAnimator.Rebind ();
	}
	
	// Resets all animations besides the ones specified
	protected virtual void DisableAnimations(params string[] without) {
		// Only Bool parameters are reset; triggers, ints and floats keep their values. Names in
		// without are left untouched.
		for (int i = 0; i < CachedAnimatorParameter.Length; i ++) {
			bool skip = false;
			if (without.Length != 0) {
				foreach (string str in without) {
					if (CachedAnimatorParameter [i].name == str) {
						skip = true;
					}
				}
			}
			
			if (skip)
				continue;
			
			if (CachedAnimatorParameter[i].type == AnimatorControllerParameterType.Bool) {
				CachedAnimator.SetBool (CachedAnimatorParameter [i].name, false);
			}
			
		}
	}
	#endregion
}
