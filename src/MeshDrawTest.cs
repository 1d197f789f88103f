using UnityEngine;

/// <summary>
/// Draws one mesh every frame without a GameObject, on layer 15.
/// </summary>
public class MeshDrawTest : MonoBehaviour
{
    public Mesh mesh;
    public Material mat;
    public Vector3 position;
    public Vector3 euler;
    public Vector3 scale = Vector3.one;

    // Use this for initialization
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        Graphics.DrawMesh(mesh, position, Quaternion.Euler(euler), mat, 15);
    }
}
