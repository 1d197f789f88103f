/*
 * Building subtype that adds no members; all behaviour is inherited from Building.
 */
using UnityEngine;

public class Goldsmith : Building
{
}
