/*
 * Extends RichAI with a reached-target flag that OnTargetReached sets and UpdatePath clears, and
 * counts a path as calculated whenever no path request is pending.
 */
using Pathfinding;

public class GameRichAIAgent : RichAI
{
    private bool targetReached;

    public bool TargetReached
    {
        get { return targetReached; }
    }

    public bool PathCalculated()
    {
        return waitingForPathCalc == false;
    }

    public override void UpdatePath()
    {
        base.UpdatePath();
        
        targetReached = false;
    }

    protected override void OnTargetReached()
    {
        base.OnTargetReached();

        targetReached = true;
    } 
}
