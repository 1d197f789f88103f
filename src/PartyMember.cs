/*
 * Defines spots an entity can occupy, and a human unit whose per-frame update drives corpse decay,
 * mounting and dismounting a horse, path movement, turning in place and walk/run animation flags.
 * UpdateCall checks these as a priority chain: dead, mounting, dismounting, then normal movement.
 * On normal movement, arrival may set the rotate flag that later frames consume, and a turn that
 * ends beside the unit's horse starts the mount sequence. MoveToPosition feeds targets into the
 * path agent and ReachedTarget decides arrival. ExecuteAI runs about once per second and may send
 * the unit back to its horse, while subclasses hook in through Attacking, ExecuteAI and the attack
 * animation names.
 */
using UnityEngine;
using Pathfinding;
using System.Collections.Generic;

/// <summary>
/// A spot one entity can take; PartyMember reads its transform for the place and facing to adopt,
/// and its animations once the holder has turned into it.
/// </summary>
[System.Serializable]
public class OccupiePosition
{
    public GameEntity entity;
    public OccupiedType type;
    public Transform PositionTransform;
    public bool isInside;
    public bool Occupied;

    [Tooltip("True if someone is directly on the op point")]
    public bool onPoint;

    public GameEntity OccupiedByEntity;
    public OccupieAnimation[] animations;

    /// <summary>
    /// True only when the flag is set and an occupant is recorded; a set flag with a null occupant
    /// reads as false.
    /// </summary>
    public bool OccupiedWithEntity
    {
        get
        {
            if (Occupied && OccupiedByEntity != null) {
                return true;
            } else {
                return false;
            }
        }
    }

    /// <summary>
    /// Resets the occupation
    /// </summary>
    public void Reset()
    {
        // Leaves entity, type, PositionTransform, isInside and animations untouched, so the spot
        // keeps its setup and can be taken again.
        Occupied = false;
        onPoint = false;
        OccupiedByEntity = null;
    }
}

[System.Serializable]
public class OccupieRestriction
{
    public OccupiedType forType;

    [Tooltip("The maximum amount of possible occupations (0=all positions possible)")]
    public int maxOccupation = 0;
}

/// <summary>
/// Human unit whose movement, mounting and turning are driven frame by frame from UpdateCall.
/// </summary>
public class PartyMember : Human
{
    #region Variables
    /// <summary>
    /// A destination for AI Pathing
    /// </summary>
    protected Transform targetTransform;

    /// <summary>
    /// If party member is moving
    /// </summary>
    protected bool isMoving = false;

    /// <summary>
    /// Current moving speed
    /// </summary>
    public float currentSpeed;

    /// <summary>
    /// The follow target
    /// </summary>
    public Creature followTarget = null;

    /// <summary>
    /// If the person should be rotated before moving
    /// </summary>
    protected bool rotate;

    /// <summary>
    /// The target rotation before moving
    /// </summary>
    protected Quaternion rotateTo;

    /// <summary>
    /// Prevents the unit from rotating if it cant rotate anymore and moving goes on 
    /// which may result in endless rotating due to wrongly defined or calculated target rotation.
    /// </summary>
    protected Quaternion lastQuaternion;

    /// <summary>
    /// AI Time
    /// </summary>
    private float aiTime = 0f;

    /// <summary>
    /// Is attacking
    /// </summary>
    protected bool isAttacking = false;

    /// <summary>
    /// The last time the attack happened
    /// </summary>
    protected float lastAttackTime = 0f;

    /// <summary>
    /// Set by Hit when a get-hit clip starts; the next normal update clears both get-hit flags and
    /// this one.
    /// </summary>
    protected bool hitAnimPlaying;

    /// <summary>
    /// Cleared when the unit arrives at a target.
    /// </summary>
    protected bool isScared = false;

    /// <summary>
    /// While true, UpdateCall runs only the mount sequence each frame. It is set when a turn ends
    /// beside the horse and cleared by RotateTo, by the end of the sequence or on despawn.
    /// </summary>
    protected bool readyToGetUpHorse;

    /// <summary>
    /// Seconds spent stepping during a mount or dismount; both sequences share it and reset it when
    /// they start.
    /// </summary>
    protected float elapsedGetUpMoveTime;
    /// <summary>
    /// Degrees of yaw still to turn, held in y. It starts at 90 and counts down, so a sequence may
    /// end once it reaches zero or below.
    /// </summary>
    protected Vector3 elapsedGetUpRot;

    /// <summary>
    /// False during the first half second of mounting, while only the horse clip plays; stepping
    /// and turning begin afterwards.
    /// </summary>
    protected bool horseUpAnimRdy;

    protected float horseUpAnimTime = 0f;

    /// <summary>
    /// Set by GoDownHorse; while true the dismount runs each frame instead of movement.
    /// </summary>
    protected bool readyToGetDownHorse;

    /// <summary>
    /// Last speed passed to MoveToPosition, kept even when that call ends in a dismount instead of
    /// a move.
    /// </summary>
    protected float originalSpeed;
    #endregion
    /// <summary>
    /// Checks if a human can place dirt objects
    /// </summary>
    /// <value>True if dirt object can be placed</value>
    public override bool CanPlaceDirtObjects {
        get {
            // Party members always report that they cannot place dirt objects.
            return false;
        }
    }

    public override void UpdateCall()
    {
        if (IsDead) {
            
            // A corpse despawns once its time dead passes the game's rot time unless it is
            // hanging, and the return skips the rest of the update.
            if (deathTime > GameManager.Instance.humanRotAfter && !Hang) {
                Despawn();
                return;
            }

            // Between 5 and 6 seconds after death any riding death clip is switched to the ground
            // one; this runs on every frame in that window.
            if (deathTime > 5 && deathTime <= 6) {
                DisableAnimations(new string[] { "death_by_punch", "h_death_onground" });
                CachedAnimator.SetBool("death_by_punch", true);
            }

            deathTime += Time.deltaTime;
        }

        if (IsDead) {
            return;
        }

        // Living units run Human's update first, then the state chain below.
        base.UpdateCall();

        // Mount sequence: for the first half second only the horse clip plays. Then the unit steps
        // forward at 1.5 units/s for 0.35 s, about 0.5 units, while turning at -130°/s from 90°,
        // about 0.69 s. The horse is mounted only when both have finished.
        if (readyToGetUpHorse) {

            if (!horseUpAnimRdy) {
                CachedAnimator.SetBool("horse", true);
                horseUpAnimTime += Time.deltaTime;
                if (horseUpAnimTime >= 0.5f) {
                    horseUpAnimRdy = true;
                }
            } else {

                if (elapsedGetUpMoveTime < 0.35f) {
                    CachedTransform.Translate(new Vector3(0, 0, 1.5f) * Time.deltaTime);
                }

                if (elapsedGetUpRot.y > 0) {
                    CachedTransform.Rotate(new Vector3(0, -1, 0) * (130F * Time.deltaTime));
                }

                // The occupied spot is released and the horse's local rotation straightened as the
                // rider takes it.
                if (elapsedGetUpMoveTime >= 0.35f && elapsedGetUpRot.y <= 0) {
                    
                    MountHorse(horse);
                    UnOccupieOccupiePosition();
                    horse.CachedTransform.localRotation = Quaternion.identity;
                    readyToGetUpHorse = false;
                }

                elapsedGetUpMoveTime += Time.deltaTime;
                elapsedGetUpRot -= new Vector3(0, 1, 0) * (130F * Time.deltaTime);
            }

            // Returning here skips attack, movement and animation-flag handling for the whole
            // sequence.
            return;
        }
        else if (readyToGetDownHorse) {

            // Dismount: the unit unmounts, backs up at 1 unit/s for 0.6 s and turns at 200°/s
            // through 90°, about 0.45 s. The flag clears once both are done.
            UnmountHorse();
            CachedAnimator.SetBool("horse", false);

            if (elapsedGetUpMoveTime < 0.6f) {
                CachedTransform.Translate(new Vector3(0, 0, -1) * Time.deltaTime);
            }

            if (elapsedGetUpRot.y > 0) {
                CachedTransform.Rotate(new Vector3(0, 1, 0) * (200F * Time.deltaTime));
            }

            if (elapsedGetUpMoveTime >= 0.6f && elapsedGetUpRot.y <= 0) {
                readyToGetDownHorse = false;
            }

            elapsedGetUpMoveTime += Time.deltaTime;
            elapsedGetUpRot -= new Vector3(0, 1, 0) * (200F * Time.deltaTime);

            return;
        }
        else {

            // A get-hit clip started by Hit is switched off on the next normal frame.
            if (hitAnimPlaying) {
                CachedAnimator.SetBool("gethit_stay", false);
                CachedAnimator.SetBool("gethit_sit_sleep", false);
                hitAnimPlaying = false;
            }

            // Reset attack animations if target is already gone
            if (attackTarget == null) {
                CachedAnimator.SetBool(GetAttackIdleAnimation(), false);
                CachedAnimator.SetBool(GetAttackAnimation(), false);
            }
            
            // Subclass combat hook, run every normal frame before movement handling.
            Attacking();

            // Open door if we entered a building now
            if (isMoving) {
                // The path agent is re-enabled each frame while moving, because arrival switches
                // it off.
                CachedAIPathAgent.canMove = true;
                CachedAIPathAgent.canSearch = true;

                // Within 1 unit of the door of insideBuilding the door opens, and clearing the
                // field keeps it from opening again.
                if (insideBuilding != null && Vector3.Distance(insideBuilding.doorPosition.position, CachedTransform.position) <= 1.0f) {
                    insideBuilding.OpenDoor();
                    this.insideBuilding = null;
                }
            }

            // Normal movement runs only while the agent speed is the requested speed or the water
            // speed, so other speeds set elsewhere are not overwritten. In water a unit on foot is
            // slowed to 0.5 together with its animator, and leaving water restores both.
            if (isMoving && !ReachedTarget() && (CachedAIPathAgent.speed == currentSpeed || CachedAIPathAgent.speed == 0.5f)) { // Normal Moving
                if (InWater) {
                    if (!isOnHorse) {
                        CachedAIPathAgent.speed = 0.5f;
                        CachedAnimator.speed = 0.5f;
                    }
                } else {
                    CachedAIPathAgent.speed = currentSpeed;
                    CachedAnimator.speed = 1;
                }

                status = HumanStatus.Moving;
            } else if (isMoving && ReachedTarget()) { // Reached Target
                // Arriving within 0.1 units of the occupied spot marks it as held on the point and
                // starts turning to the spot's rotation.
                if (HasOccupiePosition && Vector3.Distance(occupiePosition.PositionTransform.position, CachedTransform.position) <= 0.1f) { // Rotate to occupie pos
                    occupiePosition.onPoint = true;
                    RotateTo(occupiePosition.PositionTransform.rotation);
                }

                if (horse != null && !isOnHorse && keepOnHorse) { // Rotate to horse
                    // The mounting point is half a unit to the horse's left; arriving there turns
                    // the unit 90° of yaw from the horse's facing, toward the horse's side.
                    var point = horse.CachedTransform.position + -horse.CachedTransform.right * 0.5f + horse.CachedTransform.forward * 0;

                    if (Vector3.Distance(point, CachedTransform.position) <= 0.1f) {
                        RotateTo(horse.CachedTransform.rotation * Quaternion.Euler(0, 90, 0));
                    }
                }

                // Arrival stops the agent; any turn started above plays out on later frames in the
                // rotate branch.
                status = HumanStatus.Idle;
                statusTime = 0;
                isMoving = false;
                isScared = false;
                CachedAIPathAgent.canMove = false;
                CachedAIPathAgent.canSearch = false;
            }
            else if (rotate) { // Rotating to target rotation
                var angle = Quaternion.Angle(CachedTransform.rotation, rotateTo);

                // Turning ends when the angle is at most 0.06° or the last step left the rotation
                // unchanged.
                if (lastQuaternion == CachedTransform.rotation || angle <= 0.06f) {
                    CachedAnimator.SetBool("walk", false);
                    rotate = false;

                    // When there is no attack target, the spot's first animation starts once the
                    // unit faces the right way.
                    if (attackTarget == null && HasOccupiePosition && occupiePosition.animations.Length > 0) {
                        CachedAnimator.SetBool(occupiePosition.animations[0].animationClip, true);
                    }

                    // A turn that ends at the horse's mounting point releases the spot and resets
                    // the mount timers; the mount itself runs from the next frame.
                    if (horse != null && !isOnHorse && keepOnHorse) {
                        var point = horse.CachedTransform.position + -horse.CachedTransform.right * 0.5f + horse.CachedTransform.forward * 0;

                        if (Vector3.Distance(point, CachedTransform.position) <= 0.1f) {
                            UnOccupieOccupiePosition();
                            readyToGetUpHorse = true;
                            horseUpAnimRdy = false;
                            elapsedGetUpRot = new Vector3(0, 90, 0);
                            elapsedGetUpMoveTime = 0f;
                            horseUpAnimTime = 0;

                            return;
                        }
                    }
                }
                else {
                    // While turning, the walk clip for the current mode plays and the unit turns
                    // at up to 200° per second.
                    if (isOnHorse) {
                        CachedAnimator.SetBool("h_walk", true);
                    } else {
                        CachedAnimator.SetBool("walk", true);
                    }

                    lastQuaternion = CachedTransform.rotation;
                    CachedTransform.rotation = Quaternion.RotateTowards(CachedTransform.rotation, rotateTo, 200f * Time.deltaTime);
                }
            }
        }

        // Animation flags follow the agent speed: walk clips for walking or water speed and run
        // clips for run speed, on both rider and horse when mounted. Otherwise, unless the unit is
        // turning, all four movement flags are cleared.
        if (status == HumanStatus.Moving && (CachedAIPathAgent.speed == WalkSpeed || CachedAIPathAgent.speed == 0.5f)) {
            if (isOnHorse) {
                CachedAnimator.SetBool("h_run", false);
                CachedAnimator.SetBool("h_walk", true);

                horse.CachedAnimator.SetBool("walk", true);
                horse.CachedAnimator.SetBool("run", false);
            } else {
                CachedAnimator.SetBool("run", false);
                CachedAnimator.SetBool("walk", true);
            }
        } else if (status == HumanStatus.Moving && CachedAIPathAgent.speed == RunSpeed) {
            if (isOnHorse) {
                CachedAnimator.SetBool("h_run", true);
                CachedAnimator.SetBool("h_walk", false);

                horse.CachedAnimator.SetBool("walk", false);
                horse.CachedAnimator.SetBool("run", true);
            } else {
                CachedAnimator.SetBool("walk", false);
                CachedAnimator.SetBool("run", true);
            }
        } else if (!rotate) {
            CachedAnimator.SetBool("walk", false);
            CachedAnimator.SetBool("run", false);
            CachedAnimator.SetBool("h_walk", false);
            CachedAnimator.SetBool("h_run", false);
        }

        // ExecuteAI runs at most about once per second of game time.
        if (aiTime + 1 <= Time.time) {
            ExecuteAI();
            aiTime = Time.time;
        }
    }

    #region Methods
    #region Attacking Methods

    /// <summary>
    /// Empty by default and called on every normal frame; subclasses put their combat logic here.
    /// </summary>
    protected virtual void Attacking() { }

    /// <summary>
    /// Targets a building of the town whose hall is nearest. It does nothing if there is no hall or
    /// no building qualifies, and otherwise keeps the unit mounted and attacks on sight.
    /// </summary>
    protected void AttackNextCity()
    {
        var hall = GameBuildings.gb.NearestHall(CachedTransform.position);

        if (hall != null) {
            var cityBuildings = GameBuildings.gb.ByTownId(hall.EntityId);
            // Drops buildings that cannot be attacked and buildings that are still unfinished.
            cityBuildings.RemoveAll(x => !x.BuildingType.canAttacked || x.Unfinished);

            if (cityBuildings.Count > 0) {
                keepOnHorse = true;
                // Random.Range with ints excludes the upper bound, so every index from 0 to
                // Count-1 can be picked.
                attackTarget = cityBuildings[Random.Range(0, cityBuildings.Count)];
                
                AttackOnSight = true;
            }
        }
    }
    #endregion

    /// <summary>
    /// Should be overriden! Blocks all methods which are now allowed while attacking.
    /// Return value is if we had be damaged.
    /// </summary>
    public override bool Hit(Creature from)
    {
        // Dead units ignore hits and report no damage.
        if (IsDead) {
            return false;
        }

        var b = base.Hit(from);

        // Only when base.Hit reports damage: movement stops, the horse clip is reset and any
        // attack is interrupted. Then either death follows or a get-hit clip plays; riders take
        // the horse pose together with the sitting get-hit clip.
        if (b) {
            StopMoving();
            DisableAnimations(new string[] { "horse" });
            hitAnimPlaying = true;
            isAttacking = false;

            if (Health <= 0) {
                Death();
            }
            else {
                if (!isOnHorse) {
                    CachedAnimator.SetBool("gethit_stay", true);
                }
                else {
                    CachedAnimator.SetBool("horse", true);
                    CachedAnimator.SetBool("gethit_sit_sleep", true);
                }
            }
        }

        return b;
    }

    /// <summary>
    /// Dies this human
    /// </summary>
    public override void Death()
    {
        // If this human's profile window is open it is closed and the human is dropped from
        // selection: a single selection is cleared, a larger one only loses this entry.
        if (GUIWindows.Instance.humanProfile != null && GUIWindows.Instance.humanProfile.human != null && GUIWindows.Instance.humanProfile.human == this) {
            WorldEventHandler.HideCreatureProfile.Start(0f);
            WorldEventHandler.ChooseEntity.Stop(0);

            if (InputController.SelectedEntities.Count == 1) {
                InputController.SelectedEntities.Clear();
            }
            else {
                InputController.SelectedEntities.Remove(this);
            }
        }

        // Marks the unit dead, then stops the path agent and moves its target onto the body so
        // nothing keeps steering it.
        IsDead = true;
        GaveUp = false;
        RemoveAllIcons();
        CachedAIPathAgent.RemovePath();
        CachedAIPathAgent.enabled = false;

        if (CachedAIPathAgent.target != null) {
            CachedAIPathAgent.target.position = CachedTransform.position;
        }

        // The horse clip is cleared before SetDeathAnimation chooses the death clip.
        DisableAnimations(new string[] { "horse" });
        SetDeathAnimation();
        StopBleeding();
        DropWeapon();
        UnsetJobItem();
        ResetAttackTarget(true);

        // Blood spawns after two seconds, but only if someone attacked this human.
        if (this.attackedFrom.Count > 0) {
            Invoke("SpawnBlood", 2f);
        }

        this.homeBuilding = null;
        ResetAttackFrom();

        // Horse lines are reset before unmounting, and ownership is cleared on both sides
        // afterwards.
        if (horse != null) {
            horse.ResetLines();
        }

        UnmountHorse();

        if (horse != null) {
            horse.owner = null;
            horse = null;
        }

        status = HumanStatus.Idle;
        UndrawPath();
    }

    /// <summary>
    /// Rotate to this rotation
    /// </summary>
    /// <param name="rotation"></param>
    public void RotateTo(Quaternion rotation)
    {
        // Turning cancels a pending mount and clears the movement clips; the rotate branch of
        // UpdateCall carries out the turn on later frames.
        rotate = true;
        rotateTo = rotation;
        readyToGetUpHorse = false;
        CachedAnimator.SetBool("run", false);
        CachedAnimator.SetBool("walk", false);
        CachedAnimator.SetBool("h_walk", false);
        CachedAnimator.SetBool("h_run", false);
    }

    /// <summary>
    /// Stops moving with its AI Path
    /// </summary>
    /// <param name="forceStopTree">If true it sets the status to idle. <seealso cref="HumanStatus"/></param>
    public override void StopMoving(bool forceStopTree = false)
    {
        // Only a move in progress resets scaredEntity and status; the animation flags and
        // base.StopMoving run every time.
        if (isMoving) {
            isMoving = false;
            scaredEntity = null;
            status = HumanStatus.Idle;
        }

        CachedAnimator.SetBool("run", false);
        CachedAnimator.SetBool("walk", false);
        CachedAnimator.SetBool("h_walk", false);
        CachedAnimator.SetBool("h_run", false);
        base.StopMoving(forceStopTree);
    }

    /// <summary>
    /// Let the person move to the position
    /// </summary>
    public void MoveToPosition(Vector3 point, float speed, float turnSpeed, float distance = 0.1f)
    {
        // Stored before any early return below.
        this.originalSpeed = speed;

        // The agent's target is a helper object created on the first move and reused after that.
        if (targetTransform == null) {
            targetTransform = new GameObject(name + "target").transform;
        }

        // Leaving an occupied point switches off all of its animations and releases it.
        if (HasOccupiePosition && occupiePosition.onPoint) {
            occupiePosition.onPoint = false;

            foreach (var anim in occupiePosition.animations) {
                CachedAnimator.SetBool(anim.animationClip, false);
            }

            UnOccupieOccupiePosition();
        }

        CachedAnimator.SetBool("sit1_idle", false);

        // A rider not told to keep the horse dismounts instead; this call then sets no path and
        // the unit stays where it is.
        if (horse != null && isOnHorse && !keepOnHorse) {
            GoDownHorse();
            return;
        }

        // Setting the AI Path
        CachedAIPathAgent.target = targetTransform;
        CachedAIPathAgent.target.position = point;
        CachedAIPathAgent.speed = speed;
        currentSpeed = speed;

        CachedAIPathAgent.rotationSpeed = turnSpeed;
        CachedAIPathAgent.enabled = true;
        CachedAIPathAgent.canMove = true;
        CachedAIPathAgent.canSearch = true;
        isMoving = true;
        // ReachedTarget allows 0.25 beyond this distance, so with the default 0.1 a unit counts as
        // arrived within 0.35 units.
        CachedAIPathAgent.endReachedDistance = distance;
    }

    /// <summary>
    /// Starts the dismount that UpdateCall runs, with 90° of turning left to do and the timers at
    /// zero.
    /// </summary>
    protected void GoDownHorse()
    {
        readyToGetDownHorse = true;
        elapsedGetUpRot = new Vector3(0, 90, 0);
        elapsedGetUpMoveTime = 0f;
        horseUpAnimTime = 0;
    }

    /// <summary>
    /// The AI should be executed here.
    /// </summary>
    protected virtual void ExecuteAI()
    {
        if (IsDead) {
            return;
        }

        // The enemy search runs first on each AI tick.
        FindEnemyInRange();

        // An unmounted unit that should stay on its horse runs to the mounting point half a unit
        // to the horse's left. It is skipped while a mount is pending, and once there, arrival and
        // the following turn trigger the mount.
        if (horse != null && !isOnHorse && keepOnHorse && !readyToGetUpHorse) {
            var point = horse.CachedTransform.position + -horse.CachedTransform.right * 0.5f + horse.CachedTransform.forward * 0;

            if (Vector3.Distance(point, CachedTransform.position) > 0.1f) {
                MoveToPosition(point, RunSpeed, RunAngularSpeed, 0.1f);
            }
        }
    }

    protected virtual void SetDeathAnimation()
    {
        // Chooses the ground or the riding death clip; UpdateCall later switches riders to the
        // ground clip.
        if (!isOnHorse) {
            CachedAnimator.SetBool("death_by_punch", true);
        }
        else {
            CachedAnimator.SetBool("h_death_onground", true);
        }
    }

    /// <summary>
    /// Empty by default; subclasses return their attack clip names, which UpdateCall clears when
    /// there is no attack target.
    /// </summary>
    protected virtual string GetAttackIdleAnimation() { return string.Empty; }
    protected virtual string GetAttackAnimation() { return string.Empty; }

    /// <summary>
    /// Returns if the character has reached its target
    /// </summary>
    protected bool ReachedTarget() {
        // Agent arrival alone is not enough: both points are flattened to height 10 and must lie
        // within endReachedDistance + 0.25. With 0.1, a unit 0.3 away passes and one 0.4 away does
        // not. On success the target moves onto the unit so the agent stops heading for the old
        // point.
        if (CachedAIPathAgent.TargetReached) {
            var r = CachedTransform.position;
            r.y = 10;

            var v = CachedAIPathAgent.target.position;
            v.y = 10;

            var d = Vector3.Distance(v, r);

            if (d <= CachedAIPathAgent.endReachedDistance + 0.25f) {
                CachedAIPathAgent.target.position = r;

                return true;
            }
        }

        return false;
    }

    protected override void OnDespawned()
    {
        base.OnDespawned();

        // After the base cleanup, mount intent is cleared so a reused unit starts on foot and does
        // not head for a horse.
        readyToGetUpHorse = false;
        keepOnHorse = false;
    }
    #endregion
}
