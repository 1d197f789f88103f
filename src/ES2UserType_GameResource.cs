/*
 * Saves a GameResource to an ES2 stream as its entity type and then its amount, and rebuilds it
 * from those two values on load; the subclass handlers call these methods first and then append
 * their own fields.
 */
using UnityEngine;

public class ES2UserType_GameResource : ES2Type
{
    public ES2UserType_GameResource()
        : base(typeof(GameResource))
    {

    }

    public override void Write(object obj, ES2Writer writer)
    {
        GameResource gameResource = (GameResource)obj;

        if (gameResource.ResourceType == null)
        {
            writer.Write<EntityType>(EntityType.None);
        }
        else
        {
            writer.Write<EntityType>(gameResource.ResourceType.entityType);
        }

        writer.Write<float>(gameResource.Amount);
    }

    public override object Read(ES2Reader reader)
    {
        EntityType entityType = reader.Read<EntityType>();
        // The amount is read even when the type is None, so the reader always ends past both
        // values and any subclass fields that follow stay aligned; a None type, written for a
        // missing ResourceType, loads as null.
        float amount = reader.Read<float>();
        
        if (entityType == EntityType.None)
            return null;
        
        GameResource gameResource = new GameResource(entityType);
        gameResource.Amount = amount;

        return gameResource;
    }
}
