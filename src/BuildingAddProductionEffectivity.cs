/*
 * Behavior tree action that passes the shared float to the building's AddProductionEffectivity and
 * then succeeds at once.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory ("HoW")]
[TaskDescription ("Add production effectivity to building.")]
public class BuildingAddProductionEffectivity : BasicActionTask {

		public SharedObject buildingObject;
		public SharedFloat value;

		private Building building;

		public override void OnStart ()
		{
				
				building = (Building)buildingObject.Value;

		}

		public override TaskStatus TaskUpdate ()
		{
				building.AddProductionEffectivity(value.Value);
				return TaskStatus.Success;
		}

}
