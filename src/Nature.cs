/*
 * Base class for world nature entities. Placing one registers it in the entity list and the
 * world's nature collection, despawning removes it from that collection, and Despawn goes through
 * Unregister.
 */
using UnityEngine;

public class Nature : GameEntity
{
	protected NatureType mNatureType;

	public int[] fillAmounts;

	public NatureType NatureType
	{
		get
		{
			// The type is looked up from entityType on first access and then reused.
			if (mNatureType == null)
			{
				mNatureType = GameNatures.GetNatureTypeByEntityType(entityType);
			}

			return mNatureType;
		}
	}

	public virtual void SetAmounts(int[] fAmounts)
	{
		fillAmounts = fAmounts;
	}

	public override void OnPlaced()
	{
		AddToEntitieList();
		this.WorldEventHandler.NatureEntities.Get.Invoke().Add(this);
	}

	protected override void OnDespawned()
	{
		base.OnDespawned();
		this.WorldEventHandler.NatureEntities.Get.Invoke().Remove(this);
	}

	public override void Despawn()
	{
		Unregister();
	}
}
