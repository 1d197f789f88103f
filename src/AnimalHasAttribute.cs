/*
 * Conditional task that compares a named attribute of the animal against a threshold. The
 * attribute is looked up once on start, and a missing one fails. isSmaller succeeds below the
 * threshold and isGreaterThen succeeds at or above it, checked in that order. With neither flag
 * set the task fails.
 */
using UnityEngine;
using Pathfinding;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("animal has attribute")]
public class AnimalHasAttribute : BasicConditionalTask
{
    #region Variables
    public SharedObject animalObject;
    public SharedString attribute;
    public SharedFloat attributeValue;
    public SharedBool isSmaller;
    public SharedBool isGreaterThen;

    private Animal animal;
    private AttributeValue aValue;
    #endregion

    public override void OnStart()
    {
        this.animal = (Animal)this.animalObject.Value;
        aValue = animal.GetAttribute(attribute.Value);
    }

    public override TaskStatus TaskUpdate()
    {
        if (aValue == null) {
            return TaskStatus.Failure;
        }

        if (isSmaller.Value && aValue.Value < attributeValue.Value) {
            return TaskStatus.Success;
        } else if (isGreaterThen.Value && aValue.Value >= attributeValue.Value) {
            return TaskStatus.Success;
        }

        return TaskStatus.Failure;
    }
}
