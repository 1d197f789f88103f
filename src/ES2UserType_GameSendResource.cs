/*
 * Saves a GameSendResource as entity type, send amount and send-forever flag, and reads them back
 * in that order to rebuild it.
 */
using UnityEngine;

public class ES2UserType_GameSendResource : ES2Type {
    public ES2UserType_GameSendResource()
        : base(typeof(GameSendResource)) {

    }

    public override void Write(object obj, ES2Writer writer) {
        GameSendResource gameResource = (GameSendResource)obj;

        writer.Write<EntityType>(gameResource.ResourceType.entityType);
        writer.Write<float>(gameResource.SendAmount);
        writer.Write<bool>(gameResource.sendForever);
    }

    public override object Read(ES2Reader reader) {
        GameSendResource gameResource = new GameSendResource (reader.Read<EntityType> ());
        // The amount is stored as a float and truncated by the int cast on load, so 2.7 comes back
        // as 2.
        gameResource.SendAmount = (int)reader.Read<float>();
        gameResource.sendForever = reader.Read<bool>();

        return gameResource;
    }
}
