/*
 * Conditional task base adding only an integer UniqueID to BasicConditionalTask.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using BehaviorDesigner.Runtime;

public class AdvancedConditionalTask : BasicConditionalTask
{
	public int UniqueID;
}
