/*
 * Building subclass with no members; all behaviour comes from Building.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;
using I2.Loc;

public class WeavingMill : Building
{

}
