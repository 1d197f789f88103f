/*
 * Sets an animator bool on a human and waits until the layer moves into the end state, or until a
 * timeout passes. OnStart raises the owning tree's tick priority, hashes the transition and
 * end-state names, and starts the timer. TaskUpdate checks the next state while a transition runs
 * and the current state otherwise. When unsetWhenInStartTransition is on, each success path also
 * clears the bool, so the parameter is not left set after the task ends.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using TooltipAttribute = BehaviorDesigner.Runtime.Tasks.TooltipAttribute;
using BehaviorDesigner.Runtime;

[TaskCategory("HoW")]
[TaskDescription("Play animation from human animator")]
public class HumanPlayAnimatorNew : BasicActionTask
{
    public SharedObject humanObject;
    [Tooltip("The animator layer")]
    public SharedInt layer;
    [Tooltip("The bool parameter")]
    public SharedString parameter;
    [Tooltip("The transition name of the start transition")]
    public SharedString startTransition;
    [Tooltip("The state name of the end state")]
    public SharedString endStateName;
    public SharedBool value;
    [Tooltip("Reset bool when is in transition from start to parameter value")]
    public SharedBool unsetWhenInStartTransition;
    [Tooltip("Timeout after x seconds")]
    public SharedFloat timeOutAfter;
    private Human human;
    private int startTransitionHash;
    private int endStateHash;
    private AnimatorStateInfo previousState;
    private float secondsDone;
    private float lastTime;

    public override void OnStart()
    {
        ((AdvancedBehaviorTree)Owner).SetPriority(TickPriority.High);
        human = (Human)humanObject.Value;
        human.CachedAnimator.SetBool(parameter.Value, value.Value);
        startTransitionHash = UnityEngine.Animator.StringToHash(startTransition.Value);
        endStateHash = UnityEngine.Animator.StringToHash(endStateName.Value);
        previousState = new AnimatorStateInfo();
        secondsDone = 0;
        // Seeding lastTime here makes the first update count only the time since the task started.
        lastTime = Time.time;
    }

    public override TaskStatus TaskUpdate()
    {
        if(unsetWhenInStartTransition.Value && value.Value && human.CachedAnimator.IsInTransition(layer.Value))
        {
            var transitionInfo = human.CachedAnimator.GetAnimatorTransitionInfo(layer.Value);
            var hash = transitionInfo.nameHash;
            if(hash.Equals(startTransitionHash))
            {
                human.CachedAnimator.SetBool(parameter.Value, false);
            }
        }

        // During a transition the task succeeds as soon as the destination is the end state,
        // without waiting for the blend to finish.
        if(human.CachedAnimator.IsInTransition(layer.Value))
        {
            var nextState = human.CachedAnimator.GetNextAnimatorStateInfo(layer.Value);
            if(nextState.shortNameHash == endStateHash)
            {
                if (unsetWhenInStartTransition.Value)
                {
                    human.CachedAnimator.SetBool(parameter.Value, false);
                }
                return TaskStatus.Success;
            }
        }else if(!human.CachedAnimator.IsInTransition(layer.Value) && previousState.shortNameHash != 0)
        {
            // Outside a transition the end state counts only after an earlier update has stored
            // previousState, whose shortNameHash starts at 0.
            var short2 = human.CachedAnimator.GetCurrentAnimatorStateInfo(layer.Value).shortNameHash;
            if (short2 == endStateHash)
            {
                if (unsetWhenInStartTransition.Value)
                {
                    human.CachedAnimator.SetBool(parameter.Value, false);
                }
                return TaskStatus.Success;
            }
        }
        previousState = human.CachedAnimator.GetCurrentAnimatorStateInfo(layer.Value);

        // The timer adds up Time.time differences, and a timeOutAfter of 0 turns the timeout off.
        // For example, timeOutAfter 2 with updates every 0.5 s ends on the fourth update after
        // start. The timeout returns Success, not Failure.
        secondsDone += Time.time - lastTime;
        lastTime = Time.time;
        if(timeOutAfter.Value != 0 && secondsDone >= timeOutAfter.Value)
        {
            if (unsetWhenInStartTransition.Value)
            {
                human.CachedAnimator.SetBool(parameter.Value, false);
            }
            return TaskStatus.Success;
        }
        return TaskStatus.Running;
    }
}
