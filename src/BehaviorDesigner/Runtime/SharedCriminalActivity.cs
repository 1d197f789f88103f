/*
 * Shared behavior-tree variable holding a CriminalActivity in its own serialized field, read and
 * written through Value or the untyped GetValue and SetValue.
 */
using System;
using UnityEngine;

namespace BehaviorDesigner.Runtime {

    [Serializable]
    public class SharedCriminalActivity : SharedVariable {

        [SerializeField]
        private CriminalActivity mValue;
        public CriminalActivity Value {
            get {
                return mValue;
            }
            set {
                mValue = value; 
            }
        }

        public override object GetValue () {
            return mValue;
        }

        public override void SetValue (object value) {
            mValue = (CriminalActivity)value;
        }

        public override string ToString () {
            // None prints as the lowercase word none, and any other value prints its enum name.
            return mValue == CriminalActivity.None ? "none" :  mValue.ToString();
        }

        /// <summary>
        /// Converts a plain value by routing it through SetValue into a new wrapper.
        /// </summary>
        public static implicit operator SharedCriminalActivity(CriminalActivity value) {
            var o = new SharedCriminalActivity();
            o.SetValue(value);
            return o;
        }
    }
}
