/*
 * Empty marker attribute derived from Unity's PropertyAttribute; it carries no data of its own.
 */
using UnityEngine;

public class EnumFlagsFieldAttribute : PropertyAttribute {

}
