/*
 * Conditional that passes the resource's entity type and its amount, cast to int, to
 * GameManager.ResourceIsBagwalk. It returns Success when that check holds and Failure when it
 * doesn't or when no resource is set.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Returns Success if resource is bagwalk resource.")]
public class GameResourceIsBagwalk : BasicConditionalTask
{
   public SharedGameResource resource;

   /// <summary>
   /// Handles our update.
   /// </summary>
   public override TaskStatus TaskUpdate()
   {
      if (resource == null || resource.Value == null)
         return TaskStatus.Failure;

      if (GameManager.ResourceIsBagwalk(resource.Value.ResourceType.entityType, (int)resource.Value.Amount))
      {
         return TaskStatus.Success;
      }
      return TaskStatus.Failure;
   }

}
