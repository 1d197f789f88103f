/*
 * Snaps a placement preview to nearby entities through this child trigger. When it touches a
 * collider on layer 9 with a GameEntity that passes the id filters, the parent is turned and moved
 * onto the collider and the entity is published as EntitySnaped. Each frame while a snap holds,
 * the snap is released once the surface input point is snapDistance or more from the touched
 * collider.
 */
using UnityEngine;

namespace World{
	public class Snapper : BaseClass {

		public float snapDistance = 6;
		Transform trigger;

		public int[] snapOnlyWithEntityId;

		public bool explicitSnapper;

    public Vector3 eul;
	
		protected override void Start () {
			base.Start();
		}
		
		protected virtual void Update()
		{
        eul = CachedTransform.eulerAngles;

			if(WorldEventHandler.EntitySnaped.Get() != null && trigger != null) {
				
				float dist = Vector3.Distance(trigger.position, WorldEventHandler.InputSurfaceVector.Get());

				if(dist >= snapDistance) {
					WorldEventHandler.EntitySnaped.Set(null);
					trigger = null;
				}
			}
		}

		private void OnTriggerEnter(Collider col)
		{
			if(WorldEventHandler.InputCancelSnap.Get()) {
				return;
			}

			if(col.gameObject.layer != 9) {
				return;
			}

      GameEntity entity = col.transform.GetComponent<GameEntity>();

			Magnet magnet = col.transform.GetComponent<Magnet>();

			GhostBuilding ghost = CachedTransform.parent.GetComponent<GhostBuilding>();

			if(entity == null) {
				return;
			}

			if(!IsSnapable(entity, magnet, ghost)) {
				return;
			}

			WorldEventHandler.EntitySnaped.Set(entity); 
     
			// The sum reduces to the collider's world angles minus this snapper's local angles
			// plus 180 degrees on y, so the two face each other.
			CachedTransform.parent.rotation = Quaternion.Euler(col.transform.eulerAngles - col.transform.localEulerAngles +
         (col.transform.localEulerAngles - CachedTransform.localEulerAngles + new Vector3(0, 180, 0)));
			// The parent moves by the offset between this snapper and the collider so the two
			// coincide. The height is forced to 10, the same height the placement preview uses.
			Vector3 translation = CachedTransform.parent.position - (transform.position - col.transform.position);
			translation.y = 10;
			CachedTransform.parent.position = translation;
			trigger = col.transform;
		}
	
		/// <summary>
		/// Both sides must qualify. A side with an empty id list accepts any entity unless the
		/// other side is explicit; otherwise the other's entity type must be in its list. For
		/// example, an empty snapper list, a magnet list of {3}, a ghost of type 3 and a
		/// non-explicit magnet give true.
		/// </summary>
		protected virtual bool IsSnapable(GameEntity entity, Magnet magnet, GhostBuilding ghost)
		{
			if(magnet.snapped) {
				return false;
			}

			//Snap explicitly global
			if(snapOnlyWithEntityId.Length == 0 && magnet.snapOnlyWithEntityId.Length == 0) {
				return true;
			}

			bool isQualifiedByMagnet = magnet.snapOnlyWithEntityId.Length == 0 && !explicitSnapper;
			foreach(int id in magnet.snapOnlyWithEntityId) {
      if(id == (int)ghost.entityType){
         isQualifiedByMagnet = true;
			}
     }

			bool isQualifiedBySnapper = snapOnlyWithEntityId.Length == 0 && !magnet.explicitMagnet;
			foreach(int id in snapOnlyWithEntityId) {
				if(id == (int)entity.entityType) {
					isQualifiedBySnapper = true;
				}
			}

			return isQualifiedByMagnet && isQualifiedBySnapper;
		}
	}
}
