/*
 * Conditional that tests whether the shared move target lies inside the rectangle on the x/z plane
 * the animal may roam. A follower is bounded around its leader's position by the leader's
 * leaderArea. An animal with no leader, or one that leads itself, is bounded around its own
 * startPosition by its type's roamingArea. A leader also refreshes its own leaderArea here, and
 * that value is what its followers read.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

[TaskCategory("HoW/Animal")]
[TaskDescription("Returns success if waypoint is in animal area")]
public class AnimalIsWaypointInsideArea : BasicConditionalTask
{
    public SharedObject animalObject;
    public SharedTransform moveTargetTransform;

    private Animal animal;

    public override void OnAwake()
    {
        animal = (Animal)animalObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        if (animal.leader == animal)
            animal.leaderArea = Vector3.one * (animal.leaderSize * animal.animalType.leaderAreaMultiplier + 1f);

        var animalAreaMax = Vector3.zero;
        var animalAreaCenter = Vector3.zero;
        if (animal.leader != null && animal.leader != animal) { // follow follower
            animalAreaMax = animal.leader.leaderArea;
            animalAreaCenter = animal.leader.CachedTransform.position;
        }
        else {
            animalAreaMax = animal.animalType.roamingArea;
            animalAreaCenter = animal.startPosition;
        }

        // Half-extent test on x and z only, so height is ignored and a target exactly on an edge
        // counts as inside.
        if (moveTargetTransform.Value.position.x > animalAreaCenter.x + animalAreaMax.x
            || moveTargetTransform.Value.position.x < animalAreaCenter.x - animalAreaMax.x
            || moveTargetTransform.Value.position.z > animalAreaCenter.z + animalAreaMax.z
            || moveTargetTransform.Value.position.z < animalAreaCenter.z - animalAreaMax.z ) 
            return TaskStatus.Failure;
        else
            return TaskStatus.Success;
    }

}
