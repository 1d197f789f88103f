/*
 * Fire station that owns one pooled fire wagon. The four pose properties return the live wagon's
 * transforms while a cart exists and the stored fields otherwise, so a saved pose can be set
 * before the cart spawns. OnBuildFinished calls SetCart only when BuildUpOnce is false, and
 * DestroyBuilding despawns the cart before tearing down the building.
 */
using UnityEngine;
using GameUtils;
using GameUtils.ObjectPool;
using PathologicalGames;

public class FireStation : Building {
	public Transform cartStandardPosition;
	private Vector3 cartAxisPosition;
	private Quaternion cartAxisRotation;
	private Vector3 cartWagonPosition;
	private Quaternion cartWagonRotation;
	public FireWagon cart;
	public int cartId;

	public Vector3 CartAxisPosition{
		get{
			if(cart != null)
				return cart.axisTransform.position;
			
			return cartAxisPosition;
		}
		set{
			cartAxisPosition = value;
		}
	}	
	
	public Quaternion CartAxisRotation{
		get{
			if(cart != null)
				return cart.axisTransform.rotation;
			
			return cartAxisRotation;
		}
		set{
			cartAxisRotation = value;
		}
	}

	public Vector3 CartWagonPosition{
		get{
			if(cart != null)
				return cart.wagonTransform.position;
			
			return cartWagonPosition;
		}
		set{
			cartWagonPosition = value;
		}
	}
	
	public Quaternion CartWagonRotation{
		get{
			if(cart != null)
				return cart.wagonTransform.rotation;
			
			return cartWagonRotation;
		}
		set{
			cartWagonRotation = value;
		}
	}

	public override void OnPlaced ()
	{
		base.OnPlaced ();

	}

	public override void OnBuildFinished()
	{
		if(!BuildUpOnce)
		{
			SetCart();
		}
		
		base.OnBuildFinished();
	}
	
	public void ResetWagonPosition()
	{
		if(cart == null)
			return;
		
		// Only the axis position is reset here. The wagon takes the standard rotation turned 90
		// degrees about Y, and spraying is switched off.
		cart.axisTransform.position = cartStandardPosition.position;
		cart.axisTransform.rotation = cartStandardPosition.rotation;
		cart.wagonTransform.rotation = cartStandardPosition.rotation;
		cart.wagonTransform.rotation *= Quaternion.Euler (0, 90, 0);
		cart.SprayWater(false);
	}
	
	public void SetCart()
	{
		Transform cartTransform = null;

		// A cart on a first build spawns at the standard point; otherwise it spawns at the stored
		// axis pose.
		if(!BuildUpOnce)
			cartTransform = PoolManager.Pools["Units"].Spawn("FireWagon", cartStandardPosition.position, cartStandardPosition.rotation);
		else
			cartTransform = PoolManager.Pools["Units"].Spawn("FireWagon", CartAxisPosition, CartAxisRotation);

		cart = (FireWagon)cartTransform.GetComponentInChildren<Wagon>();
	
		cart.cityEntityId = linkedMainBuildingEntityId;
		cart.buildingEntityId = EntityId;

		if(BuildUpOnce && loaded)
		{
			// A saved axis height below 9 puts the cart back at the standard point instead of the
			// saved pose.
			if(cartAxisPosition.y < 9f){
				cart.axisTransform.position = cartStandardPosition.position;
				cart.axisTransform.rotation = cartStandardPosition.rotation;
				cart.wagonTransform.position = cartStandardPosition.position;
				cart.wagonTransform.rotation = cartStandardPosition.rotation;
				
			}else{
				cart.axisTransform.position = cartAxisPosition;
				cart.axisTransform.rotation = cartAxisRotation;
				cart.wagonTransform.position = cartWagonPosition;
				cart.wagonTransform.rotation = cartWagonRotation;
			}
			
			// A loaded cart takes back its saved id; the next line then copies the cart's id into
			// cartId in every case.
			cart.EntityId = cartId;
		}

		cartId = cart.EntityId;

		cart.OnPlaced();

		// The cart is registered as a connected entity only on the first build.
		if(!BuildUpOnce)
			connectedEntities.Add(ListObjectPool<OccupiedGameEntity>.Claim().Initialize(cart.EntityId, cart));
	}
	
	public override void DestroyBuilding(bool force = false)
	{
		if(cart != null)
			cart.Despawn();
		
		base.DestroyBuilding(force);
	}
}
