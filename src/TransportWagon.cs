/*
 * Runs a wagon along a cyclic list of route posts and carries cargo in a few stack slots. Route
 * control reaches the behavior tree only through the stopRoute and stopAndGoRoute shared booleans.
 * routeStarted and currentRoutePost are kept here, so a paused or interrupted route resumes at the
 * same post. Cargo goes in through AddResource and out through TakeResource, which split amounts
 * across slots by recursion and call SetupResourceItems after each change so the pooled stack at
 * the slot shows the new amount. OnDespawned clears route and cargo so a pooled wagon is reused
 * empty.
 */
using DarkTonic.MasterAudio;
using PathologicalGames;
using System;
using System.Collections.Generic;
using UnityEngine;

public class TransportWagon : Wagon {

    public bool routeStarted;

    /// <summary>
    /// Cache behind Route; StopRoute and OnDespawned clear it so the next access looks the route up
    /// again.
    /// </summary>
    private TransportRoute cRoute;

    public TransportRoutePost currentRoutePost;

    public Transform[] slotPositions;

    /// <summary>
    /// Order matters: GetFreeStorageSlot fills the first matching slot in list order, while
    /// GetExistingStorageSlot drains the last one first.
    /// </summary>
    public List<StorageSlot> storage = new List<StorageSlot>();

    /// <summary>
    /// Cap on storage.Count; AddResource opens a new slot only while the count is below it.
    /// </summary>
    public int storageSlotMax = 2;

    private BehaviorDesigner.Runtime.SharedBool stopRoute;

    private BehaviorDesigner.Runtime.SharedBool stopAndGoRoute;

    public TransportRoute Route {
        get {
            // A null lookup result is not cached, so the lookup repeats on every access until a
            // route exists.
            if (this.cRoute == null) {
                this.cRoute = TransportRoutes.GetTransportRouteByWagon(this);
            }
            return this.cRoute;
        }
    }

    public TransportWagon() {
    }

    protected override void Start() {
        base.Start();
        this.stopRoute = (BehaviorDesigner.Runtime.SharedBool)this.behaviorTree.GetVariable("stopRoute");
        this.stopAndGoRoute = (BehaviorDesigner.Runtime.SharedBool)this.behaviorTree.GetVariable("stopAndGoRoute");
    }

    public override void OnPlaced() {
        // Fetched again here because StartRoute below writes stopRoute and needs the field to be
        // set.
        this.stopRoute = (BehaviorDesigner.Runtime.SharedBool)this.behaviorTree.GetVariable("stopRoute");
        this.stopAndGoRoute = (BehaviorDesigner.Runtime.SharedBool)this.behaviorTree.GetVariable("stopAndGoRoute");
        if (this.routeStarted) {
            this.StartRoute();
        }
        base.OnPlaced();
    }

    public void StopRoute() {
        this.stopRoute.Value = true;
        this.routeStarted = false;
        this.currentRoutePost = null;
        // With the post and the cached route cleared, a later StartRoute begins again at posts[0]
        // of a freshly looked-up route.
        this.cRoute = null;
    }

    public void StartRoute() {
        if (this.Route == null) {
            return;
        }
        // A route needs at least two posts; with fewer, nothing is signalled and routeStarted
        // stays false.
        if (this.Route.posts.Count < 2) {
            return;
        }
        this.stopRoute.Value = false;
        // An existing post is kept, so starting again after PauseRoute or MoveTo resumes at that
        // post.
        if (this.currentRoutePost == null) {
            this.currentRoutePost = this.Route.posts[0];
        }
        this.routeStarted = true;
    }

    public void PauseRoute() {
        // The tree is told to stop only if a route was actually running.
        if (this.routeStarted) {
            this.stopRoute.Value = true;
        }
        this.routeStarted = false;
    }

    public override void MoveTo(Vector3 position) {
        if (this.routeStarted) {
            // A manual move during a route raises stopAndGoRoute instead of stopRoute and leaves
            // currentRoutePost in place.
            this.stopAndGoRoute.Value = true;
            this.routeStarted = false;
        }
        base.MoveTo(position);
    }

    public override void StopMoving() {
        if (this.routeStarted) {
            this.PauseRoute();
        }
        base.StopMoving();
    }

    public void SetNextPost() {
        // Route must not be null here, because it is read without a check.
        TransportRoute route = this.Route;
        if (route.posts.Count < 2) {
            this.currentRoutePost = null;
            return;
        }
        // IndexOf gives -1 for a post that is no longer in the list, so the wagon falls back to
        // posts[0]; with three posts, index 2 wraps to posts[0].
        int currentIndex = route.posts.IndexOf(this.currentRoutePost);
        if (currentIndex + 1 >= route.posts.Count) {
            this.currentRoutePost = route.posts[0];
        } else {
            this.currentRoutePost = route.posts[currentIndex + 1];
        }
    }

    /// <summary>
    /// Free space is what partly filled slots of this type can still take, plus a full stack for
    /// each unopened slot. For example, two slots with one holding 30 of a stack of 50 give
    /// 20 + 50 = 70.
    /// </summary>
    public float ResourceAmountCanBeStored(EntityType type) {
        float freeSpace = 0f;
        for (int i = 0; i < this.storage.Count; i++) {
            if (this.storage[i].ResourceType.entityType == type) {
                float maximumStorageSlotAmount = this.GetMaximumStorageSlotAmount(this.storage[i].ResourceType);
                if (this.storage[i].Amount < maximumStorageSlotAmount) {
                    freeSpace = freeSpace + (maximumStorageSlotAmount - this.storage[i].Amount);
                }
            }
        }
        // Slots holding other types add nothing here. With storageSlotMax 2 and one slot already
        // holding another type, only a single stack of this type fits.
        freeSpace = freeSpace + (this.storageSlotMax - this.storage.Count) * this.GetMaximumStorageSlotAmount(GameResources.GetResourceTypeByEntityType(type));
        return freeSpace;
    }

    public float ResourceAmountToUnload(EntityType type) {
        float total = 0f;
        for (int i = 0; i < this.storage.Count; i++) {
            if (this.storage[i].ResourceType.entityType == type) {
                total = total + this.storage[i].Amount;
            }
        }
        return total;
    }

    /// <summary>
    /// Only success is reported; the amount that did not fit is not returned.
    /// </summary>
    public bool AddResource(EntityType type, float amount, int slotIdx = -1) {
        GameResource gameResource = new GameResource(type);
        gameResource.Amount = amount;
        return this.AddResource(gameResource, slotIdx);
    }

    /// <summary>
    /// Fills one slot at a time and recurses with the remainder. Example with a stack of 50, a slot
    /// holding 40 and 30 added: the slot rises to 50 and res drops to 20. The recursive call finds
    /// no other partly filled slot, opens a new one if storage.Count is below storageSlotMax, and
    /// puts 20 there. Returns false once no slot has room; res then holds what did not fit, and
    /// earlier fills stay applied.
    /// </summary>
    public bool AddResource(GameResource res, int slotIdx = -1) {
        StorageSlot freeStorageSlot = this.GetFreeStorageSlot(res.ResourceType.entityType, slotIdx);
        if (freeStorageSlot != null) {
            if (freeStorageSlot.Amount + res.Amount <= this.GetMaximumStorageSlotAmount(freeStorageSlot.ResourceType)) {
                freeStorageSlot.Amount = freeStorageSlot.Amount + res.Amount;
                res.Amount = res.Amount - res.Amount;
            } else {
                float spaceLeft = this.GetMaximumStorageSlotAmount(freeStorageSlot.ResourceType) - freeStorageSlot.Amount;
                freeStorageSlot.Amount = this.GetMaximumStorageSlotAmount(freeStorageSlot.ResourceType);
                res.Amount = res.Amount - spaceLeft;
            }
            this.SetupResourceItems(freeStorageSlot);
            if (res.Amount == 0f) {
                return true;
            }
            // The remainder is offered to any slot of this type, not only to the requested index.
            return this.AddResource(res, -1);
        }
        if (freeStorageSlot == null && this.storage.Count < this.storageSlotMax) {
            freeStorageSlot = new StorageSlot(res.ResourceType.entityType, res.ResourceType.defaultSlotType);
            // A requested index becomes the new slot's position; otherwise the first free position
            // is used. The recursive call with the same slotIdx then finds this new slot.
            freeStorageSlot.PositionIndex = (slotIdx == -1 ? this.GetFreeStoragePositionIndex() : slotIdx);
            this.storage.Add(freeStorageSlot);
            return this.AddResource(res, slotIdx);
        }
        return false;
    }

    /// <summary>
    /// Returns the first position index that no slot uses, checking at most two candidates: slots
    /// at 0 and 1 give 2, and a single slot at 1 gives 0.
    /// </summary>
    private int GetFreeStoragePositionIndex() {
        int index = 0;
        for (int i = 0; i < 2; i++) {
            bool indexUsed = false;
            foreach (StorageSlot storageSlot in this.storage) {
                if (storageSlot.PositionIndex != index) {
                    continue;
                }
                index++;
                indexUsed = true;
                break;
            }
            if (!indexUsed) {
                return index;
            }
        }
        return index;
    }

    /// <summary>
    /// Returns the amount it could not take, or 0 when fully served. A slot holding more than the
    /// request is reduced. Otherwise the slot is emptied, its stack despawned and the slot removed,
    /// and the call recurses with the rest; a slot holding exactly the request is also removed.
    /// Taking 30 from slots of 50 and 20 empties the later 20-slot, then takes 10 from the 50-slot.
    /// </summary>
    public float TakeResource(EntityType type, float amount, int slotIdx = -1) {
        StorageSlot existingStorageSlot = this.GetExistingStorageSlot(type, slotIdx);
        if (existingStorageSlot != null) {
            if (existingStorageSlot.Amount - amount > 0f) {
                existingStorageSlot.Amount = existingStorageSlot.Amount - amount;
                amount = 0f;
                this.SetupResourceItems(existingStorageSlot);
            } else {
                float remaining = amount - existingStorageSlot.Amount;
                existingStorageSlot.Amount = 0f;
                this.SetupResourceItems(existingStorageSlot);
                this.storage.Remove(existingStorageSlot);
                amount = remaining;
            }
            if (amount == 0f) {
                return 0f;
            }
            // With a given slotIdx, the recursion looks for that same index, which has just been
            // removed, so only that one slot is drained and the rest is returned.
            return this.TakeResource(type, amount, slotIdx);
        }
        return amount;
    }

    public StorageSlot GetStorageSlotByIndex(int idx) {
        foreach (StorageSlot storageSlot in this.storage) {
            if (storageSlot.PositionIndex != idx) {
                continue;
            }
            return storageSlot;
        }
        return null;
    }

    /// <summary>
    /// Works on a reversed copy so the most recently added slot is found first. With slotIdx set,
    /// the slot at that position matches whatever its type or amount; with -1, only a slot of the
    /// type holding more than 0 matches.
    /// </summary>
    private StorageSlot GetExistingStorageSlot(EntityType type, int slotIdx) {
        List<StorageSlot> storageSlots = new List<StorageSlot>(this.storage);
        storageSlots.Reverse();
        using (List<StorageSlot>.Enumerator enumerator = storageSlots.GetEnumerator()) {
            while (enumerator.MoveNext()) {
                StorageSlot current = enumerator.Current;
                if (slotIdx != -1 && current.PositionIndex == slotIdx) {
                    return current;
                }
                if (slotIdx == -1 && current.ResourceType.entityType == type && current.Amount > 0f) {
                    return current;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// With slotIdx set, returns the slot at that position even if it is full or holds another
    /// type. With -1, returns the first slot in list order of this type that is still below its
    /// stack amount.
    /// </summary>
    private StorageSlot GetFreeStorageSlot(EntityType type, int slotIdx) {
        foreach (StorageSlot storageSlot in this.storage) {
            if (slotIdx != -1 && storageSlot.PositionIndex == slotIdx) {
                return storageSlot;
            }
            if (slotIdx != -1 || storageSlot.ResourceType.entityType != type || storageSlot.Amount >= this.GetMaximumStorageSlotAmount(storageSlot.ResourceType)) {
                continue;
            }
            return storageSlot;
        }
        return null;
    }

    private float GetMaximumStorageSlotAmount(ResourceType resType) {
        return resType.StackAmount;
    }

    /// <summary>
    /// Does nothing when there are no slot positions or when the slot's index is past the last one,
    /// so such slots get no stack object.
    /// </summary>
    public void SetupResourceItems(StorageSlot slot) {
        if (this.slotPositions.Length == 0) {
            return;
        }
        int positionIndex = slot.PositionIndex;
        if (positionIndex > this.slotPositions.Length - 1) {
            return;
        }
        Transform slotPosition = this.slotPositions[positionIndex];
        // On first use, spawns a pooled stack under the slot transform, zeroes its local position
        // and turns it about the slot's position by the slot's yaw.
        if (slot.stackBaker == null) {
            GameObject stackPrefab = ((ResourceTemplate)slot.ResourceType.Template).combinedStorageStackPrefab;
            slot.stackBaker = PoolManager.Pools["ResourceStacks"].Spawn(stackPrefab, slotPosition).GetComponent<ResourceStackBaker>();
            slot.stackBaker.CachedTransform.localPosition = Vector3.zero;
            slot.stackBaker.CachedTransform.RotateAround(slotPosition.position, Vector3.up, slotPosition.eulerAngles.y);
        }
        // An empty slot returns its stack to the pool and drops the reference, so refilling it
        // spawns a new one. Otherwise the shown count is truncated to int, so 12.7 shows 12.
        if (slot.Amount <= 0f) {
            PoolManager.Pools["ResourceStacks"].Despawn(slot.stackBaker.CachedTransform, PoolManager.Pools["ResourceStacks"].transform, string.Empty, true, true);
            slot.stackBaker = null;
        } else {
            slot.stackBaker.Set((int)slot.Amount);
            slot.stackBaker.cut.Off();
        }
    }

    protected override void OnDespawned() {
        // Slots are reset before the list is cleared, so a pooled instance starts with no cargo
        // and no route.
        for (int i = 0; i < this.storage.Count; i++) {
            this.storage[i].Reset();
        }
        this.storage.Clear();
        this.routeStarted = false;
        this.cRoute = null;
        this.currentRoutePost = null;
        base.OnDespawned();
    }
}
