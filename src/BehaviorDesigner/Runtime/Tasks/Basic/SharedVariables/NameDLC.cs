/*
 * Conditional behavior-tree task that holds arrays of shared strings and shared ints plus a shared
 * bool, all set in the designer, and picks a task status from the bool's value on each update.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

namespace BehaviorDesigner.Runtime.Tasks.Basic.SharedVariables
{
    [TaskCategory("Basic/SharedVariabled")]
    [TaskDescription("Add SharedInt to the SharedInt variable of the specified object. Returns Success.")]
    public class NameDLC : BasicConditionalTask
    {
        public SharedString[] dlcs;

        public SharedInt[] names;

        public SharedBool yes;

        public override TaskStatus TaskUpdate()
        {
            if (yes.Value)
            {
                return TaskStatus.Failure;
            }
            else
            {
                return TaskStatus.Failure;
            }
        }
    }
}
