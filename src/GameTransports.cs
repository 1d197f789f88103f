/*
 * Keeps the static list of all transport jobs and the queries over it. AddTransport gives each job
 * the next id above the current maximum, and refuses a building-sourced job when open jobs already
 * cover the building's stored amount. It also invalidates the target's per-frame cache and calls
 * canSearchCallback. Most queries refill one shared tmpTransports list, so a returned list is
 * valid only until the next such query. GetTransportsByToEntityId caches per target entity and
 * frame instead.
 */
using System.Linq;
using System;
using UnityEngine;
using System.Collections.Generic;

[AdvancedInspector.AdvancedInspector]
public class GameTransports : BaseClass {
	public delegate void ResetDelegate();
	/// <summary>
	/// Invoked by ResetCanSearch whenever a job is added or restored with a reset.
	/// </summary>
	public ResetDelegate canSearchCallback;

	public static GameTransports Instance;
	/// <summary>
	/// Reset to 0 in LateUpdate every frame.
	/// </summary>
	public static int TransportChecksInCurrentFrame;
	
	public static List<GameTransport> TransportList = new List<GameTransport>();
	/// <summary>
	/// Shared scratch list; each query that returns it clears it first, overwriting any list handed
	/// out earlier.
	/// </summary>
	private static List<GameTransport> tmpTransports = new List<GameTransport>();
	
	[AdvancedInspector.Inspect]
	[AdvancedInspector.Expandable]
	public List<GameTransport> CTransportList = new List<GameTransport>(); 
	private float timer = 0;

	private void Awake() {
		Instance = this;
	}
	
	void Update() {
		// Runs only once more than 10 seconds of game time have passed since the last pass; with
		// timer 0, the first pass waits until GameTimeGone exceeds 10.
		if (this.timer + 10f >= GameManager.GameTimeGone)
			return;
		foreach (GameTransport selectedItem in TransportList) {
            // If a Human occupies this job but its currentTransport points elsewhere, it is
            // pointed back here.
            if (selectedItem.Occupied && selectedItem.OccupiedBy != null && selectedItem.OccupiedBy is Human
                && ((Human) selectedItem.OccupiedBy).currentTransport != selectedItem) {
				    //Sichergehen, dass der Transport die Arbeit im richtigen Human stattfindet
				    ((Human)selectedItem.OccupiedBy).currentTransport = selectedItem;                    
            }
		}
		this.timer = GameManager.GameTimeGone;
	}

	private void LateUpdate()
	{
		TransportChecksInCurrentFrame = 0;
	}
	
	//returns the transport amount from one specific town
	public static int CountTownTransports(int townId) {
		int count = 0;
		for (int i=0; i < TransportList.Count; i++) {
			if(TransportList[i].TownId == townId) {
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// Splits the request into one-unit jobs; an amount of 3 creates three jobs with Amount 1 and
	/// consecutive ids.
	/// </summary>
	public static void AddTransports(string createdFrom, int townId, int from, int to, GameResource resource, bool ground = false, SlotType mode = SlotType.ForStorage) {
		for (int i = 0; i < resource.Amount; ++i) {
			AddTransport(createdFrom, townId, from, to, resource.ResourceType.entityType, 1, ground, mode);
		}
	}
	
	public static void AddTransports(string createdFrom, int townId, int from, int to, EntityType type, int amount, bool ground = false, SlotType mode = SlotType.ForStorage, int priority = 0) {
		for (int i = 0; i < amount; ++i) {
			AddTransport(createdFrom, townId, from, to, type, 1, ground, mode, false, false, false, priority);
		}
	}

	/// <summary>
	/// Returns 0 for an empty list, so the first id is 1; once the highest-id job is removed, its
	/// id is handed out again.
	/// </summary>
	private static int GetLastTransportId() {
		var res = 0;
		for(var i=0; i<TransportList.Count; i++) {
			if(TransportList[i].TransportId > res) {
				res = TransportList[i].TransportId;	
			}
		}

		return res;
	}
	

	public static GameTransport AddTransport (string createdFrom, int townId, int from, int to, EntityType type, int amount, bool ground = false, SlotType mode = SlotType.ForStorage, bool createFromTransport = false, bool getOnlyFromDistributer = false, bool onlyByInhabitants = false, int priority = 0) {
		var transport = new GameTransport(townId, from, to, type, amount, mode, createFromTransport, getOnlyFromDistributer);
		transport.createdBy = createdFrom;
		transport.fromGround = ground;
		transport.onlyTransportByInhabitant = onlyByInhabitants;
		transport.priority = priority;
		AddTransport(transport);
		return transport; 
	}

	private static GameEntity gameEntity;

	public static void AddTransport(GameTransport transport, bool reset=true) {
		if (transport == null)
			return;
		
		// Only unset ids are assigned, so re-added jobs keep their id.
		if (transport.TransportId == -1) {
			transport.TransportId = GetLastTransportId() + 1;
		}

		// Any non-zero FromId marks the job as having a source.
		if(transport.FromId != 0) {
			transport.isFromTransport = true;
		    // The storage check applies only to building sources outside consumption.
		    if (!transport.fromGround && transport.transportType != SlotType.ForConsumption) {
		        var fromBuilding = GameBuildings.ById(transport.FromId);

		        if (fromBuilding != null) {
		            var storageAmount = (float) fromBuilding
		                .GetAmountOfStorageResource(transport.ResourceEntityType, (SlotType)GameManager.SlotTypeHighestBitMask);
		            var transportsFrom =
		                GetTransportsByFromEntityId(transport.ResourceEntityType, transport.FromId);
		            float amount = 0f;
                    for (var i=0; i<transportsFrom.Count; i++){
                        var tr = transportsFrom[i];
                        // Jobs whose worker already carries goods are skipped, so only units still
                        // to be picked up count against storage.
                        if (tr.Occupied && tr.OccupiedBy != null && ((Human) tr.OccupiedBy).IsCarryGoods()) {
                            continue;
                        }

                        // With a mask of 0, every job of the same type counts; otherwise only jobs
                        // whose slot type shares a bit with the mask count.
                        if (tr.ResourceEntityType == transport.ResourceEntityType && GameManager.SlotTypeHighestBitMask == 0) {
			                amount++;
			            }
			            else if (tr.ResourceEntityType == transport.ResourceEntityType && 
			                     GameManager.SlotTypeHighestBitMask != 0 && 
			                     GameManager.ContainsAny(tr.transportType, (SlotType)GameManager.SlotTypeHighestBitMask)) {
			                amount++;
			            }
			        }
		            // With storage 3 and 3 counted jobs, the new one is logged and dropped: it is
		            // neither added nor followed by a reset.
		            if (storageAmount <= amount)
		            {
		                Debug.LogError("Want to create from transport for building with no storage left for building " +
		                               fromBuilding + " (" + transport.ResourceEntityType + ")");
						return;
		            }
		        }
		    }
		}
        
		if (transport.ToEntityId != 0) {
			// Writes the shared static gameEntity; zeroing frameCount makes the next
			// GetTransportsByToEntityId call rebuild that target's list so it includes this job.
			GameManager.Entities.TryGetValue (transport.ToEntityId, out gameEntity);
			if (gameEntity != null){
				if (gameEntity.frameCount != 0) {
					Debug.Log("OK");
				}
				gameEntity.frameCount = 0;
			}
		}
		
		TransportList.Add(transport);
		// Passing false adds the job without notifying canSearchCallback.
		if (reset) {
			ResetCanSearch();
		}
	}

	public static void ResetCanSearch() {
		if (Instance.canSearchCallback != null) {
			Instance.canSearchCallback.Invoke();
		}
	}
	
	public static GameTransport GetTransportById(int id){
		for (int i=0; i < TransportList.Count; i++) {
			if(TransportList[i].TransportId == id) {
				return TransportList[i];
			}
		}
		return null;
	}
	
	/// <summary>
	/// Returns the first unoccupied building-sourced job in list order that matches source and
	/// type.
	/// </summary>
	public static GameTransport GetUnoccupiedTransportByFromId(int id, EntityType type){
		for (int i=0; i < TransportList.Count; i++) {
			if(TransportList[i].Occupied) {
				continue;
			}
			if(TransportList[i].FromId == id && TransportList[i].ResourceEntityType == type && !TransportList[i].fromGround) {
				return TransportList[i];
			}
		}
		return null;
	}

    public static GameTransport GetUnoccupiedTransportByGroundId(int id) {
        for (int i = 0; i < TransportList.Count; i++) {
            if(TransportList[i].Occupied) {
                continue;
            }
            if (TransportList[i].FromId == id && TransportList[i].fromGround) {
                return TransportList[i];
            }
        }
        return null;
    }

    public static int GetUnOccupiedTransportsByGroundId(int id) {
        var amount = 0;
        for (int i = 0; i < TransportList.Count; i++) {
			if(TransportList[i].FromId == id && TransportList[i].fromGround && !TransportList[i].Occupied) {
                amount++;
			}
        }
        return amount;
	}

	/// <summary>
	/// Collects at most amount unoccupied ground jobs first, then removes them, so the list is not
	/// changed while it is being scanned.
	/// </summary>
	public static void RemoveTransportsByGroundId(int id, int amount) {		
		tmpTransports.Clear();
		for (int i = 0; i < TransportList.Count; i++) {
			if(tmpTransports.Count >= amount){
				break;
			}
			
			if(TransportList[i].FromId == id && TransportList[i].fromGround && !TransportList[i].Occupied) {
				tmpTransports.Add(TransportList[i]);
			}
		}

		foreach(var tr in tmpTransports){
			// Each removal looks the job up again by id.
			RemoveTransportById(tr.TransportId);
		}
	}

    public static List<GameTransport> GetTransportsByGroundId(int id) {
	    tmpTransports.Clear();
        for (int i = 0; i < TransportList.Count; i++) {
            if (TransportList[i].FromId == id && TransportList[i].fromGround) {
                tmpTransports.Add(TransportList[i]);
            }
        }
        return tmpTransports;
    }

    public static GameTransport GetTransportByGroundId(int id) {
        for (int i = 0; i < TransportList.Count; i++) {
            if (TransportList[i].FromId == id && TransportList[i].fromGround) {
                return TransportList[i];
            }
        }
        return null;
    }

    public static int GetTransportsAmountByGroundId(int id) {
        int amount = 0;
        for (int i = 0; i < TransportList.Count; i++) {
			if(TransportList[i].FromId == id && TransportList[i].fromGround){
                amount++;
            }
		}
        return amount;
    }

    public static void SetTransportsPrioByGroundId(int id, int prio)   {
        for (int i = 0; i < TransportList.Count; i++) {
			if(TransportList[i].FromId == id && TransportList[i].fromGround) {
				TransportList[i].priority = prio;
            }
        }
    }
	
	/// <summary>
	/// Removes every unoccupied job with this FromId, ground or not, and does not call
	/// ResetCanSearch.
	/// </summary>
	public static void RemoveOpenTransportsByFromId(int fromEntity) {
		TransportList.RemoveAll(x => x.Occupied == false && x.FromId == fromEntity);
	}
	
	public static void RemoveTransportById(int id){
		var transport = GetTransportById(id);
		if (transport != null) {
			TransportList.Remove(transport);
		}
	}
	
	/// <summary>
	/// Empties the list without notifying canSearchCallback.
	/// </summary>
	public static void ClearList() {
		TransportList.Clear();
	}
	
	public static GameTransport GetTransportByFromId(int fromEntityId) {
		for (int i=0; i < TransportList.Count; i++) {
			if(TransportList[i].FromId == fromEntityId && !TransportList[i].fromGround) {
				return TransportList[i];
			}
		}
		return null;
	}

	public static List<GameTransport> GetTransportsByFromEntityId(int fromEntityId) {
		tmpTransports.Clear();
		for (int i=0; i < TransportList.Count; i++) {
			if(TransportList[i].FromId == fromEntityId) {
				tmpTransports.Add(TransportList[i]);
			}
		}
		return tmpTransports;
	}
	
	public static List<GameTransport> GetTransportsByFromEntityId(EntityType type, int fromEntityId, int toEntityId) {
		tmpTransports.Clear();
		for (int i=0; i < TransportList.Count; i++) {
			if(TransportList[i].ResourceEntityType == type && TransportList[i].FromId == fromEntityId && TransportList[i].ToEntityId == toEntityId) {
				tmpTransports.Add(TransportList[i]);
			}
		}
		return tmpTransports;
	}
	
	/// <summary>
	/// By default only jobs flagged isFromTransport count; pass false to include all jobs.
	/// </summary>
	public static List<GameTransport> GetTransportsByFromEntityId(EntityType type, int fromEntityId, bool isFromTransport = true) {
		tmpTransports.Clear();
		for (int i=0; i < TransportList.Count; i++) {
		    if (isFromTransport) {
		        if (!TransportList[i].isFromTransport)
		            continue;
		    }
			if(TransportList[i].ResourceEntityType == type && TransportList[i].FromId == fromEntityId) {
				tmpTransports.Add(TransportList[i]);
			}
		}
		return tmpTransports;
	}
	
	public static List<GameTransport> GetTransportsByToEntityId(int toEntityId) {
	    // Uses the shared static gameEntity; an unknown id returns the cleared shared scratch
	    // list.
	    GameManager.Entities.TryGetValue (toEntityId, out gameEntity);
		if (gameEntity == null) {
			tmpTransports.Clear();
			return tmpTransports;
		}
		
		// A second call in the same Unity frame returns the list cached on the entity, unless
		// AddTransport has zeroed frameCount in between.
		if (gameEntity.frameCount != 0 && gameEntity.frameCount == Time.frameCount) {
			return gameEntity.toEntityTransports;
		}

		gameEntity.toEntityTransports.Clear();	
        for (int i=0; i < TransportList.Count; i++) {
			if(TransportList[i].ToEntityId == toEntityId) {
				gameEntity.toEntityTransports.Add(TransportList[i]);
			}
		}	
		// Stamps the frame so later calls in this frame reuse the list.
		gameEntity.frameCount = Time.frameCount;
		return gameEntity.toEntityTransports;
	}
	
	public static List<GameTransport> GetTransportsByToAndFromEntityId(int entityId) {
		tmpTransports.Clear();
		for (int i=0; i < TransportList.Count; i++) {
			if(TransportList[i].ToEntityId == entityId || TransportList[i].FromId == entityId) {
				tmpTransports.Add(TransportList[i]);
			}
		}
		return tmpTransports;
	}
	
	/// <summary>
	/// Counts matching jobs whether or not they are occupied.
	/// </summary>
	public static int GetTransportAmountByToEntityId(EntityType type, int toEntityId) {
	    int count = 0;
		for (int i=0; i < TransportList.Count; i++) {
			if(TransportList[i].ResourceEntityType == type && TransportList[i].ToEntityId == toEntityId) {
				count++;
			}
		}
		return count;
	}
	
	public static int GetTransportAmountByFromEntityId(EntityType type, int fromEntityId) {
		int count = 0;
		for (int i=0; i < TransportList.Count; i++) {
			if(TransportList[i].ResourceEntityType == type && TransportList[i].FromId == fromEntityId) {
				count++;
			}
		}
		return count;
	}

    /// <summary>
    /// Like GetTransportAmountByFromEntityId, but skips jobs whose occupant, cast as a Human,
    /// already carries a resource.
    /// </summary>
    public static int GetUncarriedTransportAmountByFromEntityId(EntityType type, int fromEntityId) {
        int count = 0;
        for (int i = 0; i < TransportList.Count; i++) {
            if (TransportList[i].Occupied && TransportList[i].OccupiedBy != null &&
                ((Human)TransportList[i].OccupiedBy).HasCarryResource) {
                continue;
            }
            if (TransportList[i].ResourceEntityType == type && TransportList[i].FromId == fromEntityId) {
                count++;
            }
        }
        return count;
    }

	public static List<GameTransport> GetIncommingTransports(GameEntity entity) {
		tmpTransports.Clear();
		for (int i=0; i < TransportList.Count; i++) {
			if(TransportList[i].ToEntityId == entity.EntityId) {
				tmpTransports.Add(TransportList[i]);
			}
		}
		return tmpTransports;
	}
	
	public static List<GameTransport> GetOutgoingTransports(GameEntity entity) {
		tmpTransports.Clear();
		for (int i=0; i < TransportList.Count; i++) {
			if(TransportList[i].FromId == entity.EntityId) {
				tmpTransports.Add(TransportList[i]);
			}
		}
		return tmpTransports;
	}

	/// <summary>
	/// The new priority takes effect through GameTransportComparer, which puts higher priority
	/// first.
	/// </summary>
	public static void SetPriorityOnIncommingTransports(GameEntity toEntity, int prio) {
		for (int i=0; i < TransportList.Count; i++) {
			if(TransportList[i].ToEntityId == toEntity.EntityId) {
			    //Vorsicht, hier wird der Transport an sich verändert, nicht das mergedTransport eines Transports!
				TransportList[i].priority = prio;
			}
		}
	}
	
	/// <summary>
	/// Matches any job with this FromId, whether it comes from a building or from the ground.
	/// </summary>
	public static void SetPriorityOnOutgoingTransports(GameEntity fromEntity, int prio) {
		for (int i=0; i < TransportList.Count; i++) {
			if(TransportList[i].FromId == fromEntity.EntityId) {
				TransportList[i].priority = prio;
			}
		}
	}
}
