/*
 * Building subclass with an empty body, relying entirely on Building.
 */
using UnityEngine;
using GameUtils;
using PathologicalGames;

public class Farm : Building {
}
