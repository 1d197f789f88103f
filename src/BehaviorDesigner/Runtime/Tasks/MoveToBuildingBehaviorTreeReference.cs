/*
 * Behavior tree reference task under HoW whose only additions are the public ankor and resource
 * fields.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;

namespace BehaviorDesigner.Runtime.Tasks
{
    [TaskIcon("ExternalBehaviorTreeIcon.png")]
    [TaskCategory("HoW")]
    public class MoveToBuildingBehaviorTreeReference : BehaviorTreeReference
    {
        public BuildingPositionAnkor ankor;
        public GameResource resource;
    }
}
