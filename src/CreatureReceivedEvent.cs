/*
 * Conditional that becomes true once the owning behaviour tree receives a named event, optionally
 * copying up to three event arguments into shared variables. Handlers are registered with the
 * owner in OnAwake, and they set a flag and raise the tree's tick priority. TaskUpdate reports
 * that flag, and OnEnd or the matching Cancel event clears it.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using TooltipAttribute = BehaviorDesigner.Runtime.Tasks.TooltipAttribute;

[TaskCategory("HoW")]
[TaskDescription("Returns success as soon as the event specified by eventName has been received")]
public class CreatureReceivedEvent : BasicConditionalTask
{
    [Tooltip("The name of the event to receive")]
    public SharedString eventName = string.Empty;
    [Tooltip("Optionally store the first sent argument")]
    [SharedRequired]
    public SharedVariable storedValue1;
    [Tooltip("Optionally store the second sent argument")]
    [SharedRequired]
    public SharedVariable storedValue2;
    [Tooltip("Optionally store the third sent argument")]
    [SharedRequired]
    public SharedVariable storedValue3;

    private bool eventReceived;
    /// <summary>
    /// Keeps the handlers from being registered twice if OnAwake runs again.
    /// </summary>
    private bool eventsRegistered;

    public override void OnAwake()
    {
        // Register during OnAwake so the events can return immediately when they are received if the conditional abort type is self
        if (eventsRegistered) {
            return;
        }

        // The cancel event's name is Cancel followed by eventName, so for Hit it is CancelHit.
        Owner.RegisterEvent("Cancel" + eventName.Value, CancelEvent);
        Owner.RegisterEvent(eventName.Value, ReceivedEvent);
        // There is one handler per argument count, from zero to three, so senders may pass any of
        // these under the same name.
        Owner.RegisterEvent<object>(eventName.Value, ReceivedEvent);
        Owner.RegisterEvent<object, object>(eventName.Value, ReceivedEvent);
        Owner.RegisterEvent<object, object, object>(eventName.Value, ReceivedEvent);
        eventsRegistered = true;
    }

    public override TaskStatus TaskUpdate()
    {                
        if (eventReceived) return TaskStatus.Success;
        return TaskStatus.Failure;
    }

    public override void OnEnd()
    {
        // Resetting when the task ends makes each run wait for a fresh event.
        eventReceived = false;
    }

    public void CancelEvent()
    {
        eventReceived = false;
    }

    private void ReceivedEvent()
    {
        // All overloads share this handler. The cast requires the owner to be an
        // AdvancedBehaviorTree.
        eventReceived = true;

        ((AdvancedBehaviorTree)Owner).SetPriority(TickPriority.High);
    }

    private void ReceivedEvent(object arg1)
    {
        ReceivedEvent();
        // Arguments are stored only into variables that are assigned and not marked None.
        if (storedValue1 != null && !storedValue1.IsNone) {
            storedValue1.SetValue(arg1);
        }
    }

    private void ReceivedEvent(object arg1, object arg2)
    {
        ReceivedEvent();
        if (storedValue1 != null && !storedValue1.IsNone) {
            storedValue1.SetValue(arg1);
        }
        if (storedValue2 != null && !storedValue2.IsNone) {
            storedValue2.SetValue(arg2);
        }
    }

    private void ReceivedEvent(object arg1, object arg2, object arg3)
    {
        ReceivedEvent();
  
        if (storedValue1 != null && !storedValue1.IsNone) {
            storedValue1.SetValue(arg1);
        }
        if (storedValue2 != null && !storedValue2.IsNone) {
            storedValue2.SetValue(arg2);
        }
        if (storedValue3 != null && !storedValue3.IsNone) {
            storedValue3.SetValue(arg3);
        }
    }

    public override void OnReset()
    {
        eventName = string.Empty;
    }
}
