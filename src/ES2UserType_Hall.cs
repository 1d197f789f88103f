/*
 * Extends the Building serializer with a Hall's town data. This covers the city name, bandit and
 * animal event timers, territory size, crime, per-resource send orders and a production cap per
 * entity type. Write appends these after the base Building fields, and Read takes them back in the
 * same order. Read uses SaveGameGameVersion to skip fields that older saves lack, and it stops
 * early for saves without production caps.
 */
using UnityEngine;
using System.Collections.Generic;

// This is used internally by ES2 to manage Hall objects. *DO NOT DELETE*
// You can edit the Write and Read methods (e.g. to backup/restore more Hall properties) but it's recommended to always make a call to the base ones first.
public class ES2UserType_Hall : ES2UserType_Building
{
    public ES2UserType_Hall() : base() { }

    public override void Write(object obj, ES2Writer writer)
    {
		base.Write( obj, writer);
		Hall instance = (Hall)obj;
		writer.Write(instance.cityName);
		writer.Write(instance.banditCampsNearby);
		writer.Write(instance.lastBanditCampEvent);
		writer.Write(instance.banditCampCooldown);
		writer.Write(instance.lastAnimalEvent);
		writer.Write(instance.animalCooldown);
		writer.Write(instance.lastGunslingerSpawned);
		writer.Write(instance.territorySizeIdx);
		writer.Write(instance.armResidents);
		writer.Write(instance.Crime);
		// Each send order is written as its resource's entity type followed by seven values. Read
		// rebuilds a GameSendResource from that entity type, then sets the rest in the same order.
		writer.Write(instance.sendResources.Count);
		for (int i = 0; i < instance.sendResources.Count; i++)
		{
			writer.Write(instance.sendResources[i].ResourceType.entityType);
			writer.Write(instance.sendResources[i].SendAmount);
			writer.Write(instance.sendResources[i].sendForever);
			writer.Write(instance.sendResources[i].storageSlotIdx);
			writer.Write(instance.sendResources[i].uiSlotIdx);
			writer.Write(instance.sendResources[i].lastBuyResource);
			writer.Write(instance.sendResources[i].buyResource);
			writer.Write(instance.sendResources[i].pause);
		}
		writer.Write(instance.maxProduction.Count);
		foreach (KeyValuePair<EntityType, int> _maxProduction in instance.maxProduction)
		{
			writer.Write(_maxProduction.Key);
			writer.Write(_maxProduction.Value);
		}
    }	
	
    public override void Read(ES2Reader reader, object data)
    {
		base.Read(reader, data);
        Hall instance = (Hall)data;
		instance.cityName = reader.Read<string>();
		// For saves of version 4 or earlier, banditCampsNearby is not in the stream and keeps its
		// current value.
		if (LoadSaveManager.SaveGameGameVersion > 4)
		{
			instance.banditCampsNearby = reader.Read<int>();
		}
		instance.lastBanditCampEvent = reader.Read<float>();
		instance.banditCampCooldown = reader.Read<float>();
		// The animal timers are present only in saves after version 24.
		if (LoadSaveManager.SaveGameGameVersion > 24)
		{
			instance.lastAnimalEvent = reader.Read<float>();
			instance.animalCooldown = reader.Read<float>();
		}
		instance.lastGunslingerSpawned = reader.Read<float>();
		// Saves up to version 42 hold this float, so it is read to stay aligned and then reset to
		// 0.
		if (LoadSaveManager.SaveGameGameVersion <= 42)
		{
			instance.lastGunslingerSpawned = 0f;
		}
		if (LoadSaveManager.SaveGameGameVersion > 30)
		{
			instance.territorySizeIdx = reader.Read<int>();
		}
		if (LoadSaveManager.SaveGameGameVersion > 49)
		{
			instance.armResidents = reader.Read<bool>();
		}
		instance.Crime = reader.Read<float>();
		int sendCount = reader.Read<int>();
		for (int i = 0; i < sendCount; i++)
		{
			GameSendResource gameSendResource = new GameSendResource(reader.Read<EntityType>());
			gameSendResource.SendAmount = reader.Read<float>();
			gameSendResource.sendForever = reader.Read<bool>();
			gameSendResource.storageSlotIdx = reader.Read<int>();
			gameSendResource.uiSlotIdx = reader.Read<int>();
			gameSendResource.lastBuyResource = reader.Read<bool>();
			gameSendResource.buyResource = reader.Read<bool>();
			gameSendResource.pause = reader.Read<bool>();
			// Links each rebuilt send order back to the Hall that owns it.
			gameSendResource.cachedBuilding = instance;
			instance.sendResources.Add(gameSendResource);
		}
		// Saves up to version 47 carry no maxProduction block, so Read returns here instead of
		// reading further.
		if (LoadSaveManager.SaveGameGameVersion <= 47)
		{
			return;
		}
		// Clearing before adding makes loading replace the caps. A repeated key in the stream
		// would make Dictionary.Add throw.
		instance.maxProduction.Clear();
		int productionCount = reader.Read<int>();
		for (int j = 0; j < productionCount; j++)
		{
			EntityType key = reader.Read<EntityType>();
			int value = reader.Read<int>();
			instance.maxProduction.Add(key, value);
		}
    }
	
    public override object Read(ES2Reader reader)
    {
		Hall instance = ES2Type.GetOrCreate<Hall>();
		Read(reader, instance);
        return instance;
    }
}
