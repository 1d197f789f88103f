/*
 * Draws the object's editor gizmo: a translucent unit cube with a black forward line, plus a green
 * cube when selected.
 */
using UnityEngine;


public class vp_WaypointGizmo : MonoBehaviour
{
    protected Color m_GizmoColor = new Color(1f, 1f, 1f, 0.4f);
    protected Color m_SelectedGizmoColor = new Color32(160, 255, 100, 100);

    public void OnDrawGizmos()
    {
        // The local-to-world matrix makes the cube take on the object's position, rotation and
        // scale.
        Gizmos.matrix = base.transform.localToWorldMatrix;
        Gizmos.color = this.m_GizmoColor;
        Gizmos.DrawCube(Vector3.zero, Vector3.one);
        Gizmos.color = new Color(0f, 0f, 0f, 1f);
        Gizmos.DrawLine(Vector3.zero, Vector3.forward);
    }

    public void OnDrawGizmosSelected()
    {
        Gizmos.matrix = base.transform.localToWorldMatrix;
        Gizmos.color = this.m_SelectedGizmoColor;
        Gizmos.DrawCube(Vector3.zero, Vector3.one);
        Gizmos.color = new Color(0f, 0f, 0f, 1f);
        Gizmos.DrawLine(Vector3.zero, Vector3.forward);
    }
}
