/*
 * Serializable draw data for one mesh, material, scale and submesh, grouped into per-LOD arrays.
 */
using System;
using UnityEngine;
using DigitalOpus.MB.Core;

[Serializable]
public class DrawMeshInfo
{
    public Mesh mesh;
    public Material material;
    public Vector3 scale;
    public int submesh;
}
[Serializable]
public class DrawMeshInfoLOD
{
    public DrawMeshInfo[] meshInfo;
}
