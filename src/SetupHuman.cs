/*
 * Behavior Designer action that, on start, fills shared variables with the Human's cached
 * animator, its Seeker component and its GameObject, then succeeds on every update.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskDescription("Setup all variables for the human")]
[TaskCategory("HoW")]
public class SetupHuman : BasicActionTask { 

    public SharedObject human, animator;
    public SharedSeeker seeker;
    public SharedGameObject humanGameobject;

    Human h;
    public override void OnStart()
    {
        // The cast needs human to hold a Human.
        h = ((Human)human.Value);
        animator.Value = h.CachedAnimator;
        seeker.Value = h.CachedTransform.GetComponent<Seeker>();
        humanGameobject.Value = h.CachedGameObject;
    }

    public override BehaviorDesigner.Runtime.Tasks.TaskStatus TaskUpdate()
    {
        return BehaviorDesigner.Runtime.Tasks.TaskStatus.Success;
    }
}
