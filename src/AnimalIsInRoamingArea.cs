/*
 * Conditional task that succeeds while the animal stands inside its roaming box: the start
 * position plus or minus the type's roamingArea on x and z, with height ignored. Points on the
 * edges count as inside.
 */
using UnityEngine;
using Pathfinding;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW/Animal")]
[TaskDescription("Returns Success if animal is in roaming area.")]
public class AnimalIsInRoamingArea : BasicConditionalTask
{
	public SharedObject animalObject;

	private Animal animal;
    
    public override void OnAwake()
    {
        this.animal = (Animal)this.animalObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        Vector3 area = Vector3.zero;
		Vector3 center = Vector3.zero;
        area = this.animal.animalType.roamingArea;
        center = this.animal.startPosition;

        // Example: start x 50 and area x 10 accept any x from 40 to 60.
        if (this.animal.CachedTransform.position.x < -area.x + center.x ||
            this.animal.CachedTransform.position.x > area.x + center.x ||
            this.animal.CachedTransform.position.z < -area.z + center.z ||
            this.animal.CachedTransform.position.z > area.z + center.z)
        {
            return TaskStatus.Failure;
        }
        return TaskStatus.Success;
    }
}
