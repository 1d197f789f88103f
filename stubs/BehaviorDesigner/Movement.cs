// Stand-in for Behavior Designer's Movement pack for the A* Pathfinding Project (AIPath): the Seek task, in the form the game's seek tasks extend.
namespace BehaviorDesigner.Runtime.Tasks.Movement.AstarPathfindingProject.AIPath
{
	/// <summary>
	/// Moves the agent to targetPosition. The game's seek tasks override OnStart and TaskUpdate, set
	/// aiPathAgent and read the speeds and the target position.
	/// </summary>
	[TaskCategory("Movement/A* Pathfinding Project/AIPath")]
	[TaskDescription("Seek the target specified using the A* Pathfinding Project.")]
	public class Seek : BasicActionTask
	{
		[Tooltip("The speed of the agent")]
		public SharedFloat speed = 10f;
		[Tooltip("Turn speed of the agent")]
		public SharedFloat turningSpeed = 360f;
		[Tooltip("The position that the agent is moving towards")]
		public SharedVector3 targetPosition;

		protected AIPathAgent aiPathAgent;

		public override void OnAwake()
		{
			aiPathAgent = gameObject.GetComponent<AIPathAgent>();
		}

		public override void OnStart()
		{
			aiPathAgent.speed = speed.Value;
			aiPathAgent.rotationSpeed = turningSpeed.Value;
			aiPathAgent.target.position = targetPosition.Value;
			aiPathAgent.canMove = true;
			aiPathAgent.canSearch = true;
			aiPathAgent.enabled = true;
		}

		public override TaskStatus TaskUpdate()
		{
			aiPathAgent.target.position = targetPosition.Value;
			return aiPathAgent.TargetReached ? TaskStatus.Success : TaskStatus.Running;
		}

		public override void OnEnd()
		{
			aiPathAgent.canMove = false;
		}
	}

	/// <summary>
	/// Graph masks for the agent's graphPosition: the first graph (the terrain's) or every graph.
	/// </summary>
	public static class PositionType
	{
		public const int Terrain = 1;
		public const int Everywhere = -1;
	}
}
