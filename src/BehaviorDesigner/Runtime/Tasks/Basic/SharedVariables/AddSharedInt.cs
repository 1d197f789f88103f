/*
 * Adds one shared integer into another in place and always succeeds; targetVariable 5 plus
 * targetValue 3 leaves targetVariable at 8.
 */
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks.Basic.SharedVariables
{
    [TaskCategory("Basic/SharedVariable"), TaskDescription("Add SharedInt to the SharedInt variable of the specified object. Returns Success.")]
    public class AddSharedInt : BasicActionTask
    {
        // The value to add
        [Tooltip("The value to add to the SharedInt")]
        public SharedInt targetValue;
        // The SharedInt to set
        [Tooltip("The SharedInt to set")]
        public SharedInt targetVariable;

        public override TaskStatus TaskUpdate()
        {
            targetVariable.Value += targetValue.Value;

            return TaskStatus.Success;
        }

        /// <summary>
        /// Sets both fields back to 0 values.
        /// </summary>
        public override void OnReset()
        {
            targetValue = 0;
            targetVariable = 0;
        }
    }
}
