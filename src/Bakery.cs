/*
 * A Building subclass that adds no members of its own.
 */
using UnityEngine;
using PathologicalGames;

public class Bakery : Building
{

}
