/*
 * Declares SmallChurch as a Church subtype with no added members.
 */
using UnityEngine;

public class SmallChurch : Church
{
}
