/*
 * Writes and reads a creature's combat links, melee slots, five save slots, flags, attribute
 * values and, for dead creatures, the animator booleans that were true, after the base game-entity
 * fields. Links to other creatures are stored as entity ids and resolved through LoadSaveManager
 * on load. Read must consume fields in the same order Write emits them. Two fields are read only
 * when the save's version is high enough.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ES2UserType_Creature : ES2UserType_GameEntity
{
    /// <summary>
    /// Shared scratch list for animator parameter names, cleared before each use.
    /// </summary>
    static List<string> anims = new List<string>();

    public override void Write(object obj, ES2Writer writer)
    {
        base.Write(obj, writer);

        Creature creature = (Creature)obj;
        writer.Write(creature.attackTarget != null ? creature.attackTarget.EntityId : 0);
        writer.Write(creature.lastHitFrom != null ? creature.lastHitFrom.EntityId : 0);
        writer.Write(creature.currentMeleePosition);
        writer.Write(creature.followedBy != null ? creature.followedBy.EntityId : 0);
        // Arrays and lists are written as a count followed by that many items.
        writer.Write(creature.meleePositions.Length);
        for (int i = 0; i < creature.meleePositions.Length; i++)
        {
            writer.Write(creature.meleePositions[i]);
        }
        writer.Write(creature.canAttackTarget);
        writer.Write(creature.attackedFrom.Count);
        for (int i = 0; i < creature.attackedFrom.Count; i++)
        {
            writer.Write(creature.attackedFrom[i].EntityId);
        }
        writer.Write(creature.SaveSlot1);
        writer.Write(creature.saveSlot1Set);
        writer.Write(creature.SaveSlot2);
        writer.Write(creature.saveSlot2Set);
        writer.Write(creature.SaveSlot3);
        writer.Write(creature.saveSlot3Set);
        writer.Write(creature.SaveSlot4);
        writer.Write(creature.saveSlot4Set);
        writer.Write(creature.SaveSlot5);
        writer.Write(creature.saveSlot5Set);
        writer.Write(creature.bleeds);
        writer.Write(creature.AttackOnSight);

        writer.Write(creature.IsDead);
        writer.Write(creature.attributesList.Count);
        for (int i = 0; i < creature.attributesList.Count; i++)
        {
            writer.Write(creature.attributesList[i]);
        }
        // Every creature writes an animator parameter count. It is 0 when alive and 1 with "death"
        // for animals; other dead creatures write the number of bool parameters currently true,
        // then each name.
        if (creature.IsDead)
        {
            if (creature is Animal)
            {
                writer.Write(1);
                writer.Write("death");
            }
            else
            {
                anims.Clear();

                for (int i = 0; i < creature.CachedAnimatorParameter.Length; i++)
                {
                    // check for dead bool animator parameters
                    if (creature.CachedAnimatorParameter[i].type == AnimatorControllerParameterType.Bool)
                    {
                        if (creature.CachedAnimator.GetBool(creature.CachedAnimatorParameter[i].name))
                        {
                            anims.Add(creature.CachedAnimator.parameters[i].name);
                        }
                    }
                }
                writer.Write(anims.Count);
                for (int i = 0; i < anims.Count; i++)
                {
                    writer.Write(anims[i]);
                }
            }
        }
        else
        {
            writer.Write(0);
        }
    }

    public override void Read(ES2Reader reader, object data)
    {
        base.Read(reader, data);

        Creature creature = (Creature)data;
        int attackTargetID = reader.Read<int>();
        creature.attackTarget = attackTargetID != 0 ? LoadSaveManager.GetLoadedCreature(attackTargetID) : null;
        int lastHitFromId = reader.Read<int>();
        creature.lastHitFrom = lastHitFromId != 0 ? LoadSaveManager.GetLoadedCreature(lastHitFromId) : null;
        creature.currentMeleePosition = reader.Read<int>();
        // Version 0 saves do not hold this field, so followedBy keeps its current value for them.
        if (LoadSaveManager.SaveGameGameVersion > 0)
        {
            int followedBy = reader.Read<int>();
            creature.followedBy = followedBy != 0 ? LoadSaveManager.GetLoadedCreature(followedBy) : null;
        }
        // The melee slots are reset to six empty entries, and the saved count fills the first
        // ones.
        creature.meleePositions = new bool[6];
        int meleeCount = reader.Read<int>();
        for (int i = 0; i < meleeCount; i++)
        {
            creature.meleePositions[i] = reader.Read<bool>();
        }
        creature.canAttackTarget = reader.Read<bool>();
        int attackedFromCount = reader.Read<int>();
        // Attackers that cannot be found after loading are dropped.
        creature.attackedFrom.Clear();
        for (int i = 0; i < attackedFromCount; i++)
        {
            int attackedFrom = reader.Read<int>();
            Creature attackedFromCreature = LoadSaveManager.GetLoadedCreature(attackedFrom);
            if (attackedFromCreature != null)
            {
                creature.attackedFrom.Add(attackedFromCreature);
            }
        }
        creature.SaveSlot1 = reader.Read<int>();
        creature.saveSlot1Set = reader.Read<bool>();
        creature.SaveSlot2 = reader.Read<int>();
        creature.saveSlot2Set = reader.Read<bool>();
        creature.SaveSlot3 = reader.Read<int>();
        creature.saveSlot3Set = reader.Read<bool>();
        creature.SaveSlot4 = reader.Read<int>();
        creature.saveSlot4Set = reader.Read<bool>();
        creature.SaveSlot5 = reader.Read<int>();
        creature.saveSlot5Set = reader.Read<bool>();
        creature.bleeds = reader.Read<bool>();
        // Saves at version 28 or below don't hold this flag, so AttackOnSight keeps its current
        // value for them.
        if (LoadSaveManager.SaveGameGameVersion > 28)
        {
            creature.AttackOnSight = reader.Read<bool>();
        }
        creature.IsDead = reader.Read<bool>();
        // clear attributes before reading the saved ones
        creature.attributes.Clear();
        creature.attributesList.Clear();
        int attributeCount = reader.Read<int>();
        for (int i = 0; i < attributeCount; i++)
        {
            AttributeValue attributeValue = reader.Read<AttributeValue>();
            // Each attribute is stored both by name and in the list that Write saves from.
            creature.attributes.Add(attributeValue.name, attributeValue);
            creature.attributesList.Add(attributeValue);
        }
        // set saved animator boolean params
        int animCount = reader.Read<int>();
        for (int i = 0; i < animCount; i++)
        {
            string animParam = reader.Read<string>();
            // Each saved name is switched on; other animator parameters keep their current values.
            creature.CachedAnimator.SetBool(animParam, true);
        }
    }

    public override object Read(ES2Reader reader)
    {
        // Gets or creates the Creature, then fills it through the overload above.
        Creature creature = ES2Type.GetOrCreate<Creature>();
        Read(reader, creature);
        return creature;
    }

}
