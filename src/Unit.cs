/*
 * Base class for movable, selectable entities. It resolves its UnitType lazily from entityType,
 * joins the world Units list when placed and leaves it when despawned. A Move player action
 * becomes MoveTo with the selected position for that index. MoveTo is empty here and StopMoving
 * only sets status to Idle, so subclasses supply the actual movement.
 */
using BehaviorDesigner.Runtime;
using GameUtils;
using PathologicalGames;
using System;
using UnityEngine;

public class Unit : GameEntity {

    protected UnitType mUnitType;

    public UnitStatus status;

    public GameObject selectCircle;

    protected AdvancedBehaviorTree behaviorTree;

    public float moveSpeed = 3f;

    public float moveAngularSpeed = 3f;

    public UnitType UnitType {
        get {
            // Looked up from entityType and cached; a null result is looked up again on the next
            // access.
            if (this.mUnitType == null) {
                this.mUnitType = GameUnits.GetUnitTypeByEntityType(this.entityType);
            }
            return this.mUnitType;
        }
    }

    public string UnitName {
        get {
            return this.UnitType.TranslatedName;
        }
    }

    public Unit() {
    }

    protected virtual void Awake() {
        this.behaviorTree = base.GetComponent<AdvancedBehaviorTree>();
    }

    protected override void Start() {
        base.Start();
    }

    public override void OnPlaced() {
        this.AddToEntitieList();
        this.WorldEventHandler.Units.Get().Add(this);
    }

    protected override void OnDespawned() {
        base.OnDespawned();
        this.WorldEventHandler.Units.Get().Remove(this);
    }

    public override void Delete() {
        this.Despawn();
    }

    public override void Despawn() {
        // Returns this unit's own transform to the pool named by its type's template.
        PathologicalGames.PoolManager.Pools[this.UnitType.Template.PrefabPoolName].Despawn(this.RawCachedTransform, string.Empty, true, true);
    }

    public override void Action(PlayerAction action, bool doubleClick, int index) {
        base.Action(action, doubleClick, index);
        if (action == PlayerAction.Move) {
            this.MoveTo(InputController.SelectedPositions[index]);
        }
    }

    public virtual void MoveTo(Vector3 position) {
    }

    /// <summary>
    /// Rejects a waypoint that lies outside the terrain rectangle around the map centre in x and z,
    /// or where the terrain height is 9.98 or less unless ignoreHeight is set. It is also rejected
    /// if a collider is found within 0.5 on the checked layers; mask 1024 is bit 10.
    /// </summary>
    public override bool WaypointValid(Vector3 targetPosition, bool ignoreHeight = false) {
        if (!VectorUtils.PointInRectangle2D(new Vector2(targetPosition.x, targetPosition.z), ProceduralMap.Instance.Center2D, ProceduralMap.Instance.TerrainSize.x, ProceduralMap.Instance.TerrainSize.y)) {
            return false;
        }
        if (!ignoreHeight && Terrain.activeTerrain.SampleHeight(targetPosition) <= 9.98f) {
            return false;
        }
        if (Physics.CheckSphere(targetPosition, 0.5f, 1024)) {
            return false;
        }
        // The mask int.MinValue sets only bit 31, so only colliders on layer 31 are checked for
        // the Mountain tag.
        Collider[] colliderArray = Physics.OverlapSphere(targetPosition, 0.5f, int.MinValue);
        for (int i = 0; i < colliderArray.Length; i++) {
            if (colliderArray[i].tag == "Mountain") {
                return false;
            }
        }
        return true;
    }

    public override bool CanSelect() {
        if (!this.UnitType.selectable) {
            return false;
        }
        return true;
    }

    public override void Select() {
        // Non-selectable types skip both the circle and the base selection, in line with
        // CanSelect.
        if (!this.UnitType.selectable) {
            return;
        }
        this.selectCircle.SetActive(true);
        base.Select();
    }

    public override void DeSelect() {
        this.selectCircle.SetActive(false);
        base.DeSelect();
    }

    public virtual void StopMoving() {
        this.status = UnitStatus.Idle;
    }

    public override void OnTooltip(bool show) {
        if (show) {
            GameTooltip.Show(base.gameObject, this.UnitName, string.Empty);
            return;
        }
        GameTooltip.Hide(false);
    }
}
