/*
 * A scene singleton that holds the ObjectType catalog and a static registry from id to entity, and
 * that spawns entities from pooled templates. Awake sets Instance, which GetObjectTypeByEntityType
 * and therefore CreateObject depend on. Ground objects add themselves through AddObject when
 * placed and RemoveObject when despawned. Removal keeps the id key with a null value, which
 * FindObjectById and GetObjectCount treat as absent.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameObjects : MonoBehaviour
{
	public ObjectType[] objectTypes;
	public GroundObjectEvent[] groundObjects;

	/// <summary>
	/// Being static, the registry is shared by every instance and outlives a scene change; a new
	/// entity with an existing id replaces the old entry.
	/// </summary>
	public static Dictionary<int, GameEntity> Objects = new Dictionary<int, GameEntity> ();
    public static GameObjects Instance; 

    void Awake()
    {
		Instance = this;
    }

	/// <summary>
	/// A linear search over the catalog: the first type that matches wins, and null comes back when
	/// none does.
	/// </summary>
	public static ObjectType GetObjectTypeByEntityType(EntityType entityType)
	{
		foreach (ObjectType ot in Instance.objectTypes)
		{
			if (ot.entityType == entityType)
				return ot;
		}

		return null;
	}

	public static GameEntity FindObjectById (int id)
	{
        if (Objects.ContainsKey(id) && Objects[id] != null)
			return Objects [id];
        else
            return null;
	}

	public static int GetObjectCount ()
	{
		int count = 0;
		foreach (KeyValuePair<int, GameEntity> dict in Objects)
		{
			if (dict.Value != null)
				count++;
		}

		return count;
	}

	public static void AddObject (GameEntity entity)
	{
        if (Objects.ContainsKey(entity.EntityId))
            Objects[entity.EntityId] = entity;
        else
            Objects.Add(entity.EntityId, entity);
    }

	/// <summary>
	/// The key is kept with a null value rather than removed, so later lookups for this id return
	/// null.
	/// </summary>
	public static void RemoveObject (GameEntity entity)
	{
        if (Objects.ContainsKey(entity.EntityId))
            Objects[entity.EntityId] = null;
	}

    public static Transform CreateObject(EntityType entityType, int templateIndex = -1)
    {
		ObjectType ot = GetObjectTypeByEntityType (entityType);
		// An index of -1, or one past the end, picks a random template. With 3 templates, an index
		// of 5 picks a random one from 0 to 2.
		templateIndex = templateIndex == -1 || templateIndex  >= ot.templates.Length  ? Random.Range (0, ot.templates.Length) : templateIndex ;
		GameEntityTypeTemplate template = ot.templates [templateIndex];
		Transform t = PathologicalGames.PoolManager.Pools [template.PrefabPoolName].Spawn (template.Prefab);
        return t;
    }

    public static GroundObject CreateObject(EntityType entityType, Vector3 position, Quaternion rotation, int templateIndex = -1)
    {
        Transform t = CreateObject(entityType, templateIndex);
        t.position = position;
        t.rotation = rotation;
        GroundObject transformInfo = t.GetComponent<GroundObject>();
        // This stores the caller's index, not the one the inner call chose, so a randomly picked
        // template is recorded as -1 or as the out-of-range value.
        transformInfo.templateIndex = templateIndex;
        return transformInfo;
    }

    public static GroundObject CreateObject(EntityType entityType, Vector3 position, int templateIndex = -1)
    {
        Transform t = CreateObject(entityType, templateIndex);
        t.position = position;
        GroundObject transformInfo = t.GetComponent<GroundObject>();
        transformInfo.templateIndex = templateIndex;
        return transformInfo;
    }
}

/// <summary>
/// Settings for each ground object type, edited in the inspector: a check radius, the most
/// instances allowed within it, a building radius and a tag.
/// </summary>
[System.Serializable]
public class GroundObjectEvent 
{
    public ObjectType type;
    public float checkRadius;
    public int maxAmountInRadius;
    public float buildingRadius;
    public string tag;
}
