/*
 * Condition that succeeds when the animal in followingAnimal has the human from humanObject as its
 * follow target. Both objects are read once in OnStart, and updates compare the animal's current
 * followTarget.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("HoW"), TaskDescription("Returns Success if human is gender.")]
public class HumanIsFollowedByAnimal : BasicConditionalTask
{
    public SharedObject humanObject;
    public SharedObject followingAnimal;

    private Human human;
    private Animal animal;

    public override void OnStart()
    {
        human = (Human)humanObject.Value;

        // A null followingAnimal leaves animal unassigned, so every update then returns Failure.
        if (followingAnimal.Value != null)
        {
            animal = (Animal)followingAnimal.Value;
        }
    }

    public override TaskStatus TaskUpdate()
    {
        // Failure also covers an animal that is following nothing at all.
        if (animal == null || animal.followTarget == null)
        {
            return TaskStatus.Failure;
        }

        if (animal.followTarget == human)
        {
            return TaskStatus.Success;
        }

        return TaskStatus.Failure;
    }
}
