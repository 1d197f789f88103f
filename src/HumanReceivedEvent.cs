using BehaviorDesigner.Runtime.Tasks;

/// <summary>
/// CreatureReceivedEvent in the trees of humans. A human's trees go back to their pool when the
/// human is despawned, and ResetTree clears an event received before, so that a reused tree does
/// not act on it; the event handlers stay registered with the tree.
/// </summary>
[TaskCategory("HoW")]
[TaskDescription("Returns success as soon as the event specified by eventName has been received")]
public class HumanReceivedEvent : CreatureReceivedEvent
{
	public void ResetTree()
	{
		CancelEvent();
	}
}
