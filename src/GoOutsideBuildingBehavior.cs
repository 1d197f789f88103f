/*
 * Exposes an external behavior tree as a HoW task that declares no variables of its own.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskIcon("ExternalBehaviorTreeIcon.png")]
[TaskCategory("HoW")]
public class GoOutsideBuildingBehavior : BehaviorTreeReference
{
}
