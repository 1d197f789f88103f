/*
 * Serializable settings for one gang wave: when it first appears, its cooldown, gang and member
 * limits, mount and weapon chances, min/max ranges for request modifiers, and a starting mood.
 */
using UnityEngine;

[System.Serializable]
public class GangEvent
{
    [Tooltip("This amount apears first after x seconds of game time")]
    public float firstApearsAfter;

    [Tooltip("Cooldown (in seconds) of gangs")]
    public float cooldown;
    [Tooltip("Max gangs at this time")]
    public int maxGangs;
    [Tooltip("Max gang members at this time (inclusive the members in gang definition)")]
    public int maxMembers;

    public bool onHorse;
    [Tooltip("Chance of getting a colt at spawn")]
    [Range(0f, 1f)]
    public float MembersChanceForColt;
    [Tooltip("Chance of getting a rifle at spawn")]
    [Range(0f, 1f)]
    public float MembersChanceForRifle;

    /// <summary>
    /// Each min/max pair defaults to 1 for both bounds.
    /// </summary>
    public float requestTimeModifierMin = 1f;
    public float requestTimeModifierMax = 1f;
    public float requestMoneyModifierMin = 1f;
    public float requestMoneyModifierMax = 1f;
    public float requestGoodsModifierMin = 1f;
    public float requestGoodsModifierMax = 1f;
    public float requestGoodAmountModifierMin = 1f;
    public float requestGoodAmountModifierMax = 1f;
    public float requestDeniedModifierMin = 1f;
    public float requestDeniedModifierMax = 1f;
    public float requestGrantedModifierMin = 1f;
    public float requestGrantedModifierMax = 1f;

    [Range(0f, 5f)]
    public float startMood = 2.5f;
}
