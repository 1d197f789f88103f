/*
 * Picks the occupy animation that matches the building's current build progress for a given occupy
 * position. It writes the animation's clip name and job item to shared variables. The position and
 * building come from shared variables at start, and the task fails when no animation's range
 * covers the progress.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("HoW")]
[TaskDescription("Get occupie animation.")]
public class BuildingGetOccupieAnimation : BasicActionTask {
    public SharedObject buildingObject;
    public SharedSystemObject occupiePosition;
    public SharedString animationClip;
    public SharedInt animationJobItem;
    public SharedObject humanObject;
    private Building building;
    private OccupiePosition oPosition;
    private OccupieAnimation oAnimation;
    public override void OnStart() {
        oPosition = (OccupiePosition)occupiePosition.Value;
        building = (Building)buildingObject.Value;
        // The cached pick is cleared on start, so a previous run's animation is not reused when
        // nothing matches now.
        oAnimation = null;
    }
    public override TaskStatus TaskUpdate() {
        // The loop does not break, so the last match wins. Both bounds are inclusive: with
        // progress 50 and ranges 0–60 and 40–100, the second animation is chosen.
        for (int a = 0; a < oPosition.animations.Length; a++) {
            if (building.BuildProgress >= oPosition.animations[a].showFromPercentage && building.BuildProgress <= oPosition.animations[a].showTillPercentage) {
                oAnimation = oPosition.animations[a];
            }
        }
        if (oAnimation == null) {
            return TaskStatus.Failure;
        }
        animationClip.Value = oAnimation.animationClip;
        // The job item is stored as its integer value because the shared variable is an int.
        animationJobItem.Value = (int)oAnimation.jobItem;
        return TaskStatus.Success;
    }
}
