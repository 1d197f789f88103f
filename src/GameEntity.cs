/*
 * Base component for placeable world objects, registered with GameManager. OnPlaced adds the
 * entity to the manager's list. OnDespawned removes it again, clears its cell links and path line,
 * and hands the id back through UniqueID.Despawn. Several component lookups (UniqueID, BakerLODs,
 * the light LOD, Animation, AIPathAgent) are cached lazily, most with a flag so a missing
 * component is searched for only once. The occupiePositions slots record which other entity holds
 * each slot, and DrawPath and UndrawPath show and remove a line along the AIPathAgent's current
 * path.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Vectrosity;

[RequireComponent(typeof(UniqueID))]
public class GameEntity : BaseClass
{
    public int frameCount;
    public int lol;

    public EntityType entityType;

    /// <summary>
    /// Cached without a searched flag, so when no UniqueID is found the lookup runs again on each
    /// access.
    /// </summary>
    protected virtual UniqueID uniqueID
    {
        get
        {
            if (mUniqueID == null)
            {
                mUniqueID = GetComponent<UniqueID>();
            }
            return mUniqueID;
        }
    }
    private UniqueID mUniqueID;

    /// <summary>
    /// Returns -1 only when no UniqueID component exists. An unassigned id of -1 is replaced by a
    /// generated one on first read, so reading this property can change the stored id.
    /// </summary>
    public virtual int EntityId
    {
        get
        {
            if (uniqueID == null)
                return -1;
            if (uniqueID.id == -1)
                uniqueID.GenerateId();
            return uniqueID.id;
        }
        set
        {
            // Both branches write the value through SetId, whether or not an id was already
            // assigned. Without a UniqueID the set does nothing.
            if (uniqueID != null)
            {
                if (uniqueID.id == -1)
                {
                    uniqueID.SetId(value);
                }
                else
                {
                    uniqueID.SetId(value);
                }
            }
        }
    }

    public OccupiePosition[] occupiePositions;

    /// <summary>
    /// True whenever the component is disabled or its GameObject is inactive, not just after a
    /// despawn.
    /// </summary>
    public bool IsDespawned
    {
        get
        {
            if (isActiveAndEnabled)
                return false;
            else
                return true;
        }
    }

    public OccupiedGameEntity occupiedFrom;
    public bool loaded;
    public bool used;
    public CellObject2 cellObject2;
    public BorderTool borderTool;
    protected BakerLOD[] m_blod;
    protected bool m_blodSearched;
    public BakerLOD[] CachedBakerLODs
    {
        get
        {
            // The searched flag stops repeat searches, so a null assigned through the setter stays
            // null instead of triggering a new search. Inactive children are included.
            if (m_blod == null && m_blodSearched == false)
            {
                m_blodSearched = true;
                m_blod = GetComponentsInChildren<BakerLOD>(true);
            }
            return m_blod;
        }
        set
        {
            m_blod = value;
        }
    }
    protected BakerLOD m_lightLod;
    protected bool m_lightLodSearched;
    public BakerLOD CachedLightLOD
    {
        get
        {
            if (m_lightLod == null && m_lightLodSearched == false)
            {
                m_lightLodSearched = true;
                // Looks once for a direct child named LODLight, and the result stays null if that
                // child is missing.
                var t = CachedTransform.Find("LODLight");
                if (t != null)
                {
                    m_lightLod = t.GetComponent<BakerLOD>();
                }
            }
            return m_lightLod;
        }
    }

    public Vector2[] BorderPoints;

    private bool mAnimationSearched = false;
    private Animation mAnimation;
    protected Animation cachedAnimation
    {
        get
        {
            if (mAnimation == null && !mAnimationSearched)
            {
                mAnimation = GetComponent<Animation>();
                mAnimationSearched = true;
            }
            return mAnimation;
        }
    }

    protected AIPathAgent m_AIPathAgent;
    protected bool m_AIPathAgentSearched;
    public AIPathAgent CachedAIPathAgent
    {
        get
        {
            if (m_AIPathAgent == null && !m_AIPathAgentSearched)
            {
                m_AIPathAgentSearched = true;
                // Searches this object and its active children once, and a null result is kept if
                // none is found.
                m_AIPathAgent = GetComponentInChildren<AIPathAgent>();
            }
            return m_AIPathAgent;
        }
    }

    [HideInInspector]
    public int templateIndex;

    protected override void Start()
    {
        base.Start();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
    }

    /// <summary>
    /// Empty override, so the base class OnDisable is not run for entities.
    /// </summary>
    protected override void OnDisable()
    {

    }

    public List<GameTransport> toEntityTransports = new List<GameTransport>();

    public virtual void OnPlaced()
    {
        AddToEntitieList();
    }

    protected virtual void AddToEntitieList()
    {
        // Reading EntityId here assigns a generated id if none is set yet, so the entity has an id
        // before GameManager.AddEntity registers it.
        if (!this.EntityId.Equals(-1))
        {
        }

        GameManager.AddEntity(this);
    }

    public virtual void ResetOccupiePosition(GameEntity occupiedEntity)
    {
        // Frees every slot held by the given entity and clears its on-point flag, leaving slots
        // held by others untouched.
        for (int i = 0; i < occupiePositions.Length; i++)
        {
            if (occupiePositions[i].OccupiedByEntity == occupiedEntity)
            {
                occupiePositions[i].Occupied = false;
                occupiePositions[i].onPoint = false;
                occupiePositions[i].OccupiedByEntity = null;
            }
        }
    }

    /// <summary>
    /// The result depends only on whether at least one slot of the given type is unoccupied. For
    /// example, three slots of that type with two taken give free = 1 and return true.
    /// </summary>
    public virtual bool HasFreeOccupiePosition(OccupiedType type, OccupiePosition ignore = null)
    {
        int occupied = 0;
        int free = 0;

        for (int i = 0; i < occupiePositions.Length; i++)
        {
            if (occupiePositions[i].type == type && occupiePositions[i].Occupied && (ignore == null || ignore != occupiePositions[i]))
            {
                occupied++;
            }
            else
            if (occupiePositions[i].type == type && occupiePositions[i].Occupied == false)
            {
                free++;
            }
        }

        if (free.Equals(0))
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// Returns the first unoccupied slot of the type in array order, or null. It does not mark the
    /// slot as taken.
    /// </summary>
    public virtual OccupiePosition GetFreeOccupiePosition(OccupiedType type)
    {
        for (int i = 0; i < occupiePositions.Length; i++)
        {
            if (occupiePositions[i].type == type && occupiePositions[i].Occupied == false)
            {
                return occupiePositions[i];
            }
        }

        return null;
    }

    public virtual bool CanMultiSelect()
    {
        return true;
    }

    public virtual bool CanSelect()
    {
        return true;
    }

    public virtual void Select()
    {

    }

    public virtual void DeSelect()
    {

    }

    static List<Vector3> emptyLineInfo = new List<Vector3>();
    public VectorLine lineInfo;
    public void DrawPath()
    {
        // The line is created once, named after the entity id and bound to the sky camera, even
        // when there is no path to draw yet.
        if (lineInfo == null)
        {
            VectorLine.SetCamera3D(SkyCam.SkyCamera);
            lineInfo = new VectorLine("line" + EntityId, emptyLineInfo, 1.0f, LineType.Continuous);
            lineInfo.layer = 0;
        }

        if (CachedAIPathAgent == null)
            return;

        if (CachedAIPathAgent.GetPath() == null)
            return;

        lineInfo.points3 = CachedAIPathAgent.GetPath().vectorPath;
        lineInfo.Draw3D();
    }
    public void UndrawPath()
    {
        if (lineInfo == null)
            return;

        // Destroy takes the field by reference and nulls it, so the next DrawPath builds a fresh
        // line.
        VectorLine.Destroy(ref lineInfo);
    }

    public virtual void Delete()
    {

    }

    public virtual void Action(PlayerAction action, bool doubleClick, int index = 0)
    {

    }

    public virtual bool WaypointValid(Vector3 targetPosition, bool ignoreHeight = false)
    {
        return true;
    }

    protected virtual void OnSpawned()
    {

    }

    protected virtual void OnDespawned()
    {
        loaded = false;
        occupiedFrom = null;
        cellObject2 = null;

        // Removal is skipped when the manager's list is empty.
        if (GameManager.Entities.Count > 0)
            GameManager.RemoveEntity(this);

        if (lineInfo != null)
        {
            VectorLine.Destroy(ref lineInfo);
        }

        uniqueID.Despawn();
    }

    public void Unregister()
    {
        if (this.cellObject2 != null) {
            cellObject2.UnregisterObject();
            cellObject2 = null;
        }
    }

    public virtual void Despawn()
    {

    }


    public virtual bool IsOccupied()
    {
        if (occupiedFrom != null)
        {
            return true;
        }

        return false;
    }

    public virtual void SetLod(int idx)
    {        
        if (CachedBakerLODs != null)
            for (int i = 0; i < CachedBakerLODs.Length; i++)
            {
                CachedBakerLODs[i].SetLod(idx);
            }
    }

    public virtual void OnCellDeactivated()
    {

    }

    public virtual void OnCellActivated()
    {

    }

    public virtual void DeactivateEntity()
    {
        if (cellObject2 == null)
        {
            return;
        }

        // The visibility check afterwards runs on the cell object captured before deactivation,
        // against the cluster camera's circle position and radius.
        var co = cellObject2;
        cellObject2.disableDeactivation = false;
        cellObject2.Deactivate(true);
        co.CheckVisibility(ClusterCamera.Instance.CirclePosition, ClusterCamera.Instance.radius);
    }

    public virtual void OnHover(bool isOver)
    {
        if (isOver)
            OnTooltip(true);
        else
            OnTooltip(false);
    }

    public virtual void OnTooltip(bool show)
    {

    }

}
