/*
 * A pooled game entity whose ResourceType is looked up from its entity type on first access and
 * then cached; despawning returns it to the pool named by that type's template.
 */
using UnityEngine;

public class GameResourceEntity : GameEntity
{
	protected ResourceType mResourceType;

	public ResourceType ResourceType {
		get {
			if(mResourceType == null) {
				mResourceType = GameResources.GetResourceTypeByEntityType(entityType);
			}
			return mResourceType;
		}
	}

    public override void Despawn()
    {
        PathologicalGames.PoolManager.Pools[ResourceType.Template.PrefabPoolName].Despawn(RawCachedTransform);
    }

	protected override void OnEnable ()
	{

	}
}
