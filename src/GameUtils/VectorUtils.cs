/*
 * Provides extension and static helpers for ground-plane work: swizzles onto the x-z plane,
 * rounding, random points and rotations, and containment tests. Most 2D tests use Vector3 z as the
 * second axis. PointInRectangle2D takes a Vector2 and is reached through RectAInRectB2D after
 * RectAInRectB2DV3 projects x and z.
 */
using UnityEngine;

namespace GameUtils {
public static class VectorUtils {
    public static Vector2 ToVector2_XZ(this Vector3 v) { return new Vector2(v.x, v.z); }

    public static Vector3 ToY(this Vector3 v, float y) { return new Vector3(v.x, y, v.z); }

    public static Vector3 ToX(this Vector3 v, float x) { return new Vector3(x, v.y, v.z); }

	/// <summary>
	/// Mathf.Round sends halves to the even integer, so 2.5 becomes 2 and 3.5 becomes 4.
	/// </summary>
	public static Vector3 Round(Vector3 v) {
		v.x = Mathf.Round(v.x);
		v.y = Mathf.Round(v.y);
		v.z = Mathf.Round(v.z);
		return v;
	}

	/// <summary>
	/// Rounds localPosition, so the snapping is relative to the parent, not the world.
	/// </summary>
	public static void Round(this Transform transform){
		transform.localPosition = Round(transform.localPosition);
	}

	/// <summary>
	/// The casts truncate toward zero, so -1.7 becomes -1, unlike Round, which gives -2.
	/// </summary>
	public static Vector3 ToIntVector3(this Vector3 vector) {
		return new Vector3((int)vector.x, (int)vector.y, (int)vector.z);
	}

	public static Vector3 RandomPointOnCircleEdge(float radius)
    {
        // Normalizing the random inside point gives a unit direction. Its 2D y becomes z, so the
        // result lies on the x-z plane at height 0.
        var vector2 = Random.insideUnitCircle.normalized * radius;
        return new Vector3(vector2.x, 0, vector2.y);
    }

    public static Vector3 RandomRotationYAxis() {
        return new Vector3(0, Random.Range(0f, 360f), 0);
    }

    public static Vector3 RotatePointAroundPivot(Vector3 point, Vector3 pivot, Vector3 angles) {
		Vector3 dir = point - pivot; // get point direction relative to pivot
		dir = Quaternion.Euler(angles) * dir; // rotate it
		point = dir + pivot; // calculate rotated point
		return point; // return it
    }

    public static bool PointInRadius(Vector3 origin, float radius, Vector3 searchPoint) {
        // Comparing squared lengths avoids a square root. A point exactly at the radius counts as
        // outside.
        var aim = (searchPoint - origin).sqrMagnitude;
        if (aim < radius * radius) {
            return true;
        } else {
            return false;
        }
    }

    public static bool RectAInRectB2DV3(Vector3 rectACenter, Vector3 rectASize, Vector3 rectBCenter, Vector3 rectBSize) {
        // Each Vector2 converts implicitly back to a Vector3 with z 0, so the x and z values move
        // into x and y for the 2D call.
        rectACenter = new Vector2(rectACenter.x, rectACenter.z);
        rectASize = new Vector2(rectASize.x, rectASize.z);
        rectBCenter = new Vector2(rectBCenter.x, rectBCenter.z);
        rectBSize = new Vector2(rectBSize.x, rectBSize.z);
        return RectAInRectB2D(rectACenter, rectASize, rectBCenter, rectBSize);
    }

    public static bool RectAInRectB2D(Vector2 rectACenter, Vector2 rectASize, Vector2 rectBCenter, Vector2 rectBSize) {
        // Only A's min and max corners are tested. Because B is axis-aligned, both corners being
        // inside B means all of A is inside.
        var p1 = rectACenter - rectASize / 2;
        var p2 = rectACenter + rectASize / 2;
        return VectorUtils.PointInRectangle2D(p1, rectBCenter, rectBSize.x, rectBSize.y) && VectorUtils.PointInRectangle2D(p2, rectBCenter, rectBSize.x, rectBSize.y);
    }



    public static bool CircleInRectangle2D(Vector3 circleCenter, float radius, Vector3 rectangleCenter, float rectWidth, float rectHeight) {
        float halfWidth = rectWidth / 2.0f;
        float halfHeight = rectHeight / 2.0f;
        Vector3 min = new Vector3(rectangleCenter.x - halfWidth, 0, rectangleCenter.z - halfHeight);
        float cartesianDistanceX = Mathf.Abs(circleCenter.x - rectangleCenter.x);
        float cartesianDistanceZ = Mathf.Abs(circleCenter.z - rectangleCenter.z);
        // Early rejection happens when the center is farther than the radius plus the half extent
        // on either axis.
        if (cartesianDistanceX > (radius + halfWidth) || cartesianDistanceZ > (radius + halfHeight)) {
            return false;
        }
        // min.x plus halfWidth is the center x again, so these are just the absolute offsets from
        // the rectangle's center.
        Vector3 circleDistance = new Vector3(Mathf.Abs(circleCenter.x - min.x - halfWidth), 0, Mathf.Abs(circleCenter.z - min.z - halfHeight));
        // After the rejection above, being within the half-width on x or the half-height on z
        // means the circle overlaps an edge. This reports overlap, not full containment.
        if (circleDistance.x <= halfWidth) { return true; }
        if (circleDistance.z <= halfHeight) { return true; }
        // Otherwise the center is beyond a corner. Example: half extents 1 and 1, offsets 2 and 2,
        // and radius 1.5 give a squared distance of 2, which is at most 2.25, so the result is
        // true.
        float cornerDistance_sq = Mathf.Pow((circleDistance.x - halfWidth), 2) + Mathf.Pow((circleDistance.z - halfHeight), 2);
        return (cornerDistance_sq <= Mathf.Pow(radius, 2));
    }

    public static bool PointInRectangle2D(Vector2 point, Vector2 rectangleCenter, float rectWidth, float rectHeight) {
        // All four edges are inclusive, so a point on the border counts as inside.
        if (point.x < rectangleCenter.x - rectWidth / 2.0f) {
            return false;
        }
        if (point.x > rectangleCenter.x + rectWidth / 2.0f) {
            return false;
        }
        if (point.y < rectangleCenter.y - rectHeight / 2.0f) {
            return false;
        }
        if (point.y > rectangleCenter.y + rectHeight / 2.0f) {
            return false;
        }
        return true;
    }
    /// <summary>
    /// 根据offset判断v1是否在v2附近
    /// </summary>
    public static bool VectorInsideVectorWithOffset(Vector3 v1, Vector3 v2, Vector3 offset) {
        // Each axis of v1 must lie within v2 plus or minus the matching offset component, with
        // bounds inclusive. A negative offset component makes the check fail.
        if (v1.x > v2.x + offset.x) {
            return false;
        }
        if (v1.x < v2.x - offset.x) {
            return false;
        }
        if (v1.y > v2.y + offset.y) {
            return false;
        }
        if (v1.y < v2.y - offset.y) {
            return false;
        }
        if (v1.z > v2.z + offset.z) {
            return false;
        }
        if (v1.z < v2.z - offset.z) {
            return false;
        }
        return true;
    }
}
}
