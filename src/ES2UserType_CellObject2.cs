/*
 * Saves and loads a CellObject2 through the ES2 serializer as a fixed sequence of fields. Read
 * must consume values in exactly the order Write emits them: the first eight feed Initialize on a
 * pooled object, and the rest are assigned afterwards. Write always emits every field. Read takes
 * the grow times only from saves newer than version 39, and the herd fields only from saves newer
 * than 41.
 */
using UnityEngine;
using GameUtils.ObjectPool;

public class ES2UserType_CellObject2 : ES2Type
{
    public ES2UserType_CellObject2()
        : base(typeof(CellObject2)) {}

    public override void Write(object obj, ES2Writer writer)
    {
        CellObject2 co = (CellObject2)obj;
        writer.Write(co.gameType.entityType);
        writer.Write(co.startFillAmount);
        writer.Write(co.templateIndex);
        writer.Write(co.SpawnPosition);
        writer.Write(co.SpawnRotation);
        writer.Write(co.biom);
        writer.Write(co.bake);
        writer.Write(co.placeWhenActive);
        // -1 stands for no spawned entity, and Read stores it as GameEntityId.
        writer.Write(co.gameEntity != null ? co.gameEntity.EntityId : -1);
        writer.Write(co.fillAmounts);
        writer.Write(co.ignoreVirtualCellCollider);
        writer.Write(co.disableDeactivation);
        writer.Write(co.growTime);
        writer.Write(co.CreationTime);
        writer.Write(co.lastGrowTime);
        writer.Write(co.maxHerdSize);
        writer.Write(co.currentHerdSize);
        // A null herd id is written as an empty string.
        writer.Write(!string.IsNullOrEmpty(co.herdId) ? co.herdId : string.Empty);
        writer.Write(co.isLeader);
    }

    public override object Read(ES2Reader reader)
    {
        var entityType = reader.Read<EntityType>();
        var startAmount = reader.Read<int>();
        var templateIndex = reader.Read<int>();
        var spawnPosition = reader.Read<Vector3>();
        var spawnRotation = reader.Read<Quaternion>();
        var biome = reader.Read<Biome>();
        var bake = reader.Read<bool>();
        var placeWhenActive = reader.Read<bool>();
        var gType = GameManager.GetGameTypeFromEntityType(entityType);

        var co = ListObjectPool<CellObject2>.Claim().Initialize(gType, startAmount, templateIndex, spawnPosition, spawnRotation, biome, bake, placeWhenActive);
        co.GameEntityId = reader.Read<int>();
        co.fillAmounts = reader.ReadArray<int>();
        co.ignoreVirtualCellCollider = reader.Read<bool>();
        co.disableDeactivation = reader.Read<bool>();
        // For example, a version 40 save carries the grow times but not the herd fields, which
        // keep whatever the pooled object holds after Initialize.
        if (LoadSaveManager.SaveGameGameVersion > 39)
        {
            co.growTime = reader.Read<float>();
            co.CreationTime = reader.Read<float>();
            co.lastGrowTime = reader.Read<float>();
        }
        if (LoadSaveManager.SaveGameGameVersion > 41)
        {
            co.maxHerdSize = reader.Read<int>();
            co.currentHerdSize = reader.Read<int>();
            co.herdId = reader.Read<string>();
            co.isLeader = reader.Read<bool>();
        }
        return co;
    }
}
