/*
 * Action task that carries slot and wagon position shared variables, a train controller found in
 * OnAwake and a lazily found world event handler. Each update reports Success.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Set the SendResource and returns Success or Failure if no SendResource was found.")]
public class SetSendResourceForCapital : BasicActionTask
{
   public SharedInt slotPosition;
   public SharedInt wagonPosition;

   protected WorldEventHandler m_WorldEventHandler;

   /// <summary>
   /// Getters and setters.
   /// </summary>
   public WorldEventHandler WorldEventHandler
   {
      // The scene-wide search runs only on the first access, or again if the cached reference has
      // become null, because FindObjectOfType is costly to repeat.
      get
      {
         if (m_WorldEventHandler == null)
            m_WorldEventHandler =
               UnityEngine.Object.FindObjectOfType(typeof(WorldEventHandler)) as WorldEventHandler;
         return m_WorldEventHandler;
      }
   }

   TrainController train;
   
   public override void OnAwake()
   {
      // The controller is read once from the same game object when the task awakes and is kept for
      // the task's lifetime.
      train = GetComponent<TrainController>();
   }
   
   public override TaskStatus TaskUpdate()
   {
      return TaskStatus.Success;
   }

}
