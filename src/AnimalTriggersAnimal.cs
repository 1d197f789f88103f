/*
 * Conditional that succeeds when the shared animal has a non-null insideAnimal, copying that
 * transform into the shared insideTransform for later tasks.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW/Animal")]
[TaskDescription("Returns Success if animal triggers other animal.")]
public class AnimalTriggersAnimal : BasicConditionalTask
{
    public SharedObject animalObject;
    public SharedTransform insideTransform;

    private Animal animal;

    public override void OnAwake()
    {
        animal = (Animal)animalObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        if (animal.insideAnimal != null)
        {
            // On failure the shared transform keeps its previous value rather than being cleared.
            insideTransform.Value = animal.insideAnimal;
            return TaskStatus.Success;
        }

        return TaskStatus.Failure;
    }
}
