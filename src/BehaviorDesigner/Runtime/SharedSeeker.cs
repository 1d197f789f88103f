/*
 * Wraps a pathfinding Seeker as a shared behavior-tree variable; a plain Seeker converts to it
 * implicitly.
 */
using System;
using Pathfinding;

namespace BehaviorDesigner.Runtime {

    [Serializable]
    public class SharedSeeker : SharedVariable<Seeker> {
        public override string ToString() { return mValue.ToString(); }

        public static implicit operator SharedSeeker(Seeker value) { return new SharedSeeker { mValue = value }; }
    }
}
