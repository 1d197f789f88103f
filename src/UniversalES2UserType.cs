/*
 * Defines ES2 custom types that write game objects value by value to an ES2Writer and rebuild them
 * from an ES2Reader in the same order. Reads check LoadSaveManager.SaveGameGameVersion and skip
 * values that older saves lack, leaving those fields at their defaults. Links to other objects are
 * stored as ids and resolved on load through GameBuildings.ById and LoadSaveManager.unitsLoaded,
 * so buildings and units have to be loaded before routes are read. Routes hold their posts inline,
 * and posts receive their route only after the route reader has built them.
 */
using System;
using System.Linq;
using UnityEngine;

public class ES2UserType_SimpleTransform : ES2Type
{
    /// <summary>
    /// Only position and rotation are stored.
    /// </summary>
    public ES2UserType_SimpleTransform() : base(typeof(ZenFulcrum.Track.SimpleTransform))
    {
    }

    public override void Write(System.Object obj, ES2Writer writer)
    {
        ZenFulcrum.Track.SimpleTransform dataToSave = (ZenFulcrum.Track.SimpleTransform)obj;
        writer.Write(dataToSave.position);
        writer.Write(dataToSave.rotation);
    }

    public override object Read(ES2Reader reader)
    {
        Vector3 position = reader.Read<Vector3>();
        Quaternion rotation = reader.Read<Quaternion>();
        ZenFulcrum.Track.SimpleTransform savedData = new ZenFulcrum.Track.SimpleTransform(position, rotation);
        return savedData;
    }
}

public class ES2UserType_GameTransport : ES2Type
{
    public ES2UserType_GameTransport() : base(typeof(GameTransport))
    {
    }

    public override void Write(System.Object obj, ES2Writer writer)
    {
        GameTransport dataToSave = (GameTransport)obj;
        // The order of these writes is the stored layout; Read consumes the same sequence and
        // skips any value that an older version did not write.
        writer.Write(dataToSave.createdBy);
        writer.Write(dataToSave.TransportId);
        writer.Write(dataToSave.TownId);
        writer.Write(dataToSave.FromId);
        writer.Write(dataToSave.ToEntityId);
        writer.Write(dataToSave.fromGround);
        writer.Write(dataToSave.isFromTransport);
        writer.Write(dataToSave.fromSlotIdx);
        writer.Write(dataToSave.toSlotIdx);
        writer.Write(dataToSave.ResourceEntityType);
        writer.Write(dataToSave.Amount);
        writer.Write(dataToSave.Occupied);
        writer.Write(dataToSave.occupiedById);
        writer.Write(dataToSave.Canceled);
        writer.Write(dataToSave.onlyTransportByInhabitant);
        writer.Write(dataToSave.createDistributionTransport);
        writer.Write(dataToSave.forDistribution);
        writer.Write(dataToSave.onlyFromDistributer);
        writer.Write(dataToSave.personalConsume);
        writer.Write(dataToSave.human);
        writer.Write(dataToSave.distanceToHuman);
        writer.Write(dataToSave.toEntityResScale);
        writer.Write(dataToSave.priority);
        writer.Write(dataToSave.fromPickupId);
        writer.Write(dataToSave.toPickupId);
        writer.Write(dataToSave.transportType);
        // A bool goes in front of the optional merged transport so that Read knows whether a
        // nested GameTransport follows.
        writer.Write(dataToSave.mergedTransport != null);
        if (dataToSave.mergedTransport != null)
            writer.Write(dataToSave.mergedTransport);
    }

    public override object Read(ES2Reader reader)
    {
        GameTransport savedData = new GameTransport();

        // Version gates: for example, a save at version 15 reads createdBy (>13) and Occupied
        // (>14) but not occupiedById (>15) or isFromTransport (>17), so those two keep the values
        // set by the GameTransport constructor.
        if(LoadSaveManager.SaveGameGameVersion > 13)
            savedData.createdBy = reader.Read<string>();
        savedData.TransportId = reader.Read<int>();
        savedData.TownId = reader.Read<int>();
        savedData.FromId = reader.Read<int>();
        savedData.ToEntityId = reader.Read<int>();
        savedData.fromGround = reader.Read<bool>();
        if(LoadSaveManager.SaveGameGameVersion > 17)
            savedData.isFromTransport = reader.Read<bool>();
        savedData.fromSlotIdx = reader.Read<int>();
        savedData.toSlotIdx = reader.Read<int>();
        savedData.ResourceEntityType = reader.Read<EntityType>();
        savedData.Amount = reader.Read<int>();
        if(LoadSaveManager.SaveGameGameVersion > 14)
            savedData.Occupied = reader.Read<bool>();
        if(LoadSaveManager.SaveGameGameVersion > 15)
            savedData.occupiedById = reader.Read<int>();
        savedData.Canceled = reader.Read<bool>();
        savedData.onlyTransportByInhabitant = reader.Read<bool>();
        savedData.createDistributionTransport = reader.Read<bool>();
        savedData.forDistribution = reader.Read<bool>();
        savedData.onlyFromDistributer = reader.Read<bool>();
        savedData.personalConsume = reader.Read<bool>();
        savedData.human = reader.Read<string>();
        savedData.distanceToHuman = reader.Read<float>();
        savedData.toEntityResScale = reader.Read<float>();
        savedData.priority = reader.Read<int>();
        savedData.fromPickupId = reader.Read<int>();
        savedData.toPickupId = reader.Read<int>();
        savedData.transportType = reader.Read<SlotType>();
        // Reads the presence flag written before the merged transport; when it is false nothing
        // more is read for this transport.
        var mergedTransport = reader.Read<bool>();
        if (mergedTransport)
            savedData.mergedTransport = reader.Read<GameTransport>();

        return savedData;
    }
}

public class ES2UserType_TransportRoutePost : ES2Type
{
	public ES2UserType_TransportRoutePost() : base(typeof(TransportRoutePost))
	{
	}
	
	public override void Write(System.Object obj, ES2Writer writer)
	{
		TransportRoutePost dataToSave = (TransportRoutePost)obj;
		// A missing trading post is stored as id 0, and on load that id is passed to
		// GameBuildings.ById unchanged.
		writer.Write(dataToSave.tradingPost != null ? dataToSave.tradingPost.EntityId : 0);
        // The count comes first so that Read knows how many seven-value resource records follow.
        writer.Write(dataToSave.transportResources.Count);
        for (var i = 0; i < dataToSave.transportResources.Count; i++)
        {
            writer.Write(dataToSave.transportResources[i].ResourceType.entityType);
            writer.Write(dataToSave.transportResources[i].Amount);
            writer.Write(dataToSave.transportResources[i].StorageAmount);
            writer.Write(dataToSave.transportResources[i].storageSlotIdx);
            writer.Write(dataToSave.transportResources[i].uiSlotIdx);
            writer.Write(dataToSave.transportResources[i].unloadResource);
            writer.Write(dataToSave.transportResources[i].lastUnloadResource);
        }
	}
	
	public override object Read(ES2Reader reader)
	{
	    var tradingPostId = reader.Read<int>();
	    var tradingPost = (Tradingpost) GameBuildings.ById(tradingPostId);
		// The post is claimed from the pool with a null route, and the TransportRoute reader
		// assigns the route after this method returns.
		TransportRoutePost savedData = GameUtils.ObjectPool.ListObjectPool<TransportRoutePost>.Claim().Initialize(tradingPost, null);
	    var resourceCount = reader.Read<int>();
	    for (var i = 0; i < resourceCount; i++)
	    {
	        var transRes = new GameTransportResource(reader.Read<EntityType>());
            transRes.Amount = reader.Read<float>();
            transRes.StorageAmount = reader.Read<float>();
            transRes.storageSlotIdx = reader.Read<int>();
            transRes.uiSlotIdx = reader.Read<int>();
            // Saves at version 20 or below have no unloadResource value, so the field keeps its
            // default and the next bool is read as lastUnloadResource.
            if(LoadSaveManager.SaveGameGameVersion > 20)
                transRes.unloadResource = reader.Read<bool>();
            transRes.lastUnloadResource = reader.Read<bool>();
            // Each restored resource points to the post's trading post, which is looked up only
            // once per post.
            transRes.cachedBuilding = tradingPost;
            savedData.transportResources.Add(transRes);
	    }
		return savedData;
	}
}

public class ES2UserType_TransportRoute : ES2Type
{
	public ES2UserType_TransportRoute() : base(typeof(TransportRoute))
	{
	}
	
	public override void Write(System.Object obj, ES2Writer writer)
    {
        TransportRoute dataToSave = (TransportRoute)obj;
        // Posts are written inline through the TransportRoutePost type, while wagons are stored
        // only by EntityId.
        writer.Write(dataToSave.routeName);
        writer.Write(dataToSave.posts.Count);
        for (var i = 0; i < dataToSave.posts.Count; i++)
        {
            writer.Write(dataToSave.posts[i]);
        }
        writer.Write(dataToSave.wagons.Count);
        for (var i = 0; i < dataToSave.wagons.Count; i++)
        {
            writer.Write(dataToSave.wagons[i].EntityId);
        }
	}
	
	public override object Read(ES2Reader reader)
	{
        TransportRoute savedData = new TransportRoute();
        savedData.routeName = reader.Read<string>();
	    var postsCount = reader.Read<int>();
	    for (var i = 0; i < postsCount; i++)
	    {
            TransportRoutePost post = reader.Read<TransportRoutePost>();
            // Sets the back-reference that the post reader left null.
            post.route = savedData;
	        savedData.posts.Add(post);
	    }
	    var wagonsCount = reader.Read<int>();
	    for (var i = 0; i < wagonsCount; i++)
	    {
	        var wagonId = reader.Read<int>();
	        // A wagon id missing from unitsLoaded is skipped, so the loaded route can hold fewer
	        // wagons than were saved.
	        var wagon = LoadSaveManager.unitsLoaded.ContainsKey(wagonId) ? (TransportWagon)LoadSaveManager.unitsLoaded[wagonId] : null;
	        if (wagon != null)
	            savedData.AddWagon(wagon);
	    }
        return savedData;
	}
}

public class ES2UserType_MapCenter : ES2Type
{
    public ES2UserType_MapCenter() : base(typeof(Assets.Map.Center))
    {
    }

    public override void Write(System.Object obj, ES2Writer writer)
    {
        Assets.Map.Center dataToSave = (Assets.Map.Center)obj;
        // Only the biome and the rotated corner array are stored.
        writer.Write(dataToSave.biome);
        writer.Write(dataToSave.rotatedCorners);
    }

    public override object Read(ES2Reader reader)
    {
        Assets.Map.Center savedData = new Assets.Map.Center();

        savedData.biome = reader.Read<Biome>();
        savedData.rotatedCorners = reader.ReadArray<Vector2>();

        return savedData;
    }
}

public class ES2UserType_NeedValue : ES2Type
{
    public ES2UserType_NeedValue() : base(typeof(NeedValue))
    {
    }

    public override void Write(System.Object obj, ES2Writer writer)
    {
        NeedValue dataToSave = (NeedValue)obj;
        // Both BuildingType and ResourceType are reduced to their EntityType, and any other
        // gameType is saved as EntityType.None.
        var entityType = EntityType.None;
        if (dataToSave.gameType is BuildingType)
            entityType = ((BuildingType) dataToSave.gameType).entityType;
        else if (dataToSave.gameType is ResourceType)
            entityType = ((ResourceType) dataToSave.gameType).entityType;
        writer.Write(entityType);
        writer.Write(dataToSave.name);
        writer.Write(dataToSave.Value);
        writer.Write(dataToSave.BufferTime);
    }

    public override object Read(ES2Reader reader)
    {
        var entityType = reader.Read<EntityType>();
        // Arguments are evaluated left to right, so the name is read from the stream here;
        // GetGameTypeFromEntityType then turns the stored EntityType back into a game type.
        NeedValue savedData = GameUtils.ObjectPool.ListObjectPool<NeedValue>.Claim().Initialize(reader.Read<string>(), GameManager.GetGameTypeFromEntityType(entityType));
        savedData.Value = reader.Read<float>();
        savedData.BufferTime = reader.Read<float>();

        return savedData;
    }
}


public class ES2UserType_OccupiedGameEntity : ES2Type
{
    public ES2UserType_OccupiedGameEntity() : base(typeof(OccupiedGameEntity))
    {
    }

    public override void Write(System.Object obj, ES2Writer writer)
    {
        OccupiedGameEntity dataToSave = (OccupiedGameEntity)obj;
        // Only the id is stored, and Read rebuilds the entity with a null second argument.
        writer.Write(dataToSave.entityId);
    }

    public override object Read(ES2Reader reader)
    {
        var savedData = GameUtils.ObjectPool.ListObjectPool<OccupiedGameEntity>.Claim().Initialize(reader.Read<int>(), null);

        return savedData;
    }
}

// Class and base class need special handling when serialized to a list
public class ES2UserType_SharedVariable : ES2Type
{
    /// <summary>
    /// The base type writes and reads nothing, and each subclass overrides Write and Read for its
    /// own Value.
    /// </summary>
    public ES2UserType_SharedVariable() : base(typeof(BehaviorDesigner.Runtime.SharedVariable)) { }

    public override void Write(System.Object obj, ES2Writer writer) { }
    public override object Read(ES2Reader reader)
    {
        // Returns a bare object, because the two-argument Read it calls consumes nothing from the
        // stream.
        object c = new object();
        Read(reader, c);
        return c;
    }

    public override void Read(ES2Reader reader, object c) { }
}

public class ES2UserType_SharedInt : ES2UserType_SharedVariable
{
    /// <summary>
    /// base() registers the SharedVariable type rather than SharedInt, so each subclass is bound to
    /// that same type.
    /// </summary>
    public ES2UserType_SharedInt() : base() { }

    public override void Write(System.Object obj, ES2Writer writer)
    {
        BehaviorDesigner.Runtime.SharedInt t = (BehaviorDesigner.Runtime.SharedInt)obj;
        writer.Write(t.Value);
    }

    public override object Read(ES2Reader reader)
    {
        BehaviorDesigner.Runtime.SharedInt t = new BehaviorDesigner.Runtime.SharedInt();
        // Only Value is restored, and every other field stays as the new SharedInt has it.
        t.Value = reader.Read<int>();
        return t;
    }
}

public class ES2UserType_SharedBool : ES2UserType_SharedVariable
{
    public ES2UserType_SharedBool() : base() { }

    public override void Write(System.Object obj, ES2Writer writer)
    {
        BehaviorDesigner.Runtime.SharedBool t = (BehaviorDesigner.Runtime.SharedBool)obj;
        writer.Write(t.Value);
    }

    public override object Read(ES2Reader reader)
    {
        BehaviorDesigner.Runtime.SharedBool t = new BehaviorDesigner.Runtime.SharedBool();
        // Reads back the single bool written by Write.
        t.Value = reader.Read<bool>();
        return t;
    }
}

public class ES2UserType_SharedString : ES2UserType_SharedVariable
{
    public ES2UserType_SharedString() : base() { }

    public override void Write(System.Object obj, ES2Writer writer)
    {
        BehaviorDesigner.Runtime.SharedString t = (BehaviorDesigner.Runtime.SharedString)obj;
        writer.Write(t.Value);
    }

    public override object Read(ES2Reader reader)
    {
        BehaviorDesigner.Runtime.SharedString t = new BehaviorDesigner.Runtime.SharedString();
        // Reads back the single string written by Write.
        t.Value = reader.Read<string>();
        return t;
    }
}
