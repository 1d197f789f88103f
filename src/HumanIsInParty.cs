/*
 * Condition that succeeds while the human belongs to a party. When partyObject is bound, it also
 * publishes that party there for later tasks.
 */
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW"), TaskDescription("Returns Success if human is in party.")]
public class HumanIsInParty : BasicConditionalTask
{
    public BehaviorDesigner.Runtime.SharedObject humanObject;
    private Human human;
    public BehaviorDesigner.Runtime.SharedSystemObject partyObject;
    private GameParty party;

    public override void OnStart()
    {
        human = (Human)humanObject.Value;

        // Clears any party left over from an earlier run, so a stale value is not read if this run
        // fails.
        if (!partyObject.IsNone)
        {
            partyObject.Value = null;
        }
    }

    public override TaskStatus TaskUpdate()
    {
        party = human.Party;

        // The shared variable is written only when a party exists. A Failure leaves it null, as
        // set in OnStart.
        if (party != null && !partyObject.IsNone)
        {
            partyObject.Value = party;
        }

        return party != null ? TaskStatus.Success : TaskStatus.Failure;
    }
}
