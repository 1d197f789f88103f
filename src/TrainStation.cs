/*
 * Train station with track references and a drop area where visitors are set down. The drop area
 * is drawn as a gizmo in the editor.
 */
using UnityEngine;
using ZenFulcrum.Track;

public class TrainStation : Building
{
    public Track firstTrack;

    public float firstTrackDistance;

    public Track secondTrack;

    public float secondTrackDistance;

    public UnityEngine.Transform visitorDropPosition;

    public bool trainHalted;

    public bool trainUnloaded;

    public Vector3 dropAreaCenter;

    public Vector2 dropAreaSize = new Vector2(0f, 0f);

    public override void OnDrawGizmos()
    {
        base.OnDrawGizmos();
        Gizmos.color = Color.magenta;
        Matrix4x4 localToWorldMatrix = CachedTransform.localToWorldMatrix;
        Gizmos.matrix = localToWorldMatrix;
        // Draws the area in local space with its center negated, the same sign GetDropOffPoint
        // uses for height.
        Gizmos.DrawWireCube(dropAreaCenter * -1f, new Vector3(dropAreaSize.x, 0f, dropAreaSize.y));
    }

    public Vector3 GetDropOffPoint()
    {
        Vector3 randomAreaPosition = GetRandomAreaPosition(dropAreaSize, new Vector2(dropAreaCenter.x, dropAreaCenter.z));
        // The height offset is the negated center y, so a center y of -2 raises the point by 2.
        randomAreaPosition.y += (dropAreaCenter * -1f).y;
        return randomAreaPosition;
    }
}
