/*
 * Behavior tree action that casts a human and a bank at start. It calls the bank's StealMoney for
 * that human, stores the result as text in a shared string and succeeds.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using GameUtils;
using UnityEngine;

[TaskCategory ("HoW")]
[TaskDescription ("Steal money from bank")]
public class BankStealMoney : BasicActionTask {

		public SharedObject humanObject;
		public SharedObject bankObject;
		
		public SharedString stolenMoney;	

		private Bank building;
		private Human human;

		public override void OnStart ()
		{
				
				human = (Human)humanObject.Value;
				building = (Bank)bankObject.Value;

		}

		public override TaskStatus TaskUpdate ()
		{
			
				stolenMoney.Value = building.StealMoney(human).ToString();
				return TaskStatus.Success;
		}

}
