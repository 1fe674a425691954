// Stand-in for Math3d, the community (Unify wiki) static helper for 3D geometry: the projections and the
// line/plane intersection that the camera, the level editor and the map call. Real math.
using UnityEngine;

public static class Math3d
{
    /// <summary>
    /// Where the infinite line through linePoint along lineVec meets the plane through planePoint with
    /// normal planeNormal (behind the start point too). False, and Vector3.zero, when the line runs parallel.
    /// </summary>
    public static bool LinePlaneIntersection(out Vector3 intersection, Vector3 linePoint, Vector3 lineVec, Vector3 planeNormal, Vector3 planePoint)
    {
        float along = Vector3.Dot(lineVec, planeNormal);
        if (Mathf.Abs(along) < 1E-06f)
        {
            intersection = Vector3.zero;
            return false;
        }
        float t = Vector3.Dot(planePoint - linePoint, planeNormal) / along;
        intersection = linePoint + lineVec * t;
        return true;
    }

    /// <summary>The foot of the perpendicular from point onto the line through linePoint along lineVec.</summary>
    public static Vector3 ProjectPointOnLine(Vector3 linePoint, Vector3 lineVec, Vector3 point)
    {
        float len2 = lineVec.sqrMagnitude;
        if (len2 < 1E-12f) return linePoint;
        return linePoint + lineVec * (Vector3.Dot(point - linePoint, lineVec) / len2);
    }

    /// <summary>The point moved along planeNormal onto the plane through planePoint.</summary>
    public static Vector3 ProjectPointOnPlane(Vector3 planeNormal, Vector3 planePoint, Vector3 point)
    {
        float len2 = planeNormal.sqrMagnitude;
        if (len2 < 1E-12f) return point;
        return point - planeNormal * (Vector3.Dot(point - planePoint, planeNormal) / len2);
    }
}
