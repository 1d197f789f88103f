/*
 * Holds an editor-mode flag, the entity, train-station and nature lists and a start-rail building
 * behind overridable properties, and answers lookups over the entity list by id or by type. The
 * list getters create an empty list when their field is null, so a read through a property returns
 * a list rather than null. The lookup and removal methods scan m_Entities directly in list order.
 */
using System.Collections.Generic;
using UnityEngine;

public class EventMethods : BaseClass
{
    private bool m_EditorMode;

    /// <summary>
    /// Shared result buffer for OnMessage_GetEntitiesByEntityType; each call clears it, so a caller
    /// that keeps the returned list sees its contents replaced by the next call.
    /// </summary>
    private List<GameEntity> tmpEntities = new List<GameEntity>();

    private List<GameEntity> m_Entities = new List<GameEntity>();

    private List<TrainStation> m_TrainStations;

    private List<Nature> m_NatureEntities;

    private Building m_startRail;

    protected virtual bool OnValue_EditorMode
    {
        get
        {
            return m_EditorMode;
        }
        set
        {
            m_EditorMode = value;
        }
    }
    protected virtual List<GameEntity> OnValue_Entities
    {
        get
        {
            if (m_Entities == null)
            {
                m_Entities = new List<GameEntity>();
            }
            return m_Entities;
        }
        set
        {
            m_Entities = value;
        }
    }

    protected virtual List<TrainStation> OnValue_TrainStations
    {
        get
        {
            if (m_TrainStations == null)
            {
                m_TrainStations = new List<TrainStation>();
            }
            return m_TrainStations;
        }
        set
        {
            m_TrainStations = value;
        }
    }

    protected virtual List<Nature> OnValue_NatureEntities
    {
        get
        {
            if (m_NatureEntities == null)
            {
                m_NatureEntities = new List<Nature>();
            }
            return m_NatureEntities;
        }
        set
        {
            m_NatureEntities = value;
        }
    }

    protected virtual Building OnValue_StartRail
    {
        get
        {
            return m_startRail;
        }
        set
        {
            m_startRail = value;
        }
    }

    /// <summary>
    /// Linear scan returning the first entity whose EntityId matches, or null when none does; with
    /// duplicate ids only the earliest in list order is found.
    /// </summary>
    protected virtual GameEntity OnMessage_GetEntityByEntityId(int entityId)
    {
        for (var entityIdx = 0; entityIdx < m_Entities.Count; entityIdx++)
        {
            if (m_Entities[entityIdx].EntityId == entityId)
                return m_Entities[entityIdx];
        }
        return null;
    }

    protected virtual void OnMessage_DespawnEntityByEntityId(int entityId)
    {
        for (var entityIdx = 0; entityIdx < m_Entities.Count; entityIdx++)
        {
            if (m_Entities[entityIdx].EntityId == entityId)
            {
                // Removes the matched entity from the list by reference; break then stops the
                // scan, so one call removes at most one entity even when ids repeat.
                m_Entities.Remove(m_Entities[entityIdx]);
                break;
            }
        }
    }

    protected virtual List<GameEntity> OnMessage_GetEntitiesByEntityType(EntityType type)
	{
		// Clearing first keeps the previous call's matches out of this result.
		tmpEntities.Clear();

		for (var entityIdx = 0; entityIdx < m_Entities.Count; entityIdx++)
		{
			if (m_Entities[entityIdx].entityType == type)
				tmpEntities.Add(m_Entities[entityIdx]);
		}

		return tmpEntities;
	}
}
