/*
 * An AIPath subclass with no members of its own, which Creature finds by this type in Awake.
 */
using UnityEngine;
using Pathfinding;

public class CreatureMovementController : AIPath
{
}
