/*
 * Scene singleton holding the configured nature types. Awake publishes the instance to the static
 * field, and both static methods read that field, so they can only be used after Awake has run.
 */
using UnityEngine;
using PathologicalGames;

public class GameNatures : MonoBehaviour
{
    public NatureType[] natureTypes;

    /// <summary>
    /// singleton gameobjectof type GameNatures
    /// </summary>
    public static GameNatures gn;

    void Awake()
    {
        gn = this;
    }

    /// <summary>
    /// Linear search that returns the first type whose entity type matches, or null when none does.
    /// </summary>
    public static NatureType GetNatureTypeByEntityType(EntityType entityType)
    {
        foreach (NatureType iNatureType in gn.natureTypes)
        {
            if (iNatureType.entityType == entityType)
            {
                return iNatureType;
            }
        }
        return null;
    }

    public static Transform CreateNature(EntityType entityType, int templateIndex = -1)
    {
        NatureType nType = GetNatureTypeByEntityType(entityType);
        // An index of -1 or one at or past the end picks a random template. For example, with 3
        // templates an index of 5 becomes Random.Range(0, 3), which gives 0 to 2.
        templateIndex = templateIndex == -1 || templateIndex >= nType.templates.Length ? UnityEngine.Random.Range(0, nType.templates.Length) : templateIndex;
        GameEntityTypeTemplate t = nType.templates[templateIndex];
        // Spawns the template prefab from the PoolManager pool that the template names.
        Transform n = PoolManager.Pools[t.PrefabPoolName].Spawn(t.Prefab);
        return n;
    }
}
