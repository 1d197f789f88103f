/*
 * Horse-drawn unit moved by its behavior tree. Awake links tree variables to this wagon's objects,
 * while MoveTo and StopMoving only write targetPosition and startPathfinding for the tree to act
 * on. Update adjusts the path agent's height offset and draws the path while the wagon is moving
 * and selected. The moving parts hang on axisTransform, whose parent is the object returned to the
 * pool. OnPlaced registers the tree with AITickManager, and OnDespawned unregisters it and resets
 * the axis pose for reuse.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks.Movement;
using BehaviorDesigner.Runtime.Tasks.Movement.AstarPathfindingProject.AIPath;
using DarkTonic.MasterAudio;
using Pathfinding;
using PathologicalGames;
using System;
using UnityEngine;

public class Wagon : Unit {

    public GameObject horse1GameObject;

    public GameObject horse2GameObject;

    public GameObject wagonGameObject;

    public Animation[] wagonAnimations;

    public Animator humanAnimator;

    public Transform axisTransform;

    public Transform wagonTransform;

    /// <summary>
    /// Shared by all wagons as the one parent for their movement target objects.
    /// </summary>
    private static Transform targetsTransform;

    /// <summary>
    /// Tree variable holding this wagon's movement target object; Start creates the object if the
    /// variable is empty.
    /// </summary>
    private SharedTransform moveToTransform;

    [HideInInspector]
    public SharedBool startPathfinding;

    [HideInInspector]
    public SharedVector3 targetPosition;

    private AdvancedBehaviorTree moveToTree;

    public Vector3 WagonAxisPosition {
        get {
            return this.axisTransform.position;
        }
        set {
            this.axisTransform.position = value;
        }
    }

    public Quaternion WagonAxisRotation {
        get {
            return this.axisTransform.rotation;
        }
        set {
            this.axisTransform.rotation = value;
        }
    }

    public Vector3 WagonWagonPosition {
        get {
            return this.wagonTransform.position;
        }
        set {
            this.wagonTransform.position = value;
        }
    }

    public Quaternion WagonWagonRotation {
        get {
            return this.wagonTransform.rotation;
        }
        set {
            this.wagonTransform.rotation = value;
        }
    }

    public Wagon() {
    }

    protected override void Awake() {
        base.Awake();
        Seeker seeker = this.axisTransform.GetComponent<Seeker>();
        // Raises the Seeker's cost for nodes tagged 1, so paths prefer other nodes where they
        // exist.
        seeker.tagPenalties[1] = 9000;
        // These lookups must run before Start, OnPlaced, MoveTo and StopMoving, which all use the
        // fields.
        this.targetPosition = (SharedVector3)this.behaviorTree.GetVariable("targetPosition");
        SharedGameObject variable = (SharedGameObject)this.behaviorTree.GetVariable("wagonGameObject");
        variable.Value = this.wagonGameObject;
        SharedGameObject sharedGameObject = (SharedGameObject)this.behaviorTree.GetVariable("horse1GameObject");
        sharedGameObject.Value = this.horse1GameObject;
        SharedGameObject variable1 = (SharedGameObject)this.behaviorTree.GetVariable("horse2GameObject");
        variable1.Value = this.horse2GameObject;
        this.startPathfinding = (SharedBool)this.behaviorTree.GetVariable("startPathfinding");
        this.moveToTransform = (SharedTransform)this.behaviorTree.GetVariable("moveTargetTransform");
    }

    protected override void Start() {
        base.Start();
        // Found or created once, then reused through the static field.
        if (Wagon.targetsTransform == null) {
            GameObject gameObject = GameObject.Find("Targets");
            if (gameObject == null) {
                Wagon.targetsTransform = (new GameObject("Targets")).transform;
            } else {
                Wagon.targetsTransform = gameObject.transform;
            }
        }
        if (this.moveToTransform.Value == null) {
            GameObject target = new GameObject();
            target.transform.parent = Wagon.targetsTransform;
            // Named after the parent so each target can be told apart; this requires the wagon's
            // transform to have a parent.
            target.name = string.Concat(this.CachedTransform.parent.name, " target");
            this.moveToTransform.Value = target.transform;
            target.layer = 12;
        }
    }

    public override void OnPlaced() {
        this.behaviorTree.EnableBehavior();
        AITickManager.AddTree(this.behaviorTree);
        this.humanAnimator.SetBool("sit3_idle", true);
        // Snaps the wagon body to the axis before any movement.
        this.wagonTransform.position = this.axisTransform.position;
        // If startPathfinding is already set, the stored target is sent again through MoveTo.
        if (this.startPathfinding.Value) {
            this.MoveTo(this.targetPosition.Value);
        }
        base.OnPlaced();
    }

    private void Update() {
        // On each frame, yOffset rises by 0.025 if the ground 2 units ahead of horse1 is at 9.98
        // or higher and no collider on layer 18 (mask 262144) is within 1. Otherwise, if the
        // ground under the axis is below 9.98 with no such collider, it falls by 0.015. Clamped to
        // 9.96–10.6, a full rise takes 26 frames and a full fall 43, so the rate depends on frame
        // rate.
        if (Terrain.activeTerrain != null && Terrain.activeTerrain.SampleHeight(this.horse1GameObject.transform.position + this.horse1GameObject.transform.forward * 2f) >= 9.98f) {
            if (!Physics.CheckSphere(this.horse1GameObject.transform.position, 1f, 262144)) {
                this.CachedAIPathAgent.yOffset = this.CachedAIPathAgent.yOffset + 0.025f;
                this.CachedAIPathAgent.yOffset = Mathf.Clamp(this.CachedAIPathAgent.yOffset, 9.96f, 10.6f);
            }
        } else if (Terrain.activeTerrain != null && Terrain.activeTerrain.SampleHeight(this.axisTransform.position) < 9.98f && !Physics.CheckSphere(this.horse1GameObject.transform.position, 1f, 262144)) {
            this.CachedAIPathAgent.yOffset = this.CachedAIPathAgent.yOffset - 0.015f;
            this.CachedAIPathAgent.yOffset = Mathf.Clamp(this.CachedAIPathAgent.yOffset, 9.96f, 10.6f);
        }
        // The path is drawn only while the wagon is Moving and selected; every other frame calls
        // UndrawPath.
        if (this.status == UnitStatus.Moving && InputController.SelectedEntities.Count > 0 && InputController.SelectedEntities.Contains(this)) {
            this.DrawPath();
            return;
        }
        this.UndrawPath();
    }

    public override void MoveTo(Vector3 position) {
        // The child tree with id 1 keeps its own targetPosition, so the value is also set there
        // when that tree exists.
        this.moveToTree = GameUtils.BehaviorTreeUtils.FindChildExecuteTreeById(this.behaviorTree, 1);
        this.targetPosition.Value = position;
        if (this.moveToTree != null) {
            this.moveToTree.SetVariableValue("targetPosition", this.targetPosition.Value);
        }
        // The tree acts on this flag; status is not changed here.
        this.startPathfinding.Value = true;
        this.PlayWagonAnimation();
    }

    public void PlayWagonAnimation() {
        for (int i = 0; i < this.wagonAnimations.Length; i++) {
            this.wagonAnimations[i].Play();
        }
    }

    public void StopWagonAnimation() {
        for (int i = 0; i < this.wagonAnimations.Length; i++) {
            this.wagonAnimations[i].Stop();
        }
    }

    public override void StopMoving() {
        base.StopMoving();
        this.moveToTree = GameUtils.BehaviorTreeUtils.FindChildExecuteTreeById(this.behaviorTree, 1);
        // Aims the target 2 units ahead of the current position instead of leaving the old
        // destination in place.
        this.targetPosition.Value = this.CachedTransform.position + this.CachedTransform.forward * 2f;
        if (this.moveToTree != null) {
            this.moveToTree.SetVariableValue("targetPosition", this.targetPosition.Value);
        }
        this.startPathfinding.Value = false;
    }

    public override void Delete() {
        this.Despawn();
    }

    public override void Despawn() {
        // Stops movement and the wagon1 sound group before returning the axis's parent to the
        // type's pool, whereas Unit.Despawn pools the unit's own transform.
        this.StopMoving();
        MasterAudio.StopSoundGroupOfTransform(this.axisTransform, "wagon1");
        PoolManager.Pools[this.UnitType.Template.PrefabPoolName].Despawn(this.axisTransform.parent, string.Empty, true, true);
    }

    protected override void OnDespawned() {
        // Clears the flag and unregisters the tree so a pooled wagon does not keep acting.
        this.startPathfinding.Value = false;
        this.behaviorTree.DisableBehavior();
        AITickManager.RemoveTree(this.behaviorTree);
        // A reused wagon starts from fixed values: axis position (0, 0.6, 0), axis rotation (0,
        // -90, 0) and identity body rotation.
        Vector3 axisPosition = this.axisTransform.localPosition;
        axisPosition.x = 0f;
        axisPosition.y = 0.6f;
        axisPosition.z = 0f;
        this.axisTransform.localPosition = axisPosition;
        Vector3 eulerAngles = this.axisTransform.localRotation.eulerAngles;
        eulerAngles = new Vector3(0f, -90f, 0f);
        this.axisTransform.localRotation = Quaternion.Euler(eulerAngles);
        this.wagonTransform.localRotation = Quaternion.identity;
        base.OnDespawned();
    }
}
