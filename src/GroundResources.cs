/*
 * Keeps the static list of all ground resource piles and manages their transports and pooled stack
 * visuals. Add gives a new pile an id one above the highest current id, requests transports for it
 * and spawns its visual. TakeResource lowers a pile's amount and drops it from the list when
 * nothing remains. Once every 60 seconds of real time, Update creates any transports still missing
 * for each pile. Instance is set in Awake, and the instance methods and IsOnGround read through
 * it.
 */
using UnityEngine;
using System.Collections.Generic;


public class GroundResources : BaseClass
{
    //  static variables
    public static List<GroundResource> ResourcesList = new List<GroundResource>();
	#region singleton
	public static GroundResources Instance;

    protected virtual GroundResources OnValue_GetGroundResources
    {
        get { return this; }
    }
	#endregion

	/// <summary>
	/// Static and starting at 0, so the first check happens once more than 60 seconds have passed
	/// since startup.
	/// </summary>
	static float timer = 0;

    void Awake()
    {
        Instance = this;
    }

    void Update()
    {
        if (timer + 60f < Time.realtimeSinceStartup)
        {
            timer = Time.realtimeSinceStartup;

            CheckGroundTransports();
        }
    }
    
    /// <summary>
    /// Adds one-unit transports with priority 9 for any shortfall but never removes surplus ones.
    /// For example, Amount 5 with 3 transports adds 2, while Amount 3.5 with 3 transports adds
    /// none, because (int)3.5 - 3 is 0.
    /// </summary>
    public void CheckGroundTransports()
    {
        for (int i = 0; i < ResourcesList.Count; i++)
        {
            int amount = GameTransports.GetTransportsAmountByGroundId(ResourcesList[i].groundId);

            if (amount < ResourcesList[i].Amount)
            {
                int diff = (int) ResourcesList[i].Amount - amount;

                for (int j = 0; j < diff; j++)
                {
                    GameTransports.AddTransports("addGround", ResourcesList[i].townId, ResourcesList[i].groundId, 0, ResourcesList[i].ResourceType.entityType, 1, true, ResourcesList[i].ResourceType.defaultSlotType, 9);
                }
            }
        }
    }

    /// <summary>
    /// Returns the first pile of that type in any town, or null if there is none.
    /// </summary>
    public GroundResource ByEntityType(EntityType entityType)
    {
        for (int i = 0; i < ResourcesList.Count; i++)
        {
            if(ResourcesList[i].ResourceType.entityType == entityType)
            {
                return ResourcesList[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Only piles in the given town count, and the starting distance of 0 does not matter because
    /// the first match always replaces a null closest. On a tie, the earlier pile in the list is
    /// kept.
    /// </summary>
    public static GroundResource NearestEntityType(EntityType entityType, Vector3 position, int townId)
    {
        float distance = 0;
        GroundResource closest = null;

        for (int i = 0; i < ResourcesList.Count; i++)
        {
            if(ResourcesList[i].townId == townId && ResourcesList[i].ResourceType.entityType == entityType)
            {
                float currentDistance = Vector3.Distance(position, ResourcesList[i].groundPosition);

                if(closest == null || currentDistance < distance)
                {
                    closest = ResourcesList[i];
                    distance = currentDistance;
                }
            }
        }

        return closest;
    }

    /// <summary>
    /// Goes through Instance, so calling this before Awake throws NullReferenceException.
    /// </summary>
    public static bool IsOnGround(int id)
    {
        if (Instance.ById(id) != null)
        {
            return true;
        }

        return false;
    }

    public GroundResource ById(int id)
    {
        for (int i = 0; i < ResourcesList.Count; i++)
        {
            if (ResourcesList[i].groundId == id)
            {
                return ResourcesList[i];
            }
        }

        return null;
    }

    /// <summary>
    /// With onlyUnoccupied set, each pile contributes its count of unoccupied transports instead of
    /// its stored amount.
    /// </summary>
    public static float GetAmountByTown(EntityType type, int townId, bool onlyUnoccupied = false)
    {
        float amount = 0;

        for (int i = 0; i < ResourcesList.Count; i++)
        {
            if (ResourcesList[i].ResourceType.entityType == type && ResourcesList[i].townId == townId)
            {
                if (onlyUnoccupied)
                {
                    int o = GameTransports.GetUnOccupiedTransportsByGroundId(ResourcesList[i].groundId);

                    amount += o;
                }
                else
                {
                    amount += ResourcesList[i].Amount;
                }
            }
        }

        return amount;
    }

    /// <summary>
    /// Returns false only for an unknown id. Taking the full amount or more clamps it to 0,
    /// despawns the visual and removes the pile; for example, Amount 3 and take 3 leaves 0, which
    /// is not above 0, so the pile is removed.
    /// </summary>
    public bool TakeResource(int groundId, int amount)
    {
        GroundResource res = ById(groundId);

        if (res == null)
        {
            return false;
        }

        if (res.Amount - amount > 0)
        {
            res.Amount -= amount;
            SetupGroundResource(res);
        }
        else
        {
            res.Amount = 0;
            SetupGroundResource(res);


            ResourcesList.Remove(res);
        }


        return true;
    }

    public static GroundResource Add(EntityType entityType, int townId, float amount, SlotType slotType, Vector3 position, float angle, bool workStack = true, int priority = 0)
    {
        GroundResource newRes = new GroundResource(entityType);
        newRes.groundId = GetLastId() + 1;
        newRes.townId = townId;
        newRes.groundPosition = position;
        newRes.groundRotationAngle = angle;
        newRes.Amount = amount;
        newRes.workStack = workStack;

        // Transports are requested for the whole truncated amount before the pile is added to the
        // list.
        if (!newRes.ResourceType.NoTransportOnDrop)
        {
            GameTransports.AddTransports("addGround", townId, newRes.groundId, 0, entityType, (int)amount, true, slotType, priority);
        }

        return Add(newRes);
    }

    /// <summary>
    /// Does not assign groundId, so the caller must set it; only the other Add overload derives
    /// one.
    /// </summary>
    public static GroundResource Add(GroundResource g)
    {
        SetupGroundResource(g);

        ResourcesList.Add(g);

        return g;
    }

    /// <summary>
    /// Returns the visuals to the pool and clears the list, but leaves any transports for these
    /// piles untouched.
    /// </summary>
    public static void RemoveAll()
    {
        for (int i = 0; i < ResourcesList.Count; i++)
        {
            if (ResourcesList[i].stackBaker != null)
            {
                PathologicalGames.PoolManager.Pools["ResourceStacks"].Despawn(ResourcesList[i].stackBaker.CachedTransform, string.Empty, true, true);
                ResourcesList[i].stackBaker = null;
            }
        }

        ResourcesList.Clear();
    }

    /// <summary>
    /// Spawns and places a visual only when the pile has none, then updates its displayed count. An
    /// amount of zero or less despawns the visual and leaves stackBaker null.
    /// </summary>
    public static void SetupGroundResource(GroundResource res)
    {
        if (res.stackBaker == null)
        {
            res.stackBaker = PathologicalGames.PoolManager.Pools["ResourceStacks"].Spawn(((ResourceTemplate)res.ResourceType.Template).combinedStorageStackPrefab).GetComponent<ResourceStackBaker>();

            res.stackBaker.CachedTransform.position = res.groundPosition;
            // Rotates around the pile's own position, so only the facing changes, not the
            // placement.
            res.stackBaker.CachedTransform.RotateAround(res.groundPosition, Vector3.up, res.groundRotationAngle);
            res.stackBaker.CachedCollider.enabled = true;
        }

        if (res.Amount <= 0)
        {
            PathologicalGames.PoolManager.Pools["ResourceStacks"].Despawn(res.stackBaker.CachedTransform, string.Empty, true, true);
            res.stackBaker = null;
            return;
        }

        int stackAmount = (int)res.Amount;

        res.stackBaker.Set(stackAmount);
        // fromGround and id link the visual back to this pile's ground id.
        res.stackBaker.fromGround = true;
        res.stackBaker.id = res.groundId;

        if (res.Amount < 4)
        {
			res.stackBaker.cut.Off();
		}
    }

    /// <summary>
    /// Returns 0 for an empty list, so the first pile gets id 1. Ids can repeat after the
    /// highest-numbered pile is removed.
    /// </summary>
    private static int GetLastId()
    {
        int id = 0;

        for (int i = 0; i < ResourcesList.Count; i++)
        {
            if (ResourcesList[i].groundId > id)
            {
                id = ResourcesList[i].groundId;
            }
        }

        return id;
    }



}
