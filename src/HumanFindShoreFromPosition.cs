/*
 * Searches the river's point list for the point closest to a given position and writes it to
 * shorePosition. The scan is spread over several ticks: currentAmount carries the resume index
 * between ticks, and distance carries the best distance so far. OnStart resets both.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

[TaskCategory("HoW"), TaskDescription("Find the shore from a position")]
public class HumanFindShoreFromPosition : BasicActionTask
{
	public override void OnStart()
	{
		this.human = (Human)this.humanObject.Value;
		
		this.currentAmount = 0;
		// A very large starting distance lets the first point checked become the first candidate.
		this.distance = 999999;
	}

	public override TaskStatus TaskUpdate()
	{
		// Remembers where this tick began, so the per-tick budget counts only points checked in
		// this tick.
		int startIndex = this.currentAmount;
		for (int i = this.currentAmount; i < GameManager.riverGUS.points.Length; i++) {
			float dis = Vector3.Distance(this.fromPosition.Value, GameManager.riverGUS.points[i]);

			if (dis < this.distance) {
				// A point nearer than 50 units is accepted only if the human can use it as a
				// waypoint. Farther points are taken without that check.
				if (dis < 50 && !this.human.WaypointValid(GameManager.riverGUS.points[i])) {
					continue;
				}
				
				this.shorePosition.Value = GameManager.riverGUS.points[i];
				this.distance = dis;
			}

			this.currentAmount++;
			
			// Yields once this round has checked maxAmountPerRound points to spread the cost over frames.
			if (i - startIndex + 1 >= maxAmountPerRound) {
				return TaskStatus.Running;
			}
		}

		// With 2000 points and a budget of 1000, the first tick yields at index 999 and the second
		// yields at 1999. The third tick then has nothing left to scan and succeeds, and if no
		// point ever qualified, shorePosition is left unchanged.
		return TaskStatus.Success;
	}

	public SharedObject humanObject;
	public SharedVector3 fromPosition;
	public SharedVector3 shorePosition;

	static int maxAmountPerRound = 1000;
	
	private int currentAmount;
	private float distance;
	private Human human;
}
