/*
 * Shared behavior-tree variable holding a list of objects; a plain list converts to it implicitly
 * through SetValue.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace BehaviorDesigner.Runtime {

    [Serializable]
    public class SharedSystemObjectList : SharedVariable {

        [SerializeField]
        private List<object> mValue;
        public List<object> Value {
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

        /// <summary>
        /// A null argument is stored as null; any object that is not a List of object makes the
        /// cast throw.
        /// </summary>
        public override void SetValue (object value) {
            mValue = (List<object>)value;
        }

        public override string ToString () {
            // Shows the element count, for example 3 Objects, or the word null when no list is
            // set.
            return mValue != null ? mValue.Count + " Objects" : "null";
        }

        public static implicit operator SharedSystemObjectList (List<object> value) {
            var o = new SharedSystemObjectList();
            o.SetValue(value);
            return o;
        }
    }
}
