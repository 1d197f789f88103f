/*
 * Serializable holder for a single array of materials.
 */
using System;
using UnityEngine;

[Serializable]
public class MaterialListObject
{
    public Material[] materials;
}
