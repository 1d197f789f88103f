/*
 * Behavior tree action that handles a transport wagon's stop at its current route post. It unloads
 * the post's unload entries into that post's hall; then, if no unload found storage full, it
 * unloads any cargo that no post on the route unloads; finally it loads the post's load entries
 * from the hall. Only what the hall actually accepts or gives is moved, and a message is posted
 * when storage was full.
 */
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW/Wagon")]
[TaskDescription("Do transports")]
public class TransporterDoTransport : BasicActionTask {
	public BehaviorDesigner.Runtime.SharedObject transporterObject;

	private TransportWagon wagon;

	public override void OnAwake(){
		wagon = (TransportWagon)transporterObject.Value;
	}

	public override TaskStatus TaskUpdate() {
        // Set when an unload entry moved nothing because the hall accepted nothing; it also skips
        // the stray cargo unload below.
        bool storageToFull = false;
        // unload
        for (int i = 0; i < wagon.currentRoutePost.transportResources.Count; i++) {
            if (!wagon.currentRoutePost.transportResources[i].UnloadResource)
                continue;
            float unloadAmount = wagon.currentRoutePost.transportResources[i].Amount;
            float amountAvailable = wagon.ResourceAmountToUnload(wagon.currentRoutePost.transportResources[i].ResourceType.entityType);
            // Unloads the smaller of the entry amount and what the wagon carries, e.g. an entry of
            // 10 with 4 aboard unloads 4, and nothing aboard skips the entry.
            if (amountAvailable < unloadAmount)
                unloadAmount = amountAvailable;
            if (unloadAmount <= 0)
                continue;
            float amountIn = wagon.currentRoutePost.tradingPost.GetHall().AddAmountToCityStorage(unloadAmount, wagon.currentRoutePost.transportResources[i].ResourceType);
            // Only the amount the hall accepted leaves the wagon, so a partly full hall leaves the
            // rest on board, while zero accepted marks storage as full.
            if (amountIn > 0)
                wagon.TakeResource(wagon.currentRoutePost.transportResources[i].ResourceType.entityType, amountIn);
                    else
                storageToFull = true;
        }
        // inform if storage is full
        if (storageToFull) 
    		GameMessages.AddMessage(I2.Loc.ScriptLocalization.Get("unit/transporter/messages/no_storage"), wagon, "icon_warehousefull");
        
		if(!storageToFull){
			//unload when transport at wrong trading post 
			for (int i = 0; i < wagon.storage.Count; i++) {
                // Cargo that no post on the route unloads would otherwise stay aboard; with no
                // route, every resource counts as such and is unloaded here.
                if (!ResourceUnloadedInRoute(wagon.storage[i].ResourceType.entityType)) {
				    float amountIn = wagon.currentRoutePost.tradingPost.GetHall().AddAmountToCityStorage(wagon.storage[i].Amount, wagon.storage[i].ResourceType);
				    if (amountIn > 0) 
					    wagon.TakeResource(wagon.storage[i].ResourceType.entityType, amountIn);
                }
            }	
		}

        // load
        for (int i = 0; i < wagon.currentRoutePost.transportResources.Count; i++) {
            if (wagon.currentRoutePost.transportResources[i].UnloadResource)
                continue;
            float loadAmount = wagon.currentRoutePost.transportResources[i].Amount;
            // Requests the smaller of the entry amount and the free space, e.g. an entry of 10
            // with room for 6 asks for 6, and only what the hall hands over is added.
            float space = wagon.ResourceAmountCanBeStored(wagon.currentRoutePost.transportResources[i].ResourceType.entityType);
            if (loadAmount > space)
                loadAmount = space;
            float amountLoad = wagon.currentRoutePost.tradingPost.GetHall().TakeAmountFromCityStorage(loadAmount, wagon.currentRoutePost.transportResources[i].StorageAmount, wagon.currentRoutePost.transportResources[i].ResourceType);
            if (amountLoad > 0)
                wagon.AddResource(wagon.currentRoutePost.transportResources[i].ResourceType.entityType, amountLoad);
        }
		return TaskStatus.Success;
	}

    /// <summary>
    /// True if any post on the route unloads this resource type, false when there is no route.
    /// </summary>
    private bool ResourceUnloadedInRoute(EntityType type) {
        if (wagon.Route == null)
            return false;
        for (int i = 0; i < wagon.Route.posts.Count; i++) {
            for (int x = 0; x < wagon.Route.posts[i].transportResources.Count; x++) { 
                if (wagon.Route.posts[i].transportResources[x].UnloadResource && wagon.Route.posts[i].transportResources[x].ResourceType.entityType == type)
                    return true;
            }
        }
        return false;
    }
}
