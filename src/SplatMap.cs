/*
 * Serializable pairing of a splat map index with a 0 to 1 weight range.
 */
using System;
using UnityEngine;

[Serializable]
public class SplatMap {
    public int splatMapIndex;

    [Range(0.0f, 1.0f)]
    public float minWeight;

    [Range(0.0f, 1.0f)]
    public float maxWeight;
}
