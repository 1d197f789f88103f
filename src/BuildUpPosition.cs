/*
 * Serializable inspector record pairing a position Transform with an occupied flag.
 */
using System;
using UnityEngine;

[Serializable]
public class BuildUpPosition 
{
    public Transform PositionTransform;
    public bool Occupied;
}
