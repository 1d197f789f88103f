/*
 * Empty marker attribute derived from the behavior-tree object drawer attribute; it carries no
 * data of its own.
 */
using BehaviorDesigner.Runtime.Tasks;

public class EnumFlagsAttribute : ObjectDrawerAttribute {

}
