/*
 * Writes the sum or difference of two shared integers into a third shared integer and always
 * succeeds.
 */
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks.Basic.SharedVariables
{
    [TaskCategory("Basic/SharedVariable"), TaskDescription("Calculate SharedInt. Returns Success.")]
    public class CalculateTask : BasicActionTask
    {
        // The value 1
        [Tooltip("The value 1")]
        public SharedInt value1;
        // The value 2
        [Tooltip("The value 2")]
        public SharedInt value2;
        // calculation result
        public SharedInt result;
        // calculation type
        [Tooltip("True=add, False=substract")]
        public SharedBool addOrSubstract;

        public override TaskStatus TaskUpdate()
        {
			// True adds, false subtracts value2 from value1: with 7 and 3 the result is 10 or 4.
			if (addOrSubstract.Value)
			{
				result.Value = value1.Value + value2.Value;
			} else {
				result.Value = value1.Value - value2.Value;
			}

			return TaskStatus.Success;
        }
    }
}
