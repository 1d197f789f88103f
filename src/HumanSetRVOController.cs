/*
 * Sets the human's RVO collision mask every time it runs and sets its RVO layer only when one is
 * chosen, then succeeds.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("HoW")]
[TaskDescription("Set rvo controller of human")]
public class HumanSetRVOController : BasicActionTask 
{
	public SharedObject humanObject;
	private Human human;

	/// <summary>
	/// Casting -1 to the flags enum sets every bit, so by default the human collides with all
	/// layers.
	/// </summary>
	[Pathfinding.AstarEnumFlag]
	public Pathfinding.RVO.RVOLayer collidesWith = (Pathfinding.RVO.RVOLayer)(-1);

	/// <summary>
	/// For layer, the all-bits value means leave unchanged, because TaskUpdate writes the layer
	/// only when it differs from -1.
	/// </summary>
	[Pathfinding.AstarEnumFlag]
	public Pathfinding.RVO.RVOLayer layer = (Pathfinding.RVO.RVOLayer)(-1);

	public override void OnStart()
	{
		human = (Human)humanObject.Value;
	}

	public override TaskStatus TaskUpdate()
	{
		human.CachedRVOController.collidesWith = collidesWith;
        if (layer != (Pathfinding.RVO.RVOLayer)(-1))
        {
            human.CachedRVOController.layer = layer;
        }

		return TaskStatus.Success;
	}
}
