/*
 * Looks up the ground resource's id in GroundResources.IsOnGround and succeeds only while that
 * pile is still reported on the ground, so a pile taken in the meantime makes this fail.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Is ground resource still on ground.")]
public class GroundResourceIsThere : BasicConditionalTask
{
   public SharedGroundResource groundResource;

   /// <summary>
   /// Handles our update.
   /// </summary>
   public override TaskStatus TaskUpdate()
   {
      if (groundResource == null || groundResource.Value == null)
         return TaskStatus.Failure;

      if (GroundResources.IsOnGround(groundResource.Value.groundId))
      {
         return TaskStatus.Success;
      }

      return TaskStatus.Failure;
   }
}
