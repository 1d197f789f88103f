using UnityEngine;
using PathologicalGames;
using BehaviorDesigner.Runtime;

namespace BehaviorDesigner.Runtime.Tasks
{
    [TaskIcon("ExternalBehaviorTreeIcon.png")]
    [TaskCategory("HoW")]
    public class LoadJobTreeFromPrefab : BehaviorReference
    {
        private Human human;

        /// <summary>
        /// Returns the external behavior that is attached to the TaskObject.
        /// </summary>
        /// <returns>The external behavior that is attached to the TaskObject.</returns>
        public override ExternalBehavior[] GetExternalBehaviors()
        {
            if (human == null)
            {
                human = Owner.GetComponent<Human>();
            }

            // Find the external behavior.
            string jobTree = "JobTree" + human.Job.ToString();
            Transform treeObject = PoolManager.Pools["BehaviorTrees"].Spawn(jobTree);

            ExternalBehavior[] externalBehaviors = base.GetExternalBehaviors();

            BehaviorTree behaviorTree = treeObject.GetComponent<BehaviorTree>();

            externalBehaviors[0] = behaviorTree.ExternalBehavior;

            return externalBehaviors;
        }       
    }
}
