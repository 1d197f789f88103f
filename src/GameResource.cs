/*
 * Serializable pairing of a ResourceType with an amount; both typed constructors start the amount
 * at 0.
 */
using UnityEngine;

[System.Serializable]
public class GameResource
{
    public ResourceType ResourceType;
    public float Amount;

    public GameResource() { }

    public GameResource(EntityType entityType)
    {
        ResourceType = GameResources.GetResourceTypeByEntityType(entityType);
        Amount = 0;
    }

	public GameResource(ResourceType resType) {
		ResourceType = resType;
		Amount = 0;
	}
    
    public override string ToString()
    {
        // Returns an empty string instead of throwing when no type is set.
        if (this.ResourceType == null)
            return string.Empty;
        return this.ResourceType.ToString();
    }
}
