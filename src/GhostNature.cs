/*
 * Ghost nature that keeps the base entity build check unchanged.
 */
using UnityEngine;

public class GhostNature : GhostEntity
{
    protected override bool CanBuild()
    {
        return base.CanBuild();
    }
}
