/*
 * Saves and restores a Building's state for the ES2 save system, after the GameEntity serializer
 * handles the base fields. Write emits scalar fields, then jobs, home slots, connected entities,
 * work positions with their child objects, build-up resources, transport ids, counters and storage
 * slots, with each collection prefixed by its count. Read consumes the same sequence in the same
 * order. It uses LoadSaveManager.SaveGameGameVersion to skip or default fields that older saves
 * lack, so the stream stays aligned. Read(reader) obtains an instance via ES2Type.GetOrCreate and
 * fills it through Read(reader, data).
 */
using UnityEngine;
using System.Collections.Generic;
using System;

// This is used internally by ES2 to manage Building objects. *DO NOT DELETE*
// You can edit the Write and Read methods (e.g. to backup/restore more Building properties) but it's recommended to always make a call to the base ones first.
public class ES2UserType_Building : ES2UserType_GameEntity
{
    public ES2UserType_Building() : base() { }

    /// <summary>
    /// The order of these writes is the save format. Any field added here needs a matching read,
    /// behind a new version check, at the same position in Read.
    /// </summary>
    public override void Write(object obj, ES2Writer writer)
    {
		base.Write( obj, writer);
		Building instance = (Building)obj;
		writer.Write(instance.groundQuality);
		writer.Write(instance.HitPoints);
		writer.Write(instance.IsDestroyed);
		writer.Write(instance.wasOnFire);
		writer.Write(instance.IsOutOfService);
		writer.Write(instance.FireLevel);
		writer.Write(instance.productionEffectivity);
		writer.Write(instance.priority);
		writer.Write(instance.linkedMainBuildingEntityId);
		writer.Write(instance.canDelete);
		writer.Write(instance.productionIdx);
		writer.Write(instance.IsInUpgrade);
		// Each job is written as six values: its array index, its employee id, its relative
		// position and three flags. Read places them back by that stored index.
		writer.Write(instance.jobs.Length);
		foreach (HumanJob _jobs in instance.jobs)
		{
			writer.Write(Array.IndexOf(instance.jobs, _jobs));
			writer.Write(_jobs.employeeId);
			writer.Write(_jobs.relativePosition);
			writer.Write(_jobs.autoScan);
			writer.Write(_jobs.locked);
			writer.Write(_jobs.empty);
		}
		writer.Write(instance.inhabitants.Length);
		foreach (HomeSlot _inhabitants in instance.inhabitants)
		{
			writer.Write(Array.IndexOf(instance.inhabitants, _inhabitants));
			writer.Write(_inhabitants.humanId);
		}
		writer.Write(instance.connectedEntities.Count);
		for (int i = 0; i < instance.connectedEntities.Count; i++)
		{
			writer.Write(instance.connectedEntities[i]);
		}
		writer.Write(instance.workPositions.Length);
		foreach (BuildingWorkPosition _workPositions in instance.workPositions)
		{
			writer.Write(Array.IndexOf(instance.workPositions, _workPositions));
			writer.Write(_workPositions.loadStep);
			writer.Write(_workPositions.workStep);
			writer.Write(_workPositions.overallWorkStep);
			writer.Write(_workPositions.occupied);
			// Each work position carries its own nested count, followed by an index and an active
			// flag for each GameObject.
			writer.Write(_workPositions.objects.Length);
			foreach (GameObject _objects in _workPositions.objects)
			{
				writer.Write(Array.IndexOf(_workPositions.objects, _objects));
				writer.Write(_objects.activeInHierarchy);
			}
		}
		writer.Write(instance.buildUpResources.Count);
		foreach (KeyValuePair<EntityType, float> _buildUpResources in instance.buildUpResources)
		{
			writer.Write(_buildUpResources.Key);
			writer.Write(_buildUpResources.Value);
		}
		// Transport ids are written as one array, which Read takes with ReadArray only for saves
		// after version 52.
		writer.Write(instance.connectedTransports.ToArray());
		writer.Write(instance.humansInsideOccupied);
		writer.Write(instance.humansInside);
		writer.Write(instance.workersInside);
		writer.Write(instance.buildTicksDif);
		writer.Write(instance.buildTicksDone);
		writer.Write(instance.buildAtTime);
		writer.Write(instance.BuildUpOnce);
		writer.Write(instance.cResScale);
		writer.Write(instance.storage.Count);
		foreach (StorageSlot _storage in instance.storage)
		{
			writer.Write(_storage);
		}
    }	
	
    public override void Read(ES2Reader reader, object data)
    {
		// Base fields come first in the stream, so the base read must run before any Building
		// field is taken.
		base.Read(reader, data);
        Building instance = (Building)data;
		instance.groundQuality = reader.Read<int>();
		instance.HitPoints = reader.Read<int>();
		instance.IsDestroyed = reader.Read<bool>();
		instance.wasOnFire = reader.Read<bool>();
		instance.IsOutOfService = reader.Read<bool>();
		instance.FireLevel = reader.Read<float>();
		// Saves before version 12 stored an extra float here. Reading it keeps the following
		// fields aligned.
		if (LoadSaveManager.SaveGameGameVersion < 12)
		{
			instance.BurnedDownLevel = reader.Read<float>();
		}
		instance.productionEffectivity = reader.Read<float>();
		instance.priority = reader.Read<int>();
		instance.linkedMainBuildingEntityId = reader.Read<int>();
		instance.canDelete = reader.Read<bool>();
		// Each version gate reads a field only from saves that contain it. For example, a version
		// 40 save supplies productionIdx but not IsInUpgrade, which keeps its current value.
		if (LoadSaveManager.SaveGameGameVersion > 38)
		{
			instance.productionIdx = reader.Read<int>();
		}
		if (LoadSaveManager.SaveGameGameVersion > 45)
		{
			instance.IsInUpgrade = reader.Read<bool>();
		}
		int count = reader.Read<int>();
		for (int i = 0; i < count; i++)
		{
			int jobIndex = reader.Read<int>();
			int employeeId = reader.Read<int>();
			Vector3 relativePosition = reader.Read<Vector3>();
			// These defaults cover flags that older saves lack. For example, a version 50 save
			// yields index, id, position, autoScan and locked for each job, while empty stays
			// false and is never assigned.
			bool autoScan = false;
			bool locked = true;
			bool empty = false;
			if (LoadSaveManager.SaveGameGameVersion > 48)
			{
				autoScan = reader.Read<bool>();
				locked = reader.Read<bool>();
			}
			if (LoadSaveManager.SaveGameGameVersion > 51)
			{
				empty = reader.Read<bool>();
			}
			// Entries whose index is past the end of the jobs array are still read, which keeps
			// the stream aligned, but they are discarded.
			if (jobIndex < instance.jobs.Length)
			{
				instance.jobs[jobIndex].employeeId = employeeId;
				instance.jobs[jobIndex].relativePosition = relativePosition;
				// For saves up to version 48, the job's existing flags are left as they are rather
				// than overwritten with the defaults.
				if (LoadSaveManager.SaveGameGameVersion > 48)
				{
					instance.jobs[jobIndex].autoScan = autoScan;
					instance.jobs[jobIndex].locked = locked;
				}
				if (LoadSaveManager.SaveGameGameVersion > 51)
				{
					instance.jobs[jobIndex].empty = empty;
				}
			}
		}
		count = reader.Read<int>();
		for (int i = 0; i < count; i++)
		{
			int inhabitantIndex = reader.Read<int>();
			int humanId = reader.Read<int>();
			if (instance.inhabitants.Length > inhabitantIndex)
			{
				instance.inhabitants[inhabitantIndex].humanId = humanId;
			}
		}
		// Clearing first makes loading replace the list rather than append to it.
		instance.connectedEntities.Clear();
		int entityCount = reader.Read<int>();
		for (int i = 0; i < entityCount; i++)
		{
			OccupiedGameEntity entity = reader.Read<OccupiedGameEntity>();
			instance.connectedEntities.Add(entity);
		}
		count = reader.Read<int>();
		for (int i = 0; i < count; i++)
		{
			int positionIndex = reader.Read<int>();
			int loadStep = reader.Read<int>();
			int workStep = reader.Read<int>();
			int overallWorkStep = reader.Read<int>();
			bool occupied = reader.Read<bool>();
			if (instance.workPositions.Length > positionIndex)
			{
				instance.workPositions[positionIndex].loadStep = loadStep;
				instance.workPositions[positionIndex].workStep = workStep;
				instance.workPositions[positionIndex].overallWorkStep = overallWorkStep;
				instance.workPositions[positionIndex].occupied = occupied;
			}
			// The object count is read even when positionIndex is out of range, because those
			// entries still occupy the stream.
			int objectCount = reader.Read<int>();
			for (int j = 0; j < objectCount; j++)
			{
				int objectIndex = reader.Read<int>();
				bool activeInHierarchy = reader.Read<bool>();
				if (instance.workPositions.Length > positionIndex && instance.workPositions[positionIndex].objects.Length > objectIndex)
				{
					instance.workPositions[positionIndex].objects[objectIndex].SetActive(activeInHierarchy);
				}
			}
		}
		count = reader.Read<int>();
		instance.buildUpResources.Clear();
		for (int i = 0; i < count; i++)
		{
			// C# evaluates arguments left to right, so the key is read before the value, as Write
			// stored them. Dictionary.Add throws if a key repeats.
			instance.buildUpResources.Add(reader.Read<EntityType>(), reader.Read<float>());
		}
		if (LoadSaveManager.SaveGameGameVersion > 52)
		{
			instance.connectedTransports = new List<int>(reader.ReadArray<int>());
		}
		instance.humansInsideOccupied = reader.Read<int>();
		// Saves up to version 43 still hold this value, so it is read to advance the stream and
		// then reset to zero.
		if (LoadSaveManager.SaveGameGameVersion <= 43)
		{
			instance.humansInsideOccupied = 0;
		}
		instance.humansInside = reader.Read<int>();
		instance.workersInside = reader.Read<int>();
		instance.buildTicksDif = reader.Read<float>();
		instance.buildTicksDone = reader.Read<int>();
		instance.buildAtTime = reader.Read<float>();
		// Saves of version 6 or earlier lack BuildUpOnce, so it keeps its current value.
		if (LoadSaveManager.SaveGameGameVersion > 6)
		{
			instance.BuildUpOnce = reader.Read<bool>();
		}
		instance.cResScale = reader.Read<float>();
		count = reader.Read<int>();
		for (int i = 0; i < count; i++)
		{
			StorageSlot slot = reader.Read<StorageSlot>();
			// For a Warehouse loaded from a save up to version 53, each slot's type is replaced
			// with its resource's default slot type before the slot is added.
			if (LoadSaveManager.SaveGameGameVersion <= 53 && instance is Warehouse)
			{
				slot.slotType = slot.ResourceType.defaultSlotType;
			}
			instance.storage.Add(slot);
			instance.SetupResourceItems(slot);
		}
    }
	
    public override object Read(ES2Reader reader)
    {
		// GetOrCreate supplies the instance, which the two-argument Read then fills.
		Building instance = ES2Type.GetOrCreate<Building>();
		Read(reader, instance);
        return instance;
    }
}
