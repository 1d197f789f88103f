/*
 * Records which resource types have been produced and gives static access to the resource and food
 * type arrays set on one scene component. Awake stores the component in the static field gr, and
 * every static accessor except the produced-list methods reads through gr, so those fail until
 * Awake has run. When a type is first added to the produced list, population locks are checked
 * again.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameResources : MonoBehaviour
{
    /// <summary>
    /// Static, so it is shared by all callers and is cleared only by ResetProducedResources.
    /// </summary>
    public static List<ResourceType> producedResourceTypes = new List<ResourceType>();
    public ResourceType[] resourceTypes;
    public ResourceType[] food;
    public static GameResources gr;

    public static ResourceType[] Food { get { return gr.food; } }

    void Awake()
    {
        gr = this;
    }

    public static void ResetProducedResources()
    {
        producedResourceTypes.Clear();
    }

    public static void AddProducedResourceType(ResourceType type)
    {
        // Duplicates are ignored, so CheckPopulationLocks runs only the first time a type is
        // added.
        if (!(producedResourceTypes.Contains(type)))
        {
            producedResourceTypes.Add(type);

            GameCreatures.CheckPopulationLocks();
        }
    }
    public static void AddProducedResourceType(EntityType type)
    {
        // The lookup logs an error and returns null when nothing matches, and in that case the
        // list is left unchanged.
        ResourceType t = GetResourceTypeByEntityType(type);
        if (t != null)
        {
            AddProducedResourceType(t);
        }
    }

    /// <summary>
    /// Matches on each produced type's name field rather than on the object, so two distinct types
    /// with the same name both match.
    /// </summary>
    public static bool ResourceAlreadyProduced(string key)
    {
        for (int i = 0; i < producedResourceTypes.Count; i++)
        {
            if (producedResourceTypes[i].name == key)
            {
                return true;
            }
        }

        return false;
    }
    public static bool ResourceAlreadyProduced(ResourceType type)
    {
        for (int i = 0; i < producedResourceTypes.Count; i++)
        {
            if (producedResourceTypes[i] == type)
            {
                return true;
            }
        }

        return false;
    }
    /// <summary>
    /// Returns the first array entry with a matching entity type, or logs an error and returns
    /// null.
    /// </summary>
    public static ResourceType GetResourceTypeByEntityType(EntityType entityType)
    {
        foreach (ResourceType type in gr.resourceTypes)
        {
            if (type.entityType == entityType)
            {
                return type;
            }
        }

        Debug.LogError("No resource type '" + entityType + "' found in GameManager!");

        return null;
    }

    public static ResourceType[] GetAllTypes()
    {
        return gr.resourceTypes;
    }

    /// <summary>
    /// Compares by reference against the food array on gr.
    /// </summary>
    public static bool IsFood(ResourceType type)
    {
        for (int i = 0; i < Food.Length; i++)
        {
            if (Food[i] == type)
            {
                return true;
            }
        }

        return false;
    }
}
