/*
 * Asks the GroundResources singleton to remove the resource's amount, cast to int, from the pile
 * with its ground id. The task succeeds only when TakeResource reports that the removal worked.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("take ground resource.")]
public class TakeGroundResource : BasicActionTask
{
   public SharedGroundResource groundResource;

   public override TaskStatus TaskUpdate()
   {
      if (groundResource == null || groundResource.Value == null)
         return TaskStatus.Failure;

      if (GroundResources.Instance.TakeResource(
         groundResource.Value.groundId, (int)groundResource.Value.Amount))
      {
         return TaskStatus.Success;
      }

      return TaskStatus.Failure;
   }
}
