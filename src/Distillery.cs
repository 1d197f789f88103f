/*
 * Building subclass with no members of its own; it only gives the type a class.
 */
using UnityEngine;

public class Distillery : Building {
}
