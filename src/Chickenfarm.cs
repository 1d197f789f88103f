/*
 * An AnimalFarm subclass with no members; all its behaviour comes from AnimalFarm.
 */
using UnityEngine;
using PathologicalGames;


public class Chickenfarm : AnimalFarm
{

}
