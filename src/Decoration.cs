/*
 * Building subclass that adds no members and keeps all inherited behaviour.
 */
using UnityEngine;
using PathologicalGames;

public class Decoration : Building {
	
}
