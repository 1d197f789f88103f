using System;
using UnityEngine;

[Serializable]
public class StorageSlotPosition
{
   /// <summary>
   /// Position of this slot.
   /// </summary>
   public Transform positionTransform;

   /// <summary>
   /// Type of the slot.
   /// </summary>
   [EnumFlagsField]
   public SlotType slotType;

   /// <summary>
   /// Entity assigned explicitly to this position.
   /// </summary>
   public EntityType explicitEntity;

   /// <summary>
   /// Stack layout used while the building is unfinished.
   /// </summary>
   public SlotPositionStackType stackTypeUnfinished;

   /// <summary>
   /// Stack layout used once the building is finished.
   /// </summary>
   public SlotPositionStackType stackTypeFinished;

   /// <summary>
   /// Storage position is inside a building?
   /// </summary>
   [Tooltip("Storage position is inside a building?")]
   public bool isInside;

   /// <summary>
   /// Should the storage stack be shown
   /// </summary>
   [Tooltip("Show the storage stack")]
   public bool showStorage = true;

   /// <summary>
   /// Can an entity reach this position?
   /// </summary>
   [Tooltip("Can an entity reach that position?")]
   public bool isWalkable = true;

   /// <summary>
   /// Once the stored amount reaches this value a navmesh cut is added at the position; -1 disables
   /// the cut, and the default is 4.
   /// </summary>
   [Tooltip("Add a cut at this amount of storage (-1 is no cut)")]
   public int addCutIfAmount = 4;
}
