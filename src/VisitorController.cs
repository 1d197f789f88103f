/*
 * Tracks, per visitor type, how many visitors may still arrive, and spawns visitor humans. Awake
 * publishes the component as the static Instance, which every static method reads; Start resets
 * each type's count to its start amount and begins a once-a-minute top-up by its per-minute rate.
 * Dropping a visitor at a station spends one unit of that count, while dropping at a position with
 * a home id spends none and also places the human through a pooled cell object.
 */
using UnityEngine;


public class VisitorController : MonoBehaviour
{
	private void Awake()
	{
		VisitorController.Instance = this;
	}

	private void Start()
	{
		foreach (VisitorType visitorType in this.visitorTypes)
		{
			visitorType.currentAmount = visitorType.startAmount;
		}
		VisitorController.StartCalculation();
	}

	public static void DropVisitor(EntityType entityType, TrainStation station)
	{
		VisitorType visitorTypeByEntityType = VisitorController.GetVisitorTypeByEntityType(entityType);
		// Only whole visitors are spawned: an amount of 0.8 returns here, and 1.3 spawns one and
		// leaves 0.3.
		if (visitorTypeByEntityType.currentAmount < 1f)
		{
			return;
		}
		Human entity = GameCreatures.CreateHuman(entityType, false, -1, -1, -1, -1, -1, -1);
		Transform cachedTransform = entity.CachedTransform;
		cachedTransform.position = station.visitorDropPosition.position;
		visitorTypeByEntityType.currentAmount -= 1f;
		entity.homeTownEntityId = station.EntityId;
		entity.OnPlaced();
	}

	public static Human DropVisitor(EntityType entityType, Vector3 position, int homeId)
	{
		Human entity = GameCreatures.CreateHuman(entityType, false, -1, -1, -1, -1, -1, -1);
		Transform cachedTransform = entity.CachedTransform;
		cachedTransform.position = position;
		entity.homeTownEntityId = homeId;
		entity.hired = entity.HumanType.hireAtStart;
		Building building = GameBuildings.ById(homeId);
		GameUtils.ObjectPool.ListObjectPool<CellObject2>.Claim().Initialize(GameCreatures.GetHumanTypeByEntityType(entityType), 1, entity.templateIndex, building.CachedTransform.position, Quaternion.identity, ProceduralMap.Instance.GetBiomByPoint(building.CachedTransform.position), true, false).Place(entity);
		return entity;
	}

	public static VisitorType GetVisitorTypeByEntityType(EntityType entityType)
	{
		foreach (VisitorType visitorType in VisitorController.Instance.visitorTypes)
		{
			if (visitorType.humanType.entityType == entityType)
			{
				return visitorType;
			}
		}
		return null;
	}

	public static VisitorType GetVisitorTypeByJobType(JobType jobType)
	{
		foreach (VisitorType visitorType in VisitorController.Instance.visitorTypes)
		{
			if (visitorType.humanType.jobType == jobType)
			{
				return visitorType;
			}
		}
		return null;
	}

	public static void StartCalculation()
	{
		// Calling this again without StopCalculation adds a second repeating call.
		VisitorController.Instance.InvokeRepeating("Calculate", 60f, 60f);
	}

	public static void StopCalculation()
	{
		VisitorController.Instance.CancelInvoke("Calculate");
	}

	private void Calculate()
	{
		foreach (VisitorType visitorType in this.visitorTypes)
		{
			// With a rate of 0.5 and a start of 0, the count reaches 1 after two calls.
			visitorType.currentAmount += visitorType.generateAmountPerMinute;
		}
	}

	public VisitorType[] visitorTypes;

	public static VisitorController Instance;
}
