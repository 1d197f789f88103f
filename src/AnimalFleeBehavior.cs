/*
 * Empty BehaviorTreeReference subclass listed under HoW/Animal with the external tree icon.
 */
using UnityEngine;
using Pathfinding;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskIcon("ExternalBehaviorTreeIcon.png")]
[TaskCategory("HoW/Animal")]
public class AnimalFleeBehavior : BehaviorTreeReference
{
}
