/*
 * Behavior tree reference task under HoW with an empty body, inheriting everything from
 * BehaviorTreeReference.
 */
using UnityEngine;
using PathologicalGames;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

namespace BehaviorDesigner.Runtime.Tasks
{
    [TaskIcon("ExternalBehaviorTreeIcon.png")]
    [TaskCategory("HoW")]
    public class PickUpDownBehavior : BehaviorTreeReference
    {
    }
}
