using System;
using PathologicalGames;
using UnityEngine;
using System.Collections.Generic;

[Serializable]
public class StorageSlot : GameResource
{
   /// <summary>
   /// Transforms of the individual goods held in this slot; Reset leaves this list untouched.
   /// </summary>
   public List<Transform> ResourceTransforms = new List<Transform>();

   /// <summary>
   /// References a stack of resources
   /// </summary>
   public ResourceStackBaker stackBaker;

   /// <summary>
   /// Position Index of the storage position.
   /// </summary>
   public int PositionIndex;

   /// <summary>
   /// Referencing a cut within the navMesh.
   /// </summary>
   public NMeshCut cut;

   /// <summary>
   /// Type of the slot.
   /// </summary>
   [EnumFlagsField]
   public SlotType slotType;

   public StorageSlot()
   {
   }

   /// <summary>
   /// Constructor.
   /// </summary>
   public StorageSlot(EntityType entityType, SlotType sType) : base(entityType)
   {
      // -1 marks the slot as not yet bound to a storage position.
      PositionIndex = -1;
      slotType = sType;
   }

   /// <summary>
   /// Reset the slot by default values.
   /// </summary>
   public void Reset()
   {
      if (stackBaker != null)
      {
         // The stack came from the "ResourceStacks" pool, so it goes back there instead of being
         // destroyed; clearing the reference keeps a second Reset from despawning it twice.
         PoolManager.Pools["ResourceStacks"].Despawn(stackBaker.CachedTransform);
         stackBaker = null;
      }
   }
}
