/*
 * Extends the GameResource save format for GroundResource. After the base type and amount, it
 * writes the ground and town ids, position, rotation angle, the amount a second time, and the
 * work-stack and party-area flags. Read lets the base handler consume the type and amount, then
 * reads the same fields in order. It reads the party-area flag only for saves whose game version
 * is above 54.
 */
using UnityEngine;

public class ES2UserType_GroundResource : ES2UserType_GameResource
{
    public ES2UserType_GroundResource()
        : base() {}

    public override void Write(object obj, ES2Writer writer)
    {
        base.Write(obj, writer);

        GroundResource groundResource = (GroundResource)obj;

        writer.Write<int>(groundResource.groundId);
        writer.Write<int>(groundResource.townId);
        writer.Write<Vector3>(groundResource.groundPosition);
        writer.Write<float>(groundResource.groundRotationAngle);
        writer.Write<float>(groundResource.Amount);
        writer.Write<bool>(groundResource.workStack);
        writer.Write<bool>(groundResource.isInPartyArea);
    }
    
    public override object Read(ES2Reader reader)
    {
        // A null here means the saved entity type was None.
        GameResource gameResource = (GameResource)base.Read(reader);

        if(gameResource == null)
        {
            // No resource type was saved; consume the remaining fields to keep the stream aligned.
            reader.Read<int>();
            reader.Read<int>();
            reader.Read<Vector3>();
            reader.Read<float>();
            reader.Read<float>();
            reader.Read<bool>();
            // Saves of version 54 or below hold no party-area flag, so reading one would consume
            // bytes of the next record.
            if(LoadSaveManager.SaveGameGameVersion > 54)
                reader.Read<bool>();
            return null;
        }
        
        GroundResource groundResource = new GroundResource(gameResource.ResourceType.entityType);

        groundResource.groundId = reader.Read<int>();
        groundResource.townId = reader.Read<int>();
        groundResource.groundPosition = reader.Read<Vector3>();
        groundResource.groundRotationAngle = reader.Read<float>();
        // The amount kept is this second copy; the value read by the base handler is not carried
        // over to the new object.
        groundResource.Amount = reader.Read<float>();
        groundResource.workStack = reader.Read<bool>();

        if(LoadSaveManager.SaveGameGameVersion > 54)
            groundResource.isInPartyArea = reader.Read<bool>();

        return groundResource;
    }
}
