/*
 * Save and load handlers for the wagon family in the ES2 serializer, plus the fire wagon unit. The
 * handler classes form the chain GameEntity, Unit, Wagon, then one class per wagon kind. Each
 * Write and Read calls its base first, so a record holds base fields before subclass fields, and
 * Write and Read must keep the same order. Some fields are read only when
 * LoadSaveManager.SaveGameGameVersion is high enough, so older saves still load. FireWagon links
 * itself back to its fire station by entity id and runs the hose's water effect and sound.
 */
using System;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using PathologicalGames;
using UnityEngine;

public class ES2UserType_FireWagon : ES2UserType_Wagon
{
    public ES2UserType_FireWagon()
    {
    }

    public override void Write(object obj, ES2Writer writer)
    {
        base.Write(obj, writer);
        FireWagon fireWagon = (FireWagon)obj;
        // Ids are saved instead of references; OnPlaced turns buildingEntityId back into the
        // station.
        writer.Write<int>(fireWagon.buildingEntityId);
        writer.Write<int>(fireWagon.cityEntityId);
    }

    public override void Read(ES2Reader reader, object data)
    {
        base.Read(reader, data);
        FireWagon fireWagon = (FireWagon)data;
        fireWagon.buildingEntityId = reader.Read<int>();
        fireWagon.cityEntityId = reader.Read<int>();
    }

    /// <summary>
    /// GetOrCreate supplies the object and the two-argument Read fills it, so the field logic lives
    /// in one place; the other handlers follow the same pattern.
    /// </summary>
    public override object Read(ES2Reader reader)
    {
        FireWagon fireWagon = ES2Type.GetOrCreate<FireWagon>();
        this.Read(reader, fireWagon);
        return fireWagon;
    }
}

public class ES2UserType_SettlerWagon : ES2UserType_Wagon
{
    public ES2UserType_SettlerWagon()
    {
    }

    /// <summary>
    /// Adds no fields, so a settler wagon record is the plain wagon record.
    /// </summary>
    public override void Write(object obj, ES2Writer writer)
    {
        base.Write(obj, writer);
    }

    public override void Read(ES2Reader reader, object data)
    {
        base.Read(reader, data);
    }

    public override object Read(ES2Reader reader)
    {
        SettlerWagon settlerWagon = ES2Type.GetOrCreate<SettlerWagon>();
        this.Read(reader, settlerWagon);
        return settlerWagon;
    }
}

public class ES2UserType_TraderWagon : ES2UserType_Wagon
{
    public ES2UserType_TraderWagon()
    {
    }

    public override void Write(object obj, ES2Writer writer)
    {
        base.Write(obj, writer);
        TraderWagon traderWagon = (TraderWagon)obj;
        // The hall is saved by entity id, so toHall must be set when writing. On load,
        // GameBuildings.ById turns it back, and the cast expects the id to still name a Hall.
        writer.Write<int>(traderWagon.toHall.EntityId);
        writer.Write<bool>(traderWagon.wayBack);
    }

    public override void Read(ES2Reader reader, object data)
    {
        base.Read(reader, data);
        TraderWagon traderWagon = (TraderWagon)data;
        traderWagon.toHall = (Hall)GameBuildings.ById(reader.Read<int>());
        traderWagon.wayBack = reader.Read<bool>();
    }

    public override object Read(ES2Reader reader)
    {
        TraderWagon traderWagon = ES2Type.GetOrCreate<TraderWagon>();
        this.Read(reader, traderWagon);
        return traderWagon;
    }
}

public class ES2UserType_TransportWagon : ES2UserType_Wagon
{
    public ES2UserType_TransportWagon()
    {
    }

    public override void Write(object obj, ES2Writer writer)
    {
        base.Write(obj, writer);
        TransportWagon transportWagon = (TransportWagon)obj;
        // The slot count comes before the slots so Read knows how many to take.
        writer.Write<int>(transportWagon.storage.Count);
        using (List<StorageSlot>.Enumerator enumerator = transportWagon.storage.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                StorageSlot storageSlot = enumerator.Current;
                writer.Write<StorageSlot>(storageSlot);
            }
        }
        writer.Write<bool>(transportWagon.routeStarted);
        // The current post is saved as its index in the route's posts, and the flag tells Read
        // whether an index follows. A current post third in the route is saved as 2.
        bool hasCurrentPost = transportWagon.currentRoutePost != null && transportWagon.Route != null;
        writer.Write<bool>(hasCurrentPost);
        if (transportWagon.Route != null && hasCurrentPost)
        {
            writer.Write<int>(transportWagon.Route.posts.IndexOf(transportWagon.currentRoutePost));
        }
    }

    public override void Read(ES2Reader reader, object data)
    {
        base.Read(reader, data);
        TransportWagon transportWagon = (TransportWagon)data;
        // Saves at version 7 or below have no storage block, so nothing is read for it. Newer
        // saves give a count and then the slots, and each slot's resource items are rebuilt
        // through SetupResourceItems.
        if (LoadSaveManager.SaveGameGameVersion > 7)
        {
            int slotCount = reader.Read<int>();
            for (int i = 0; i < slotCount; i++)
            {
                StorageSlot storageSlot = reader.Read<StorageSlot>();
                transportWagon.storage.Add(storageSlot);
                transportWagon.SetupResourceItems(storageSlot);
            }
        }
        transportWagon.routeStarted = reader.Read<bool>();
        bool hasCurrentPost = reader.Read<bool>();
        if (hasCurrentPost)
        {
            int index = reader.Read<int>();
            // The index is always consumed so the stream stays aligned. If Route does not resolve
            // at this point, the current post stays null.
            transportWagon.currentRoutePost = ((transportWagon.Route == null) ? null : transportWagon.Route.posts[index]);
        }
    }

    public override object Read(ES2Reader reader)
    {
        TransportWagon transportWagon = ES2Type.GetOrCreate<TransportWagon>();
        this.Read(reader, transportWagon);
        return transportWagon;
    }
}

public class ES2UserType_Unit : ES2UserType_GameEntity
{
    public ES2UserType_Unit()
    {
    }

    public override void Write(object obj, ES2Writer writer)
    {
        base.Write(obj, writer);
        Unit unit = (Unit)obj;
        writer.Write<UnitStatus>(unit.status);
    }

    public override void Read(ES2Reader reader, object data)
    {
        base.Read(reader, data);
        Unit unit = (Unit)data;
        unit.status = reader.Read<UnitStatus>();
    }

    public override object Read(ES2Reader reader)
    {
        Unit unit = ES2Type.GetOrCreate<Unit>();
        this.Read(reader, unit);
        return unit;
    }
}

public class ES2UserType_Wagon : ES2UserType_Unit
{
    public ES2UserType_Wagon()
    {
    }

    public override void Write(object obj, ES2Writer writer)
    {
        base.Write(obj, writer);
        Wagon wagon = (Wagon)obj;
        // Axis and wagon body are saved separately, each as a position plus a rotation.
        writer.Write<Vector3>(wagon.WagonAxisPosition);
        writer.Write<Quaternion>(wagon.WagonAxisRotation);
        writer.Write<Vector3>(wagon.WagonWagonPosition);
        writer.Write<Quaternion>(wagon.WagonWagonRotation);
        writer.Write<bool>(wagon.startPathfinding.Value);
        writer.Write<Vector3>(wagon.targetPosition.Value);
    }

    public override void Read(ES2Reader reader, object data)
    {
        base.Read(reader, data);
        Wagon wagon = (Wagon)data;
        wagon.WagonAxisPosition = reader.Read<Vector3>();
        wagon.WagonAxisRotation = reader.Read<Quaternion>();
        wagon.WagonWagonPosition = reader.Read<Vector3>();
        wagon.WagonWagonRotation = reader.Read<Quaternion>();
        // Saves at version 8 or below hold no pathfinding flag or target, so both are left as they
        // are.
        if (LoadSaveManager.SaveGameGameVersion > 8)
        {
            wagon.startPathfinding.Value = reader.Read<bool>();
            wagon.targetPosition.Value = reader.Read<Vector3>();
        }
    }

    public override object Read(ES2Reader reader)
    {
        Wagon wagon = ES2Type.GetOrCreate<Wagon>();
        this.Read(reader, wagon);
        return wagon;
    }
}

public class FireWagon : Wagon
{
    public FireWagon()
    {
    }

    /// <summary>
    /// Stops any spray first. For a wagon restored from a save, it registers itself as its
    /// station's cart, by id and by reference, before the base placement runs.
    /// </summary>
    public override void OnPlaced()
    {
        this.SprayWater(false);
        if (this.loaded)
        {
            FireStation fireStation = (FireStation)GameBuildings.ById(this.buildingEntityId);
            fireStation.cartId = this.EntityId;
            fireStation.cart = this;
        }
        base.OnPlaced();
    }

    /// <summary>
    /// Looks the station up on every call, so the result follows the station's current park point.
    /// </summary>
    public Vector3 GetParkPosition()
    {
        return ((FireStation)GameBuildings.ById(this.buildingEntityId)).cartStandardPosition.position;
    }

    public FireStation GetFireStation()
    {
        return (FireStation)GameBuildings.ById(this.buildingEntityId);
    }

    /// <summary>
    /// Turns the hose in world space to face the target, with world up as its up direction.
    /// </summary>
    public void RotateHoseToPosition(Vector3 position)
    {
        Vector3 forward = position - this.hose.position;
        Quaternion rotation = Quaternion.LookRotation(forward, Vector3.up);
        this.hose.rotation = rotation;
    }

    /// <summary>
    /// Starts only when the firetruck sound group is not already playing, so repeated calls do not
    /// restart the sound or the particles. While that group plays, even from another wagon, this
    /// call starts nothing. Stopping affects only this hose's sound and particles.
    /// </summary>
    public void SprayWater(bool show)
    {
        if (show)
        {
            if (!MasterAudio.IsSoundGroupPlaying("firetruck"))
            {
                MasterAudio.PlaySound3DAtTransformAndForget("firetruck", this.hoseParticle.transform, 1f, null, 0f, null);
                this.hoseParticle.Play();
                return;
            }
        }
        else
        {
            MasterAudio.StopSoundGroupOfTransform(this.hoseParticle.transform, "firetruck");
            this.hoseParticle.Stop();
        }
    }

    /// <summary>
    /// Stops movement and this wagon's rolling sound, then returns the parent of axisTransform to
    /// the Units pool, without calling the base Despawn.
    /// </summary>
    public override void Despawn()
    {
        this.StopMoving();
        MasterAudio.StopSoundGroupOfTransform(this.axisTransform, "wagon1");
        PoolManager.Pools["Units"].Despawn(this.axisTransform.parent, string.Empty, true, true);
    }

    /// <summary>
    /// Entity id of the owning fire station; it is saved and used to find the station again.
    /// </summary>
    public int buildingEntityId;

    /// <summary>
    /// Saved and restored with the wagon.
    /// </summary>
    public int cityEntityId;

    public Transform hose;

    public ParticleSystem hoseParticle;
}
