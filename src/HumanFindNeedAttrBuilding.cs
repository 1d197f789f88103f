/*
 * Picks what a human should go and consume next, and where. It first checks the human's
 * attributes, lowest value first, and for the first one that is due takes the nearest usable
 * building in the home town that serves it. If there is none, it does the same for needs. A
 * resource need may instead be met from town stock or by a storage transport, and an empty supply
 * raises a throttled short-supply message. Last, it tries food and water from town stock when
 * hunger or thirst is due. Success either writes a building to buildingFound or means a consume
 * call or transport succeeded and leaves buildingFound unchanged.
 */
using System;
using System.Collections.Generic;
using BehaviorDesigner.Runtime;
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using GameUtils;

[TaskCategory("HoW")]
[TaskDescription("Find nearest building with the first required need or attribute.")]
public class HumanFindNeedAttrBuilding:BasicActionTask {
	public SharedObject humanObject;
	public SharedBool freeTime;
	public SharedObject buildingFound;
	private Human human;

	public override void OnStart(){
		human = (Human)humanObject.Value;
	}

	public override TaskStatus TaskUpdate(){
		// Every candidate comes from the human's home town; if the town has none, the task fails
		// before any sorting.
		List<Building> buildings = WorldEventHandler.Instance.GetBuildings.Get ().ByTownId (human.homeTownEntityId);
		bool isNight = WorldEventHandler.Instance.WeatherIsNight.Get ();
		if(buildings.Count==0){
			return TaskStatus.Failure;
		}
		//Attributes
		human.attributesList.Sort((x, y) => x.normalizedValue.CompareTo(y.normalizedValue));
		float distance=0;
		Building building=null;
		for (int i = 0; i < human.attributesList.Count; i++) {
			// An attribute is due only if its night and sleep conditions hold and its value is
			// below consumeAfter; with consumeAfter 0.3, a value of 0.3 is skipped and 0.25 is
			// kept.
			if(human.attributesList[i].gameAttribute.consumeAtNight == true && !isNight){
				continue;
			}
			if(human.attributesList[i].gameAttribute.consumeAtSleep == true && human.status != HumanStatus.Sleeping){
				continue;
			}
			if(human.attributesList[i].normalizedValue >= human.attributesList[i].gameAttribute.consumeAfter){
				continue;
			}

			// Once an earlier due attribute has produced a building, the next due one ends the
			// loop, so the result serves the lowest due attribute that has any matching building.
			if(building != null){
				break;
			}
			for (int ii = 0; ii < buildings.Count; ii++) {
				if(buildings[ii].Unfinished == true){
					continue;
				}
				if(buildings[ii].CanProduce == false){
					continue;
				}
				if(buildings[ii].BuildingType.onlyConsumeWithWorkerInside == true && buildings[ii].workersInside == 0){
					continue;
				}
				if(buildings[ii].HasConsumeAttribute(human.attributesList[i].gameAttribute) == false){
					continue;
				}
				if(human.attributesList[i].gameAttribute.key == "Religion"){
					if(buildings[ii].IsReligionBuilding(human.Population) == false){
						continue;
					}
				}
				// maxHumansInside -1 means no limit; otherwise people inside plus reserved places
				// are counted, so a limit of 4 with 3 inside and 1 reserved counts as full.
				if(buildings[ii].BuildingType.maxHumansInside != -1){
					if(buildings[ii].humansInside+buildings[ii].humansInsideOccupied >= buildings[ii].BuildingType.maxHumansInside){
						continue;
					}
				}
				// A cruising radius of 0 lifts the range rule; otherwise the human must stand
				// within that radius around the building.
				if(buildings[ii].BuildingType.cruisingRadius != 0){
					if(VectorUtils.PointInRadius (buildings[ii].CachedTransform.position, buildings[ii].BuildingType.cruisingRadius, human.CachedTransform.position)==false){
						continue;
					}
				}


				float buildingDistance = Vector3.Distance (buildings[ii].CachedTransform.position, human.CachedTransform.position);
				// The building == null test accepts the first candidate despite the starting
				// distance of 0; after that, only strictly closer buildings replace it.
				if (building == null || buildingDistance < distance) {
					building = buildings [ii];
					distance = buildingDistance;
				}
			}
		}
		if(building != null){
			buildingFound.Value = building;
			return TaskStatus.Success;
		}

		//Needs
		human.needsList.Sort((x, y) => x.normalizedValue.CompareTo(y.normalizedValue));
		for (int i = 0; i < human.needsList.Count; i++) {
			if(human.needsList[i].gameType.consumeAtNight == true && !isNight){
				continue;
			}
			if(human.needsList[i].gameType.consumeAtSleep == true && human.status != HumanStatus.Sleeping){
				continue;
			}
			if(human.needsList[i].normalizedValue >= human.needsList[i].gameType.consumeAfter){
				continue;
			}

			if(building != null){
				break;
			}

			//For resources try TownStorages first
			if(human.needsList[i].gameType is ResourceType){
				ResourceType resType = (ResourceType)human.needsList[i].gameType;
				bool worked = human.FindConsumeResourceInTown(resType.entityType);
				if(worked == true){
					return TaskStatus.Success;
				}
			}

			// Set when a matching building is skipped only because it lacks a worker; this later
			// suppresses the short-supply message for this need.
			bool buildingNeedsWorker = false;
			for (int ii = 0; ii < buildings.Count; ii++) {
				if(buildings[ii].Unfinished == true){
					continue;
				}
				if(buildings[ii].HasConsumeNeed(human.needsList[i].gameType) == false){
					continue;
				}
				if(buildings[ii].BuildingType.maxHumansInside != -1){
					if(buildings[ii].humansInside+buildings[ii].humansInsideOccupied >= buildings[ii].BuildingType.maxHumansInside){
						continue;
					}
				}
				if(buildings[ii].BuildingType.cruisingRadius != 0){
					if(VectorUtils.PointInRadius (buildings[ii].CachedTransform.position, buildings[ii].BuildingType.cruisingRadius, human.CachedTransform.position)==false){
						continue;
					}
				}

				//for this buidling i need to check resource available!
				if(human.needsList[i].gameType is ResourceType){
					// Requires at least one unit of the resource in the building's default slot,
					// ignoring transports.
					if(buildings[ii].ResourceIsAvailable(((ResourceType)human.needsList[i].gameType).entityType, 1f, ((ResourceType)human.needsList[i].gameType).defaultSlotType, ignoreTransports:true)==false){
						continue;
					}
				}

				if(buildings[ii].BuildingType.onlyConsumeWithWorkerInside == true && buildings[ii].workersInside == 0){
					buildingNeedsWorker = true;
				}else{
					float buildingDistance = Vector3.Distance (buildings[ii].CachedTransform.position, human.CachedTransform.position);
					if (building == null || buildingDistance < distance) {
						building = buildings [ii];
						distance = buildingDistance;
					}
				}
			}

			// Stops at the first due need that yields a building, before any storage or message
			// work for that need.
			if(building != null){
				break;
			}

			//Check storage
			if(human.needsList[i].gameType is ResourceType){
				ResourceType resType = (ResourceType)human.needsList[i].gameType;
				// Takes the first storage in list order that holds a unit for consumption, not the
				// nearest; the one-unit personal transport is reserved for the human and becomes
				// its current transport.
				if(resType.canConsumeFromStorage == true){
					for (int ii = 0; ii < buildings.Count; ii++) {
						if(buildings[ii].BuildingType.isStorage == true && buildings[ii].ResourceIsAvailable(resType.entityType, 1, SlotType.ForConsumption) == true){
							//Create transport for storage consume
							GameTransport newTransport = GameTransports.AddTransport("findAttrTaskStorage", human.homeTownEntityId, buildings[ii].EntityId, human.EntityId, resType.entityType, 1, false, SlotType.ForConsumption);
							newTransport.personalConsume = true;
							newTransport.Occupied = true;
							newTransport.OccupiedBy = human;
							human.currentTransport = newTransport;

							return TaskStatus.Success;
						}
					}
				}

				//No supply
				if(buildingNeedsWorker == false && GameMessages.OnCooldown("shortSupply"+human.needsList[i].name+human.homeTownEntityId.ToString()) == false){
					if(resType.entityType == EntityType.Alcohol && GameBuildings.CountBuildingTypeInTown(EntityType.Saloon, human.homeTownEntityId) == 0){
						//Saloon missing
						if(PlayerPrefs.GetInt("settings.message_types.short_supply", 1) == 1){
							GameMessages.AddMessage(string.Format ( I2.Loc.ScriptLocalization.Get ("messages/ingame/saloon_missing"), human.GetHall ().cityName), null, GameBuildings.GetBuildingTypeByEntityType(EntityType.Saloon).SpriteIcon);
							GameMessages.SetCooldown("shortSupply"+human.needsList[i].name+human.homeTownEntityId.ToString(), 300);
						}
					}else{
						//Short supply
						if(PlayerPrefs.GetInt("settings.message_types.short_supply", 1) == 1){
							GameMessages.AddMessage(string.Format ( I2.Loc.ScriptLocalization.Get ("messages/ingame/short_supply"), resType.TranslatedName, human.GetHall ().cityName), human, resType.SpriteIcon);
						}
						// The resource warning and the cooldown are set even when the player has
						// short-supply messages turned off.
						WarningItemManager.AddResWarning(human.GetHall(), resType);
						GameMessages.SetCooldown("shortSupply"+human.needsList[i].name+human.homeTownEntityId.ToString(), 300);
					}
				}
			}
		}

		if(building != null){
			buildingFound.Value = building;
			return TaskStatus.Success;
		}

		//Find food
		AttributeValue hunger = human.GetAttribute("hunger");
		if(hunger.normalizedValue < hunger.gameAttribute.consumeAfter){
			for (int i = 0; i < GameResources.Food.Length; i++) {
				if(GameResources.Food[i].canConsumeFromStorage == true){
					if(human.NeedsResource(GameResources.Food[i]) == true){
						bool workedFood = human.FindConsumeResourceInTown(GameResources.Food[i].entityType);
						if(workedFood == true){
							return TaskStatus.Success;
						}
					}
				}
			}
			for (int i = 0; i < GameResources.Food.Length; i++) {
				if(GameResources.Food[i].canConsumeFromStorage == true){
					if(human.NeedsResource(GameResources.Food[i]) == false){
						bool workedFood = human.FindConsumeResourceInTown(GameResources.Food[i].entityType);
						if(workedFood == true){
							return TaskStatus.Success;
						}
					}
				}
			}
		}

		//Find drink
		AttributeValue thirst = human.GetAttribute("thirst");
		// Thirst fallback tries only water from town stock.
		if(thirst.normalizedValue < thirst.gameAttribute.consumeAfter){
			bool workedDrink = human.FindConsumeResourceInTown(EntityType.Water);
			if(workedDrink == true){
				return TaskStatus.Success;
			}
		}

		return TaskStatus.Failure;
	}
}
