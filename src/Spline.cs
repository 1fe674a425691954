/*
 * Draws a Vectrosity line through linePoints at startup and, in the editor, previews rounded
 * corners for that polyline as gizmo spheres. InsertCorners checks each run of three points and
 * keeps the first one when the run lies along an axis. Otherwise it substitutes samples of a
 * quadratic curve from Fillet. The drawn line itself uses the raw points.
 */
using UnityEngine;
using System.Collections.Generic;
using Vectrosity;


public class Spline : MonoBehaviour
{

    private LineRenderer lr;
    private Vector3[] points;
    public Material mat;
    VectorLine myLine;
    int num = 25;
    public float sharpness = .5f;

    float minRadius = 1.5f;
    float maxRadius = 3.5f;
    public List<Vector3> linePoints;
    // Use this for initialization
    void Start()
    {
        Localization.language = "Korean";
        Debug.Log(Localization.Get("Great"));
        // Draw3D renders the line in world space, and welded joins close the gaps at segment
        // corners.
        myLine = VectorLine.SetLine(Color.green, linePoints.ToArray());
        myLine.lineWidth = 5;
        myLine.joins = Joins.Weld;

        myLine.Draw3D();
    }


    List<Vector3> InsertCorners(List<Vector3> _line)
    {
        List<Vector3> fillets = new List<Vector3>();

        for(int i = 0; i < _line.Count; i++)
        {
            // The last two points have no following pair and are always kept as they are.
            if (i < _line.Count - 2)
            {
                if (!isStraightBetween(_line[i], _line[(i+1)], _line[(i+2)]))
                {
                    // At a corner the first point is replaced by curve samples; the corner point
                    // itself is handled again on the next pass.
                    foreach (Vector3 p in Fillet(_line[i], _line[(i + 1)], _line[(i + 2)]))
                    {
                        fillets.Add(p);
                    }
                }
                
                else { fillets.Add(_line[i]); }
            }
            else
            {
                fillets.Add(_line[i]);
            }
        }

        return fillets;
    }

    /// <summary>
    /// Straight means exactly two shared coordinates: (0,0,0), (0,0,1), (0,0,2) share x and y. A
    /// diagonal run like (0,0,0), (1,0,1), (2,0,2) shares only y and counts as a corner.
    /// </summary>
    bool isStraightBetween( Vector3 p01, Vector3 p02, Vector3 p03)
    {
        int sameX = 0;
        int sameY = 0;
        int sameZ = 0;
        // 직진
        if (p01.x == p02.x && p02.x == p03.x)
        {
            sameX = 1;
        }
        // 상승하강
        if (p01.y == p02.y && p02.y == p03.y)
        {
            sameY = 1;
        }
        // 직진
        if (p01.z == p02.z && p02.z == p03.z)
        {
            sameZ = 1;
        }
        if (sameX + sameY + sameZ == 2)
        {
            return true;
        }
        else { return false; }
    }

    List<Vector3> Fillet(Vector3 _startPoint, Vector3 _controllPoint, Vector3 _endPoint)
    {
        List<Vector3> fillets = new List<Vector3>();
        Vector3 tempMidStart = _controllPoint - _startPoint;
        Vector3 tempMidEnd = _controllPoint - _endPoint;

        // Moves both ends toward the corner by sharpness; with 0.5, a start of (0,0,0) and control
        // (0,0,4) becomes (0,0,2).
        _startPoint = _startPoint + (tempMidStart * sharpness);
        _endPoint = _endPoint + (tempMidEnd * sharpness);

        float interval = (1f / (1 / 0.2f));

        // t starts at 0 and steps by 0.2 while below 1, sampling the quadratic Bézier from the
        // start point onward.
        for (float t = 0; t < 1; t += interval)
        {
            Vector3 point = Mathf.Pow((1-t),2) * _startPoint + (2 * (1-t) *t) * _controllPoint + (t*t)*_endPoint;
            fillets.Add(point);
        }

        return fillets;
    }

    void OnDrawGizmos()
    {
        if (linePoints != null)
        {
            List<Vector3> corners = InsertCorners(linePoints);
            foreach (Vector3 p in corners)
            {
                Gizmos.DrawSphere(p, 0.2f);
            }
        }
    }
}
