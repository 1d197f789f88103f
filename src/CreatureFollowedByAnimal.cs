/*
 * Behaviour-tree task that succeeds while the creature taken from the shared object is followed by
 * an Animal. It fails when nothing follows it or the follower is not an Animal.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW/Creature")]
[TaskDescription("Creature followed by animal")]
public class CreatureFollowedByAnimal : BasicActionTask
{
    public SharedObject creatureObject;

    private Creature creature;

    public override void OnStart()
    {
        creature = (Creature)creatureObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        if (creature.followedBy != null && creature.followedBy is Animal)
            return TaskStatus.Success;
        else
            return TaskStatus.Failure;
    }
}
