/*
 * Condition that compares the human's sex with the configured gender on each update. It returns
 * Success on a match and Failure on any other value.
 */
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW"), TaskDescription("Returns Success if human is gender.")]
public class HumanIsGender : BasicConditionalTask
{
    public BehaviorDesigner.Runtime.SharedObject humanObject;

    public HumanSex gender;

    private Human human;

    public override void OnStart()
    {
        human = (Human)humanObject.Value;
    }

    public override TaskStatus TaskUpdate()
    {
        // For example, with gender set to Female, a Male human returns Failure.
        if (human.sex != gender)
        {
            return TaskStatus.Failure;
        }
        else
        {
            return TaskStatus.Success;
        }
    }
}
