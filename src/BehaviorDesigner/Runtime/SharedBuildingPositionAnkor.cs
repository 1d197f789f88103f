/*
 * Wraps a BuildingPositionAnkor as a shared behavior-tree variable; a plain BuildingPositionAnkor
 * converts to it implicitly.
 */
using System;
namespace BehaviorDesigner.Runtime
{
    [Serializable]
    public class SharedBuildingPositionAnkor : SharedVariable<BuildingPositionAnkor>
    {
        public override string ToString() { return mValue.ToString(); }

        public static implicit operator SharedBuildingPositionAnkor(BuildingPositionAnkor value) { return new SharedBuildingPositionAnkor { mValue = value }; }
    }
}
