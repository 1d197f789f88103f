/*
 * Serializable entity template subclass that adds nothing to GameEntityTypeTemplate.
 */
using System;
using UnityEngine;

[Serializable]
public class ObjectTemplate : GameEntityTypeTemplate
{
}
