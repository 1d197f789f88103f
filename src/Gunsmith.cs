/*
 * Building subtype declaring nothing of its own; behaviour comes entirely from Building.
 */
using UnityEngine;

public class Gunsmith : Building
{
}
