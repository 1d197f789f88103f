/*
 * Build rule for a tree ghost; it uses the base ghost nature check unchanged.
 */
using UnityEngine;

public class GhostGameTree : GhostNature
{
    protected override bool CanBuild()
    {
        return base.CanBuild();
    }

    protected virtual bool CanStart_Build()
    {
        if (!CanBuild())
        {
            return false;
        }
        return true;
    }
}
