/*
 * Pooled reference to a game entity by id. The entity is resolved from GameManager on first access
 * and cached, unless one was passed to Initialize.
 */
using GameUtils.ObjectPool;
using UnityEngine;

public class OccupiedGameEntity : IPooledObject
{
    private GameEntity mEntity;
    public int entityId;

    public bool IsReleased { get; set; }
    public GameEntity entity
    {
        get
        {
            if (mEntity == null) 
            {
                mEntity = GameManager.GetEntityByEntityId(entityId);
            }
            return mEntity;
        }
    }

    public OccupiedGameEntity Initialize(int id, GameEntity entity = null)
    {
        entityId = id;
        mEntity = entity;
        return this;
    }

    public void OnEnterPool()
    {
        // Clears the id and the cached entity, so a reused instance never returns the previous
        // entity.
        entityId = 0;
        mEntity = null;
    }

    public override string ToString()
    {
        // Goes through the entity property, so it may first look the entity up by id.
        return entity.ToString();
    }
}
