/*
 * Copies the ground resource's stored position into the shared targetPosition for later tasks to
 * read, failing without writing anything when no ground resource is set.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("get position of ground resource.")]
public class GetPositionOfGroundResource : BasicActionTask
{
   public SharedGroundResource groundResource;
   public SharedVector3 targetPosition;

   public override TaskStatus TaskUpdate()
   {
      if(groundResource == null || groundResource.Value == null)
         return TaskStatus.Failure;

      targetPosition.Value = groundResource.Value.groundPosition;

      return TaskStatus.Success;
   }
}
