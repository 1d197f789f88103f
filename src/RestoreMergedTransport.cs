/*
 * Undoes a merged transport held by a human: the transport is detached from its ground origin, its
 * split-off part is re-queued, and both the transport and the human are freed. OnStart caches the
 * human and transport from the shared variables, and TaskUpdate then works on those cached
 * references.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Restore a merged transport.")]
public class RestoreMergedTransport : BasicActionTask
{
   public SharedObject humanObject;
   public SharedSystemObject transportObject;

   Human human;
   GameTransport transport;


   public override void OnStart()
   {
      human = (Human) humanObject.Value;
      transport = (GameTransport)transportObject.Value;
   }

   public override TaskStatus TaskUpdate()
   {
      /// for ground resources
      transport.fromGround = false;
      transport.FromId = 0;
      /// re-add the split-off transport
      GameTransports.AddTransport(transport.mergedTransport, true);
      transport.mergedTransport = null;
      transport.Occupied = false;
      transport.OccupiedBy = null;
      human.currentTransport = null;
      // Clearing the shared variable keeps later tasks in the tree from acting on a transport that
      // is no longer held.
      transportObject.Value = null;

      return TaskStatus.Success;
   }
}
