/*
 * Undertaker that owns a pooled Cart and saves and restores its pose, cargo and occupied position.
 * The cart properties read the live cart transforms while a cart exists and stored fields
 * otherwise. SetCart spawns the cart on first build completion or from saved values. Despawning or
 * destroying the building also despawns the cart.
 */
using UnityEngine;

public class Undertaker : Building
{
    public UnityEngine.Transform cartStandardPosition;

    private Vector3 cartAxisPosition;

    private Quaternion cartAxisRotation;

    private Vector3 cartWagonPosition;

    private Quaternion cartWagonRotation;

    public Cart cart;

    public int cartId;

    public GameResource loadedCartResource;

    public int loadedCartOPBuildingId;

    public int loadedCartOPIdx;

    public Vector3 CartAxisPosition
    {
        get
        {
            // The setters write only the stored field, and the getter ignores that field while a
            // cart is present; the same holds for the other three pose properties.
            if (cart != null)
            {
                return cart.axisTransform.position;
            }
            return cartAxisPosition;
        }
        set
        {
            cartAxisPosition = value;
        }
    }

    public Quaternion CartAxisRotation
    {
        get
        {
            if (cart != null)
            {
                return cart.axisTransform.rotation;
            }
            return cartAxisRotation;
        }
        set
        {
            cartAxisRotation = value;
        }
    }

    public Vector3 CartWagonPosition
    {
        get
        {
            if (cart != null)
            {
                return cart.wagonTransform.position;
            }
            return cartWagonPosition;
        }
        set
        {
            cartWagonPosition = value;
        }
    }

    public Quaternion CartWagonRotation
    {
        get
        {
            if (cart != null)
            {
                return cart.wagonTransform.rotation;
            }
            return cartWagonRotation;
        }
        set
        {
            cartWagonRotation = value;
        }
    }

    public GameResource CartLoadedWith
    {
        get
        {
            // Returns null unless the cart carries a resource that has a resource type.
            if (cart != null && cart.loadedWith != null && cart.loadedWith.ResourceType != null)
            {
                return cart.loadedWith;
            }
            return null;
        }
    }

    public OccupiePosition CartOccupiePosition
    {
        get
        {
            // Returns null unless the cart's position has an entity.
            if (cart != null && cart.occupiePosition != null && cart.occupiePosition.entity != null)
            {
                return cart.occupiePosition;
            }
            return null;
        }
    }

    public override void OnPlaced()
    {
        base.OnPlaced();
    }

    public override void OnBuildFinished()
    {
        // Only the first build completion creates the cart.
        if (!BuildUpOnce)
        {
            SetCart();
        }
        base.OnBuildFinished();
    }

    public void SetCart()
    {
        Transform transform = null;
        // A first build spawns the cart at the standard position. Later calls use
        // CartAxisPosition, which reads the stored pose when no cart is set.
        if (!BuildUpOnce)
        {
            transform = PathologicalGames.PoolManager.Pools["Objects"].Spawn("Cart", cartStandardPosition.position, cartStandardPosition.rotation);
        }
        else
        {
            transform = PathologicalGames.PoolManager.Pools["Objects"].Spawn("Cart", CartAxisPosition, CartAxisRotation);
        }
        cart = (Cart)transform.GetComponent<GameEntity>();
        if (BuildUpOnce && loaded)
        {
            // A saved axis height below 9 resets both cart parts to the standard position;
            // otherwise the saved axis and wagon poses are restored.
            if (cartAxisPosition.y < 9f)
            {
                cart.axisTransform.position = cartStandardPosition.position;
                cart.axisTransform.rotation = cartStandardPosition.rotation;
                cart.wagonTransform.position = cartStandardPosition.position;
                cart.wagonTransform.rotation = cartStandardPosition.rotation;
            }
            else
            {
                cart.axisTransform.position = cartAxisPosition;
                cart.axisTransform.rotation = cartAxisRotation;
                cart.wagonTransform.position = cartWagonPosition;
                cart.wagonTransform.rotation = cartWagonRotation;
            }
            cart.EntityId = cartId;
            // A building id of 0 means the cart held no position. Otherwise the cart reoccupies
            // slot loadedCartOPIdx on that building, if the building still exists.
            if (loadedCartOPBuildingId != 0)
            {
                GameEntity entityByEntityId = GameManager.GetEntityByEntityId(loadedCartOPBuildingId);
                if (entityByEntityId != null)
                {
                    cart.OccupiePosition(entityByEntityId.occupiePositions[loadedCartOPIdx]);
                }
            }
        }
        // Refreshes cartId from the cart so the two always match after this call.
        cartId = cart.EntityId;
        // Loaded cargo is applied again only when it has a resource type; otherwise the cart is
        // emptied.
        if (loadedCartResource != null && loadedCartResource.ResourceType != null)
        {
            cart.SetResource(loadedCartResource);
        }
        else
        {
            cart.UnsetCarryResource();
        }
        cart.Disconnect(null);
        cart.OnPlaced();
        // Registers the cart as a connected entity only on the first build.
        if (!BuildUpOnce)
        {
            connectedEntities.Add(GameUtils.ObjectPool.ListObjectPool<OccupiedGameEntity>.Claim().Initialize(cart.EntityId, cart));
        }
    }

    public override void DestroyBuilding(bool force = false)
    {
        // The cart is despawned together with the building.
        if (cart != null)
        {
            cart.Despawn();
        }
        cart = null;
        base.DestroyBuilding(force);
    }

    protected override void OnDespawned()
    {
        if (cart != null)
        {
            cart.Despawn();
        }
        cart = null;
        // Clears the loaded cart state so the next use of this object starts without it.
        loadedCartResource = null;
        loadedCartOPBuildingId = 0;
        loadedCartOPIdx = 0;
        base.OnDespawned();
    }
}
