/*
 * Behavior tree that also carries a game entity and a settable tick priority, which starts at
 * high.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;

public class AdvancedBehaviorTree : BehaviorTree
{
    public GameEntity gameEntity;
    public TickPriority priority = TickPriority.High;

    public void SetPriority (TickPriority p) {
        priority = p;
    }
}
