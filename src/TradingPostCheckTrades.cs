/*
 * Behavior-tree action that keeps transports flowing out of a trading post's storage. For each
 * storage slot that is not ForBuildUp and has no transport resource found for it, the action
 * counts transports already leaving from that slot. It then adds one single-unit transport for
 * each stored unit that is not yet covered.
 */
using UnityEngine;
using System.Collections.Generic;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;


[TaskCategory("HoW")]
[TaskDescription("Check trading post Trades")]
public class TradingPostCheckTrades : BasicActionTask {

	public SharedObject buildingObject;
	private Tradingpost building;
		
	public override void OnStart () {
		building = (Tradingpost)buildingObject.Value;
	}
	
	public override TaskStatus TaskUpdate() {
		for (int i = 0; i < building.storage.Count; i++) {
			if (building.storage[i].slotType == SlotType.ForBuildUp) {
				continue;
			}
			GameTransportResource gameTransportResource = TransportRoutes.FindTransportResourceBySlotIdx(building, building.storage[i].PositionIndex);
			if (gameTransportResource == null) {
				// keine GameTransportResource dann checken ob ein Transporter dorthin unterwegs ist.
				int transportCounter = GetOutgoingTransports(building.storage[i].PositionIndex).Count;
				// die Menge an Transportern und dann einen weiteren Auftrag los schicken.
				int toMuch = ((int)building.storage[i].Amount)-transportCounter;
				if (toMuch > 0) {
					for (int j = 0; j < toMuch; j++) {
						GameTransport gt = GameTransports.AddTransport("checkPostTrades", building.linkedMainBuildingEntityId, building.EntityId , 0, building.storage[i].ResourceType.entityType , 1, false, building.storage[i].ResourceType.defaultSlotType, false, false, false, 0);
						// The source slot is recorded so GetOutgoingTransports counts this
						// transport on the next update. The target slot is left at -1.
						gt.fromSlotIdx = building.storage[i].PositionIndex;
						gt.toSlotIdx = -1;
					}
				}
			}

		}
		return TaskStatus.Success;
	}

	/// <summary>
	/// Linear scan of the global transport list for entries leaving this building from the given
	/// slot.
	/// </summary>
	private List<GameTransport> GetOutgoingTransports(int storageSlotIdx) {
		List<GameTransport> transports = new List<GameTransport>();
		for (int i = 0; i < GameTransports.TransportList.Count; i++) {
			if (GameTransports.TransportList[i].FromId == building.EntityId && GameTransports.TransportList[i].fromSlotIdx == storageSlotIdx) {
				transports.Add(GameTransports.TransportList[i]);
			}
		}
		return transports;
	}
}
