// Stand-in for Behavior Designer's Movement pack for the A* Pathfinding Project (AIPath): the Seek task, in the form the game's seek tasks extend.
namespace BehaviorDesigner.Runtime.Tasks.Movement.AstarPathfindingProject.AIPath
{
	/// <summary>
	/// Moves the agent to targetPosition. The game's seek tasks, the only ones that run, do the
	/// moving in their own OnStart and TaskUpdate: they set aiPathAgent and read the speeds and the
	/// target position held here.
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
