/*
 * Declares Sheepfarm as an AnimalFarm subtype with no added members.
 */
using UnityEngine;

public class Sheepfarm : AnimalFarm
{
}
