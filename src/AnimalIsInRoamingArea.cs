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
        Vector3 vector = Vector3.zero;
		Vector3 vector2 = Vector3.zero;
        vector = this.animal.animalType.roamingArea;
        vector2 = this.animal.startPosition;

        // Inclusive box test of half-width roamingArea around the start position. Leader areas are
        // ignored and y is not checked.
        if (this.animal.CachedTransform.position.x < -vector.x + vector2.x ||
            this.animal.CachedTransform.position.x > vector.x + vector2.x ||
            this.animal.CachedTransform.position.z < -vector.z + vector2.z ||
            this.animal.CachedTransform.position.z > vector.z + vector2.z)
        {
            return TaskStatus.Failure;
        }
        return TaskStatus.Success;
    }
}
