/*
 * External behavior tree reference listed under the animal task category; it adds nothing to its
 * base class.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskIcon("ExternalBehaviorTreeIcon.png")]
[TaskCategory("HoW/Animal")]
public class AnimalMoveBehavior : BehaviorTreeReference
{
}
