/*
 * A Building subclass that adds no members; Bandittent derives from it.
 */
using UnityEngine;
using PathologicalGames;

 public class BanditBuilding : Building
{

	
}
