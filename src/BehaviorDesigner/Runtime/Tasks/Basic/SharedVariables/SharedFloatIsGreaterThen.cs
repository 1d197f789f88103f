/*
 * Conditional task that succeeds only when one shared float is strictly greater than another;
 * equal values, such as 3 and 3, give Failure.
 */
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks.Basic.SharedVariables
{
    [TaskCategory("Basic/SharedVariable")]
    [TaskDescription("Returns success if the variable value is greater to the greaterThen value.")]
    public class SharedFloatIsGreaterThen : global::BasicConditionalTask
    {
        [Tooltip("The first variable to compare")]
        public SharedFloat variable;
        [Tooltip("The variable to compare to")]
        public SharedFloat greaterThen;

        public override TaskStatus TaskUpdate()
        {
            // Return success if the variable's value is greater than the greaterThen value
            if (variable.Value > greaterThen.Value)
            {
                return TaskStatus.Success;
            }

            return TaskStatus.Failure;
        }

        public override void OnReset()
        {
            // Reset gives both operands 0, so a freshly reset task compares 0 > 0 and fails until
            // the values are set.
            variable = 0;
            greaterThen = 0;
        }
    }
}
