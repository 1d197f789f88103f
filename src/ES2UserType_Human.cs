/*
 * Saves and loads a Human by writing its fields to an ES2Writer and reading them back from an
 * ES2Reader, after the Creature base fields. Write always emits every field in a fixed order. Read
 * consumes them in that same order, but skips fields that older saves lack, judged by
 * LoadSaveManager.SaveGameGameVersion. Links to other objects are stored as IDs, with 0 standing
 * for none. On load, those IDs are turned back into objects through
 * LoadSaveManager.GetLoadedCreature, GameBuildings.ById, GameManager.GetEntityByEntityId or
 * GameTransports.GetTransportById, so the objects they name must already be loaded. After reading,
 * a dead human whose animator has no bool parameter set gets the "dyingwithoutshot" bool.
 */
using UnityEngine;
public class ES2UserType_Human : ES2UserType_Creature
{
    public override void Write(object obj, ES2Writer writer)
    {
        // The base Creature fields come first in the stream, and Read calls base.Read first to
        // stay aligned with them.
        base.Write(obj, writer);
        Human human = (Human)obj;
        // Read consumes these values in exactly this order and type. A new field must be written
        // and read at the same position, with a version check in Read, so that older saves without
        // it still load.
        writer.Write(human.upgradeTimer);
        writer.Write(human.PopulationType);
        writer.Write(human.joblessTime);
        writer.Write(human.lastFreeTime);
        writer.Write(human.entersTown);
        writer.Write(human.timeInTown);
        writer.Write(human.leavesTown);
        writer.Write(human.leavesTownRunning);

        writer.Write(human.humanName);
        writer.Write(human.sex);
        writer.Write(human.stance);

        writer.Write(human.IsRaging);
        writer.Write(human.rageAttackDelay);
        writer.Write(human.rageAttackDelayTime);

        writer.Write(human.banditType);

        // Only the Value is stored. Read puts it into isPlayerControlledSer, and does so only for
        // saves newer than version 1.
        writer.Write(human.isPlayerControlled.Value);

        // Object links are stored as entity IDs, with 0 in place of null. Read skips the lookup
        // whenever it reads 0.
        writer.Write((human.banditLeader != null) ? human.banditLeader.EntityId : 0);   // banditLeaderEntityId

        // The count goes before the IDs so Read knows how many ints follow.
        writer.Write(human.banditMembers.Count);
        for (int i = 0; i < human.banditMembers.Count; i++)
        {
            writer.Write(human.banditMembers[i].EntityId);   // memberEntityId
        }
        writer.Write(human.banditEventTimer);

        writer.Write(human.banditCampEntityId);

        writer.Write((human.banditAttackTown != null) ? human.banditAttackTown.EntityId : 0);   // townAttackEntityId

        writer.Write(human.dedicatedEntityId);

        writer.Write(human.partyId);
        writer.Write(human.GaveUp);
        writer.Write(human.GaveUpTime);
        writer.Write(human.disease);
        writer.Write(human.diseaseImmunity);
        writer.Write(human.criminalActivity);
        writer.Write(human.crimeDone);
        writer.Write(human.inCustody);
        writer.Write(human.Hang);
        writer.Write(human.gibbetEntityId);
        writer.Write(human.wantedLevel);
        writer.Write(human.bountyCollected);
        writer.Write(human.HasColt);
        writer.Write(human.HasRifle);
        writer.Write(human.IsLookingForColt);
        writer.Write(human.IsLookingForRifle);
        writer.Write(human.TryUnequip);

        // Only needsList is written. Read rebuilds both needs and needsList from these entries.
        writer.Write(human.needsList.Count);
        for (int i = 0; i < human.needsList.Count; i++)
        {
            writer.Write(human.needsList[i]);
        }

        writer.Write(human.influences.Count);
        for (int i = 0; i < human.influences.Count; i++)
        {
            writer.Write(human.influences[i]);
        }

        writer.Write(human.InCover);
        writer.Write(human.isInside);
        writer.Write(human.isInsideFrontDoor);
        writer.Write((human.insideBuilding != null) ? human.insideBuilding.EntityId : 0);         // insideBuildingEntityId
        writer.Write((human.insideFrontDoorBuilding != null) ? human.insideFrontDoorBuilding.EntityId : 0);         // insideFrontDoorBuildingEntityId

        writer.Write(human.deathTime);

        writer.Write(human.deathReason);

        writer.Write(human.statusTime);
        writer.Write(human.isAttacked);
        writer.Write(human.isWorking);
        writer.Write(human.isInWaitingArea);
        writer.Write(human.hired);
        writer.Write(human.firedAtTime);
        writer.Write(human.SleepTimeStart);
        writer.Write(human.SleepTimeEnd);
        // A work position is saved as two ints: the owning building's ID here, then its index in
        // that building's workPositions. Both ints are always written, as 0 when there is no
        // position.
        if (human.occupieWorkPosition != null && human.occupieWorkPosition.entity != null)
            writer.Write(human.occupieWorkPosition.entity.EntityId);
        else
            writer.Write(0);
        // IndexOf gives -1 when the position is not in the array, and Read rejects negative
        // indices. Example: the third slot is written as 2 and restored as
        // building.workPositions[2].
        if (human.occupieWorkPosition != null && human.occupieWorkPosition.entity != null)
            writer.Write(System.Array.IndexOf(human.occupieWorkPosition.entity.workPositions, human.occupieWorkPosition));
        else
            writer.Write(0);
        if (human.occupiePosition != null && human.occupiePosition.entity != null)
            writer.Write(human.occupiePosition.entity.EntityId);
        else
            writer.Write(0);
        // This uses the same ID-plus-index scheme, but against the occupiePositions array of any
        // entity, not only buildings.
        if (human.occupiePosition != null && human.occupiePosition.entity != null)
            writer.Write(System.Array.IndexOf(human.occupiePosition.entity.occupiePositions, human.occupiePosition));
        else
            writer.Write(0);
        // This is the ID of whoever occupies the position, or 0 when nobody does. Read turns 0
        // into the human itself.
        if (human.occupiePosition != null && human.occupiePosition.entity != null && human.occupiePosition.OccupiedByEntity != null)
            writer.Write(human.occupiePosition.OccupiedByEntity.EntityId);             // occupiePositionByEntityEntityId
        else
            writer.Write(0);

        writer.Write(human.occupiedEntities.Count);
        for (int i = 0; i < human.occupiedEntities.Count; i++)
        {
            writer.Write(human.occupiedEntities[i]);
        }

        writer.Write((human.occupiedInsideBuilding != null) ? human.occupiedInsideBuilding.EntityId : 0);         // occupiedInsideBuildingEntityId
        writer.Write(human.workPosition);
        writer.Write(human.HasCarryResource);
        // carryResource is written only when the flag is true. Read reads the flag first to know
        // whether the resource follows.
        if (human.HasCarryResource)
            writer.Write(human.carryResource);
        writer.Write(human.cash);

        writer.Write(human.Job);
        writer.Write(human.jobArea);
        writer.Write(human.currentJobItem);

        // hired appears twice in the stream, and Read consumes both copies. Dropping either write
        // would shift every later field.
        writer.Write(human.hired);

        // Transports are identified by TransportId rather than by an entity ID, with 0 meaning no
        // transport.
        writer.Write(human.currentTransport != null ? human.currentTransport.TransportId : 0);

        writer.Write((human.onFireBuilding != null) ? human.onFireBuilding.EntityId : 0);  // onFireBuildingEntityId
        writer.Write(human.homeTownEntityId);
        writer.Write((human.horse != null) ? human.horse.EntityId : 0);             // horseEntityId
        writer.Write(human.isOnHorse);
        writer.Write(human.keepOnHorse);

        writer.Write((human.stopCrimeHuman != null) ? human.stopCrimeHuman.EntityId : 0);             // stopCrimeHumanEntityId
        writer.Write((human.stopCrimeBuilding != null) ? human.stopCrimeBuilding.EntityId : 0);             // stopCrimeBuildingEntityId

        writer.Write(human.escortedToCell);

        writer.Write((human.toGibbetHuman != null) ? human.toGibbetHuman.EntityId : 0);             // toGibbetHumanEntityId
        writer.Write((human.toGibbetBuilding != null) ? human.toGibbetBuilding.EntityId : 0);             // toGibbetBuildingEntityId

        writer.Write(human.escortedToGibbet);
        writer.Write(human.isAtGibbet);
        writer.Write(human.escortingPrisoner);
        writer.Write((human.arrestHuman != null) ? human.arrestHuman.EntityId : 0);             // arrestHumanEntityId
        writer.Write((human.arrestedFrom != null) ? human.arrestedFrom.EntityId : 0);            // arrestedFromEntityId
        writer.Write(human.inPrison);

        writer.Write((human.targetEntity != null) ? human.targetEntity.EntityId : 0);             // targetEntityEntityId
        writer.Write(human.actionToDo);
        writer.Write(human.actionToDoDoubleClick);
        writer.Write(human.targetPositionPCSer);
    }

    public override void Read(ES2Reader reader, object data)
    {
        // The base fields are read before anything else, mirroring Write.
        base.Read(reader, data);
        Human human = (Human)data;
        // Each version check skips a field that saves at or below that version do not contain, and
        // the object keeps its current value. Example: a version-16 save skips upgradeTimer and
        // PopulationType, but since 16 is above 12 it still reads joblessTime.
        if (LoadSaveManager.SaveGameGameVersion > 16)
        {
            human.upgradeTimer = reader.Read<float>();
            human.PopulationType = reader.Read<PopulationType>();
        }
        if (LoadSaveManager.SaveGameGameVersion > 12)
            human.joblessTime = reader.Read<float>();
        human.lastFreeTime = reader.Read<bool>();   // lastFreeTime
        human.entersTown = reader.Read<bool>();   // entersTown
        human.timeInTown = reader.Read<float>();   // timeInTown
        human.leavesTown = reader.Read<bool>();   // leavesTown
        human.leavesTownRunning = reader.Read<bool>();   // leavesTownRunning

        human.humanName = reader.Read<string>();
        human.sex = reader.Read<HumanSex>();
        human.stance = reader.Read<HumanStance>();

        human.IsRaging = reader.Read<bool>();
        human.rageAttackDelay = reader.Read<float>();
        human.rageAttackDelayTime = reader.Read<float>();

        human.banditType = reader.Read<BanditEventType>();
        if (LoadSaveManager.SaveGameGameVersion > 1)
            human.isPlayerControlledSer = reader.Read<bool>();

        // A nonzero ID that GetLoadedCreature cannot resolve leaves banditLeader as it was. The
        // explicit cast to Human throws if the resolved creature is some other type.
        int banditLeaderEntityId = reader.Read<int>();
        if (banditLeaderEntityId != 0)
        {
            Creature banditLeaderCreature = LoadSaveManager.GetLoadedCreature(banditLeaderEntityId);
            if (banditLeaderCreature != null)
                human.banditLeader = (Human)banditLeaderCreature;

        }
        // The list is cleared so the loaded members replace any existing ones. IDs that fail to
        // resolve are dropped, so the list can end up shorter than memberCount.
        human.banditMembers.Clear();
        int memberCount = reader.Read<int>();
        for (int i = 0; i < memberCount; i++)
        {
            int memberEntityId = reader.Read<int>();   // memberEntityId
            Creature memberCreature = LoadSaveManager.GetLoadedCreature(memberEntityId);
            if (memberCreature != null)
                human.banditMembers.Add((Human)memberCreature);
        }
        human.banditEventTimer = reader.Read<float>();


        if (LoadSaveManager.SaveGameGameVersion > 9)
        {
            human.banditCampEntityId = reader.Read<int>();
        }

        // The ById result is cast to Hall without a null check, so a building that is not found
        // sets banditAttackTown to null.
        int townAttackEntityId = reader.Read<int>();
        if (townAttackEntityId != 0)
        {
            human.banditAttackTown = (Hall)GameBuildings.ById(townAttackEntityId);
        }

        if (LoadSaveManager.SaveGameGameVersion > 33)
        {
            human.dedicatedEntityId = reader.Read<int>();
        }
        human.partyId = reader.Read<int>();
        human.GaveUp = reader.Read<bool>();
        human.GaveUpTime = reader.Read<float>();
        human.disease = reader.Read<HumanDiseaseType>();
        human.diseaseImmunity = reader.Read<float>();
        human.criminalActivity = reader.Read<CriminalActivity>();
        human.crimeDone = reader.Read<bool>();
        human.inCustody = reader.Read<bool>();
        human.Hang = reader.Read<bool>();
        human.gibbetEntityId = reader.Read<int>();
        human.wantedLevel = reader.Read<int>();
        human.bountyCollected = reader.Read<bool>();
        human.HasColt = reader.Read<bool>();
        human.HasRifle = reader.Read<bool>();
        human.IsLookingForColt = reader.Read<bool>();
        human.IsLookingForRifle = reader.Read<bool>();
        human.TryUnequip = reader.Read<bool>();

        // needs is keyed by each entry's name, while needsList keeps the saved order. Both are
        // cleared so that loading replaces their earlier contents.
        human.needs.Clear();
        human.needsList.Clear();
        int needsCount = reader.Read<int>();
        for (int i = 0; i < needsCount; i++)
        {
            NeedValue list = reader.Read<NeedValue>();
            human.needs.Add(list.name, list);
            human.needsList.Add(list);
        }

        human.influences.Clear();
        int influenceCount = reader.Read<int>();
        for (int i = 0; i < influenceCount; i++)
        {
            GameInfluence list = reader.Read<GameInfluence>();
            human.influences.Add(list);
        }

        human.InCover = reader.Read<bool>();
        human.isInside = reader.Read<bool>();
        human.isInsideFrontDoor = reader.Read<bool>();
        // Both IDs are read before either one is resolved, which matches the write order.
        int insideBuildingEntityId = reader.Read<int>();
        int insideFrontDoorBuildingEntityId = reader.Read<int>();
        if (insideBuildingEntityId != 0)
        {
            human.insideBuilding = GameBuildings.ById(insideBuildingEntityId);
        }
        if (insideFrontDoorBuildingEntityId != 0)
        {
            human.insideFrontDoorBuilding = GameBuildings.ById(insideFrontDoorBuildingEntityId);
        }
        human.deathTime = reader.Read<float>();

        if (LoadSaveManager.SaveGameGameVersion > 35)
            human.deathReason = reader.Read<DeathReason>();

        if (LoadSaveManager.SaveGameGameVersion > 26)
            human.statusTime = reader.Read<float>();

        human.isAttacked = reader.Read<bool>();
        human.isWorking = reader.Read<bool>();
        human.isInWaitingArea = reader.Read<bool>();
        human.hired = reader.Read<bool>();
        human.firedAtTime = reader.Read<float>();
        human.SleepTimeStart = reader.Read<int>();
        human.SleepTimeEnd = reader.Read<int>();

        // Both ints are always present in the stream, even when the entity ID is 0 and the index
        // goes unused.
        int occupiePosEntityEntityId = reader.Read<int>();
        int occupiePosEntityPositionId = reader.Read<int>();

        if (occupiePosEntityEntityId != 0)
        {
            Building building = GameBuildings.ById(occupiePosEntityEntityId);
            if (building != null)
            {
                // The range check drops a -1 from IndexOf or an index past the array end. For
                // example, with Length 3, index 3 is rejected and occupieWorkPosition keeps its
                // current value.
                if (occupiePosEntityPositionId >= 0 && building.workPositions.Length > occupiePosEntityPositionId)
                {
                    human.occupieWorkPosition = building.workPositions[occupiePosEntityPositionId];
                    // Restores the link from the position back to this human.
                    human.occupieWorkPosition.occupiedBy = human;
                }
            }
        }
        // occupiePosition done below.
        human.occupiePosition = null;

        int occupiePosEntityEntityId2 = reader.Read<int>();
        int occupiePosEntityPositionId2 = reader.Read<int>();
        int occupiePositionByEntityEntityId = 0;
        // Saves at or below version 27 have no occupier ID, so it stays 0 and the human is taken
        // as the occupier.
        if (LoadSaveManager.SaveGameGameVersion > 27)
            occupiePositionByEntityEntityId = reader.Read<int>();
        if (occupiePosEntityEntityId2 != 0)
        {
            // GameManager is used here because occupiePositions can belong to any entity, not only
            // to buildings.
            GameEntity entity = GameManager.GetEntityByEntityId(occupiePosEntityEntityId2);
            if (entity != null && occupiePosEntityPositionId2 >= 0 && entity.occupiePositions.Length > occupiePosEntityPositionId2)
            {
                // Like the work position, this index is range checked above.
                human.occupiePosition = entity.occupiePositions[occupiePosEntityPositionId2];
                if (occupiePositionByEntityEntityId == 0)
                {
                    human.occupiePosition.OccupiedByEntity = human;
                }
                else
                {
                    human.occupiePosition.OccupiedByEntity = LoadSaveManager.GetLoadedCreature(occupiePositionByEntityEntityId);
                }
            }
        }

        human.occupiedEntities.Clear();
        int occupiedEntityCount = reader.Read<int>();
        for (int i = 0; i < occupiedEntityCount; i++)
        {
            // Each OccupiedGameEntity is read through its own ES2 type, in the saved order.
            OccupiedGameEntity og = reader.Read<OccupiedGameEntity>();
            human.occupiedEntities.Add(og);
        }

        int occupiedInsideBuildingEntityId = reader.Read<int>();

        // Unlike most links, this ID goes to ById even when it is 0, and the result is assigned
        // without a check. onFireBuilding below is handled the same way.
        human.occupiedInsideBuilding = GameBuildings.ById(occupiedInsideBuildingEntityId);

        human.workPosition = reader.Read<int>();
        // The flag is read first because the resource follows only when Write found one.
        bool hasCarryResource = reader.Read<bool>();   // hasCarryResource
        if (hasCarryResource)
            human.carryResource = reader.Read<GameResource>();
        if (LoadSaveManager.SaveGameGameVersion > 2)
            human.cash = reader.Read<int>();   // cash

        human.Job = reader.Read<JobType>();
        if (LoadSaveManager.SaveGameGameVersion > 1)
            human.jobArea = reader.Read<Vector3>();
        human.currentJobItem = reader.Read<JobItem>();

        // This is the second copy of hired, and it overwrites the value read earlier.
        human.hired = reader.Read<bool>();

        int currentTransportTransportId = reader.Read<int>();
        // An ID of 0 clears currentTransport instead of keeping a previous value.
        human.currentTransport = currentTransportTransportId == 0 ? null : GameTransports.GetTransportById(currentTransportTransportId);

        human.onFireBuilding = GameBuildings.ById(reader.Read<int>());
        human.homeTownEntityId = reader.Read<int>();
        int horseEntityId = reader.Read<int>();
        if (horseEntityId != 0)
        {
            Creature horseCreature = LoadSaveManager.GetLoadedCreature(horseEntityId);
            if (horseCreature != null)
                human.horse = (Horse)horseCreature;
        }


        human.isOnHorse = reader.Read<bool>();
        // keepOnHorse exists only in saves newer than version 25.
        if (LoadSaveManager.SaveGameGameVersion > 25)
            human.keepOnHorse = reader.Read<bool>();


        int stopCrimeHumanEntityId = reader.Read<int>();
        int stopCrimeBuildingEntityId = reader.Read<int>();
        if (stopCrimeHumanEntityId != 0)
        {
            Creature stopHuman = LoadSaveManager.GetLoadedCreature(stopCrimeHumanEntityId);
            if (stopHuman != null)
                human.stopCrimeHuman = (Human)stopHuman;
        }
        if (stopCrimeBuildingEntityId != 0)
        {
            human.stopCrimeBuilding = GameBuildings.ById(stopCrimeBuildingEntityId);
        }

        human.escortedToCell = reader.Read<bool>();

        int toGibbetHumanEntityId = reader.Read<int>();
        int toGibbetBuildingEntityId = reader.Read<int>();
        if (toGibbetHumanEntityId != 0)
        {
            Creature gibbetHuman = LoadSaveManager.GetLoadedCreature(toGibbetHumanEntityId);
            if (gibbetHuman != null)
                human.toGibbetHuman = (Human)gibbetHuman;
        }
        if (toGibbetBuildingEntityId != 0)
        {
            human.toGibbetBuilding = GameBuildings.ById(toGibbetBuildingEntityId);
        }

        human.escortedToGibbet = reader.Read<bool>();
        human.isAtGibbet = reader.Read<bool>();
        human.escortingPrisoner = reader.Read<bool>();
        int arrestHumanEntityId = reader.Read<int>();
        int arrestedFromEntityId = reader.Read<int>();
        if (arrestHumanEntityId != 0)
        {
            Creature arrestHumanCreature = LoadSaveManager.GetLoadedCreature(arrestHumanEntityId);
            if (arrestHumanCreature != null)
                human.arrestHuman = (Human)arrestHumanCreature;
        }
        if (arrestedFromEntityId != 0)
        {
            Creature arrestedFromCreature = LoadSaveManager.GetLoadedCreature(arrestedFromEntityId);
            if (arrestedFromCreature != null)
                human.arrestedFrom = (Human)arrestedFromCreature;
        }
        human.inPrison = reader.Read<bool>();

        int targetEntityEntityId = reader.Read<int>();

        // GameManager is used so that the target can be any kind of entity, not just a creature or
        // a building.
        if (targetEntityEntityId != 0)
            human.targetEntity = GameManager.GetEntityByEntityId(targetEntityEntityId);
        // The three player-command fields exist only in saves newer than version 8.
        if (LoadSaveManager.SaveGameGameVersion > 8)
        {
            human.actionToDo = reader.Read<PlayerAction>();
            human.actionToDoDoubleClick = reader.Read<bool>();
            human.targetPositionPCSer = reader.Read<Vector3>();
        }

        // For a dead human, "dyingwithoutshot" is set only when no bool animator parameter is
        // currently true. An animator that already has a bool set is left as it is.
        if (human.IsDead)
        {
            bool playDead = true;
            for(int i = 0; i < human.CachedAnimator.parameters.Length; i++)
            {
                if(human.CachedAnimator.parameters[i].type == AnimatorControllerParameterType.Bool)
                    if(human.CachedAnimator.GetBool(human.CachedAnimator.parameters[i].name))
                    {
                        playDead = false;
                    }
            }

            if (playDead)
                human.CachedAnimator.SetBool("dyingwithoutshot", true);
        }
    }
    /// <summary>
    /// Gets the Human instance from ES2Type.GetOrCreate and fills it through the two-argument Read,
    /// which also runs the base Creature read.
    /// </summary>
    public override object Read(ES2Reader reader)
    {
        Human human = ES2Type.GetOrCreate<Human>();
        Read(reader, human);
        return human;
    }
}
