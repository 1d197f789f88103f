/*
 * Behavior task that feeds a human from a building's consumption stock, one eat tick per update.
 * Each update picks the food with the largest stored amount, takes eatTick of it, and raises
 * hunger by eatTick times that food's consumption ratio.
 */
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

[TaskCategory("HoW")]
[TaskDescription("Eat from building and return success when finished.")]
public class HumanEat : BasicActionTask 
{
	public SharedObject humanObject;
	public SharedObject buildingObject;

	Human human;
	Building building;
	AttributeValue hungerValue;

	public override void OnStart()
	{
		human = (Human)humanObject.Value;
		building = (Building)buildingObject.Value;
		hungerValue = human.GetAttribute("hunger");
	}

	public override TaskStatus TaskUpdate()
	{
		float amount = 0;
		ResourceType eatType = null;
		for(int i=0;i<GameResources.Food.Length;i++)
		{
			float found = building.GetAmountOfStorageResource(GameResources.Food[i].entityType, SlotType.ForConsumption);
			// A food wins only with strictly more stock, so ties keep the earlier food, and when
			// no food is stocked the amount stays zero.
			if(found > amount)
			{
				amount = found;
				eatType = GameResources.Food[i];
			}
		}
		if(amount == 0)
			return TaskStatus.Success;
			
		building.TakeResource(eatType.entityType, human.HumanType.eatTick, SlotType.ForConsumption, -1, false);

		hungerValue.Value += human.HumanType.eatTick * eatType.consumptionRatio;
		// Success needs hunger to equal exactly 1; otherwise the task keeps running.
		if(hungerValue.Value == 1)
			return TaskStatus.Success;
		
		return TaskStatus.Running;	
	}
}
