/*
 * Church subclass that adds nothing; behaviour is inherited from Church.
 */
using System;
using UnityEngine;

using Random = UnityEngine.Random;
public class WoodenChurch : Church
{

}
