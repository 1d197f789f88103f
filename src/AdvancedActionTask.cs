/*
 * Action task base adding only an integer UniqueID to BasicActionTask.
 */
using BehaviorDesigner.Runtime.Tasks;

public class AdvancedActionTask : BasicActionTask
{
	public int UniqueID;
}
