/*
 * Action task that tells the animal to follow the creature at the shared distance. Both are read
 * from shared objects on start, and every update succeeds after issuing Follow.
 */
using UnityEngine;
using Pathfinding;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW/Animal")]
[TaskDescription("Follow creature.")]
public class AnimalFollowCreature : BasicActionTask
{
	#region Variables
	public SharedObject animalObject;
    public SharedObject creatureObject;
    public SharedFloat distance;

	private Animal animal;
    private Creature creature;
    #endregion

    public override void OnStart()
    {
        this.animal = (Animal)this.animalObject.Value;
        this.creature = (Creature)this.creatureObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        animal.Follow(creature, distance.Value);
        return TaskStatus.Success;
    }
}
