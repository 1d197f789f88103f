/*
 * A pooled cart that can be hitched to a Human, shows a coffin or a dead-body model for its load,
 * and can claim an OccupiePosition slot. Connect moves the human to the hitch point and reparents
 * the cart's axis under it, and Disconnect puts the saved parent back. While the hitched human is
 * moving, Update keeps the axis and wagon animations playing. SetResource and UnsetCarryResource
 * switch the two models and set loadedWith, which IsCarryGoods reads. On despawn the cart
 * unhitches, recentres its axis and frees its slot before going back to the "Objects" pool.
 */
using UnityEngine;

public class Cart : GameEntity
{
    public bool occupied;

    public int loadStep;
    public Transform axisTransform;

    public Transform wagonTransform;
    public Transform connectSpot;
    public OccupiePosition occupiePosition;

    public GameObject coffin, deadBody;
    /// <summary>
    /// Callers asking for CachedTransform get the axis, which is the part Connect reparents, not
    /// the root that Despawn hands to the pool.
    /// </summary>
    public override Transform CachedTransform
    {
        get
        {
            return axisTransform;
        }
    }

    public override void OnPlaced()
    {
        cut.Off();
        base.OnPlaced();
    }

    /// <summary>
    /// A null resource hides both models but leaves loadedWith set, so only UnsetCarryResource
    /// clears the load. A type that is neither DeadBody nor Coffin leaves the models as they were
    /// but is still stored.
    /// </summary>
    public void SetResource(GameResource res)
    {
        if (res == null)
        {
            coffin.SetActive(false);
            deadBody.SetActive(false);

            return;
        }

        if (res.ResourceType.entityType == EntityType.DeadBody)
        {
            coffin.SetActive(false);
            deadBody.SetActive(true);
        }
        else if (res.ResourceType.entityType == EntityType.Coffin)
        {
            coffin.SetActive(true);
            deadBody.SetActive(false);
        }
        loadedWith = res;
    }

    public void UnsetCarryResource()
    {
        // When nothing with a type is loaded, the call returns at once and the models are left as
        // they are.
        if (loadedWith == null || loadedWith.ResourceType == null)
            return;

        coffin.SetActive(false);
        deadBody.SetActive(false);
        loadedWith = null;
    }

    /// <summary>
    /// With no argument, any load with a type and a nonzero amount counts. When res has a type, it
    /// must match the load's entity type. When res has a nonzero amount, the load must be at least
    /// that large: with 3 loaded, asking for 5 gives false and asking for 0 skips the amount check.
    /// </summary>
    public bool IsCarryGoods(GameResource res = null)
    {
        if (loadedWith == null || loadedWith.Amount == 0 || loadedWith.ResourceType == null)
            return false;

        if (res != null && res.ResourceType != null)
        {
            if(loadedWith.ResourceType.entityType != res.ResourceType.entityType)
                return false;
        }

        if (res != null && res.Amount != 0)
        {
            if(loadedWith.Amount < res.Amount)
                return false;
        }
     
        return true;
    }

    public NMeshCut cut;
    public Animation cartAnimationAxis, cartAnimationWagon;
    public GameResource loadedWith;

    private Transform oldParent;
    private Human connectedHuman;
    private bool connected;
    /// <summary>
    /// The human is placed at connectSpot before the axis is reparented, so the cart then travels
    /// with the human from that spot. The old parent is kept for Disconnect.
    /// </summary>
    public void Connect(Human toCreature)
    {
        connectedHuman = toCreature;
        toCreature.CachedTransform.position = connectSpot.position;
       
        oldParent = axisTransform.parent;
        axisTransform.parent = toCreature.CachedTransform;
        cut.Off();
        connected = true;
    }
    /// <summary>
    /// The parent is restored only if Connect saved one, so a call without a connection just stops
    /// the animations.
    /// </summary>
    public void Disconnect(Human fromCreature = null)
    {
        connectedHuman = null;
        cartAnimationAxis.Stop();
        cartAnimationWagon.Stop();
        if (oldParent != null)
        {
            axisTransform.parent = oldParent;
            axisTransform.localScale = Vector3.one;
        }

        oldParent = null;
        connected = false;
    }
    /// <summary>
    /// Any position held earlier is not released here, so call UnOccupiePosition first when
    /// switching positions.
    /// </summary>
    public void OccupiePosition(OccupiePosition position)
    {
        position.Occupied = true;
        position.OccupiedByEntity = this;
        occupiePosition = position;
    }
    public void UnOccupiePosition()
    {
        if (occupiePosition != null)
        {
            occupiePosition.Occupied = false;
            occupiePosition.OccupiedByEntity = null;
            occupiePosition = null;
        }
    }

    /// <summary>
    /// The animations are only started here; they keep playing after the human stops until
    /// Disconnect stops them.
    /// </summary>
    private void Update()
    {
        if (connectedHuman == null)
            return;
        if (connectedHuman.status == HumanStatus.Moving)
        {
            if (!cartAnimationAxis.isPlaying)
                cartAnimationAxis.Play();
            if (!cartAnimationWagon.isPlaying)
                cartAnimationWagon.Play();
        }
    }

    /// <summary>
    /// The human is told to drop the cart first, and the axis is recentred so that a reused pool
    /// instance starts at its origin.
    /// </summary>
    protected override void OnDespawned()
    {
        if (connectedHuman != null)
        {
            connectedHuman.DisconnectCart();
        }

        axisTransform.localPosition = Vector3.zero;
        UnOccupiePosition();
        
        base.OnDespawned();
    }

    /// <summary>
    /// RawCachedTransform is used because CachedTransform returns the axis, not the pooled root.
    /// </summary>
    public override void Despawn()
    {
        PathologicalGames.PoolManager.Pools["Objects"].Despawn(RawCachedTransform, string.Empty, true, true);
    }
}
