/*
 * Conditional that succeeds when two shared building anchors are equal and fails otherwise.
 */
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;
using System;
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks.Basic.SharedVariables
{
    [TaskCategory("Basic/SharedVariable"), TaskDescription("Returns success if the variable value is equal to the compareTo value.")]
    public class CompareBuildingPositionAnkor : BasicConditionalTask
    {
        // The first variable to compare
        [Tooltip("The first variable to compare")]
        public SharedBuildingPositionAnkor variable;
        // The variable to compare to
        [Tooltip("The variable to compare to")]
        public SharedBuildingPositionAnkor compareTo;

        public override TaskStatus TaskUpdate()
        {
            // Equality is decided by the first value's Equals; a false verdict becomes Failure.
            return !variable.Value.Equals(compareTo.Value) ? TaskStatus.Failure : TaskStatus.Success ;
        }

        /// <summary>
        /// Clears both references, so the task holds no anchors until they are assigned again.
        /// </summary>
        public override void OnReset()
        {
            variable = null;
            compareTo = null;
        }
    }
}
