/*
 * Conditional that succeeds when the shared resource matches any listed resource by type and has
 * at least that entry's amount. For example, 5 of a type against an entry of 3 of the same type
 * gives Success, while a different type or an empty list gives Failure.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Returns Success if resource is equal resources.")]
public class CompareGameResources : BasicConditionalTask
{
   public SharedGameResource resource;
   public SharedGameResource[] resources;

   /// <summary>
   /// Handles our update.
   /// </summary>
   public override TaskStatus TaskUpdate()
   {
      if (resource == null || resource.Value == null)
         return TaskStatus.Failure;

      for (int i = 0; i < resources.Length; i++)
      {
         // The static Equals compares the types and also copes with either one being null.
         if (Equals(resource.Value.ResourceType, resources[i].Value.ResourceType) &&
             resource.Value.Amount >= resources[i].Value.Amount)
         {
            return TaskStatus.Success;
         }
      }

      return TaskStatus.Failure;
   }

}
