/*
 * Queues transport requests for a resource between the entities held in two shared variables, then
 * reports Success. OnStart reads both shared objects once, and TaskUpdate uses those cached
 * entities. A missing end is passed as entity id 0, and the singleEntrys flag chooses between
 * GameTransports.AddTransports (with priority) and AddTransport (without). When the source is set
 * and the resource is a Colt or Winchester, the humans of the source's town are notified after
 * queuing.
 */
using System.Collections.Generic;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Add Transport to the queue.")]
public class AddTransportEntry : BasicActionTask
{
   public SharedObject entityFromObject;
   public SharedObject entityToObject;
   public GameResource resource;
   public SharedInt priority;
   /// <summary>
   /// Marked EnumFlags, so several slot types can be combined into one value, which is passed
   /// unchanged to either queueing call.
   /// </summary>
   [UnityEngine.SerializeField, EnumFlags] public SlotType slotType = SlotType.ForStorage;

   [Tooltip("Separate the amount in single 1x piece-entries")]
   public bool singleEntrys = true;
   
   /// <summary>
   /// Entities cached by OnStart; either stays null when its shared object is empty.
   /// </summary>
   GameEntity fromEntity;
   GameEntity toEntity;
   
   public override void OnStart()
   {
      // Both fields are cleared on each start so that entities from an earlier run never carry
      // over when a shared variable is now empty.
      fromEntity = null;
      toEntity = null;
      if(entityFromObject.Value != null)
         fromEntity = (GameEntity) entityFromObject.Value;
      if(entityToObject.Value != null)
         toEntity = (GameEntity) entityToObject.Value;
   }

   public override TaskStatus TaskUpdate()
   {
      /// stop if the 'from'-Building disappears (resources loaded)
      if(fromEntity != null && fromEntity is Building)
         if (((Building)fromEntity).IsDestroyed || ((Building)fromEntity).IsDespawned)
            return TaskStatus.Success;

      // Exactly one branch queues. With both ends set the town id comes from the source, and with
      // only the destination it comes from the destination. With neither set, nothing is queued
      // but the task still succeeds.
      if (fromEntity != null && toEntity != null)
      {
         Building b = (Building) fromEntity;
         if (singleEntrys)
         {
            // The queue key is built by concatenating the building's string form, and the amount
            // is converted with an int cast before it is passed.
            GameTransports.AddTransports(
               "addTransportTask" + b, b.linkedMainBuildingEntityId,
               fromEntity.EntityId, toEntity.EntityId, resource.ResourceType.entityType,
               (int)resource.Amount, false, slotType, priority.Value);
         }
         else
         {
            GameTransports.AddTransport(
               "addTransportTask" + b, b.linkedMainBuildingEntityId,
               fromEntity.EntityId, toEntity.EntityId, resource.ResourceType.entityType,
               (int)resource.Amount, false, slotType);
         };
      }
      else if (fromEntity != null)
      {
         Building b = (Building) fromEntity;
         if (singleEntrys)
         {
            GameTransports.AddTransports(
               "addTransportTask" + b, b.linkedMainBuildingEntityId, 
               fromEntity.EntityId, 0, resource.ResourceType.entityType,
               (int)resource.Amount, false, slotType, priority.Value);
         }
         else
         {
            GameTransports.AddTransport(
               "addTransportTask" + b, b.linkedMainBuildingEntityId,
               fromEntity.EntityId, 0, resource.ResourceType.entityType,
               (int)resource.Amount, false, slotType);
         };
      }
      else if (toEntity != null)
      {
         Building b = (Building) toEntity;
         if (singleEntrys)
         {
            GameTransports.AddTransports(
               "addTransportTask" + b, b.linkedMainBuildingEntityId, 0,
               toEntity.EntityId, resource.ResourceType.entityType, (int)resource.Amount,
               false, slotType, priority.Value);
         }
         else
         {
            GameTransports.AddTransport(
               "addTransportTask" + b, b.linkedMainBuildingEntityId, 0,
               toEntity.EntityId, resource.ResourceType.entityType, (int)resource.Amount,
               false, slotType);
         };
      }

      // This runs after the queueing above and only needs a source building, whose linked main
      // building id selects the town's humans.
      if (fromEntity != null)
      {
         if (resource.ResourceType.entityType == EntityType.Colt ||
             resource.ResourceType.entityType == EntityType.Winchester)
         {
            List<Human> coltAndWincProducer =
               GameCreatures.gc.HumansByTownId(((Building) fromEntity).linkedMainBuildingEntityId, true);
            for (int i = 0; i < coltAndWincProducer.Count; i++)
            {
               coltAndWincProducer[i].ResourceProducedNotice(resource.ResourceType.entityType);
            }
         }
      }
      // Every path reaches Success, including the early exit for a destroyed or despawned source.
      return TaskStatus.Success;
   }

}
