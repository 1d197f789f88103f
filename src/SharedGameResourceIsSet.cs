/*
 * Succeeds only when the shared resource has a value with a type and a nonzero amount. A negative
 * amount therefore still counts as set, while zero means empty.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Return Success if SharedGameResource is set.")]
public class SharedGameResourceIsSet : BasicConditionalTask
{
   public SharedGameResource resource;

   /// <summary>
   /// Handles our update.
   /// </summary>
   public override TaskStatus TaskUpdate()
   {
      return (resource.Value != null && resource.Value.ResourceType != null &&
              resource.Value.Amount != 0)
                ? TaskStatus.Success
                : TaskStatus.Failure;
   }

}
