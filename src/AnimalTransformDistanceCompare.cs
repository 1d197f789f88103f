/*
 * Conditional that succeeds only for a follower that is at least the given distance from the
 * compare transform.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

[TaskCategory("HoW/Animal")]
[TaskDescription("Returns Success if transform is within distance.")]
public class AnimalTransformDistanceCompare : BasicConditionalTask
{
    public SharedObject animalObject;
    public SharedTransform compareTransform;
    public SharedFloat distance;

    private Animal animal;

    public override void OnAwake()
    {
        animal = (Animal)animalObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        var t = Vector3.Distance(animal.CachedTransform.position, compareTransform.Value.position);
        // Leaders and unled animals always fail. Example: a follower 5 units away with distance 3
        // succeeds; at 2 units it fails.
        return (t < distance.Value || animal.leader == null || animal.leader == animal ? TaskStatus.Failure : TaskStatus.Success);
    }

}
