/*
 * Declares Sawmill as a Building subtype with no members of its own.
 */
using UnityEngine;

public class Sawmill : Building
{
}
