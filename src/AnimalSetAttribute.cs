/*
 * Action that writes a float to a named attribute of the shared animal, failing when the animal
 * has no attribute of that name.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

[TaskCategory("HoW")]
[TaskDescription("animal set attribute")]
public class AnimalSetAttribute : BasicActionTask
{
    public SharedObject animalObject;
    public SharedString attribute;
    public SharedFloat attributeValue;

    private Animal animal;
    private AttributeValue aValue;

    public override void OnStart()
    {
        animal = (Animal)animalObject.Value;
        // Looked up once per start, so the existence check uses the name as it was when the task
        // began.
        aValue = animal.GetAttribute(attribute.Value);
    }

    public override TaskStatus TaskUpdate()
    {
        if (aValue == null)
        {
            return TaskStatus.Failure;
        }

        // Sets the value by name rather than through aValue.
        animal.SetAttributeValue(attribute.Value, attributeValue.Value);
        return TaskStatus.Success;
    }
}
