/*
 * Declares an empty Behavior Designer tree-reference task, listed under HoW with its own icon.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;
using PathologicalGames;

[TaskIcon("ExternalBehaviorTreeIcon.png")]
[TaskCategory("HoW")]
public class CreatureFleeBehavior : BehaviorTreeReference
{
}
