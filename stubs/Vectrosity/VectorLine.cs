// Stand-in for Vectrosity (the asset-store line-drawing library): VectorLine as MainChar and Spline use it.
// Drawing is not rebuilt: a line keeps its points, look and draw state, and nothing is rendered or logged.
using System.Collections.Generic;
using UnityEngine;

namespace Vectrosity
{
    public enum LineType { Continuous, Discrete, Points }
    public enum Joins { Fill, Weld, None }

    public class VectorLine
    {
        /// <summary>The camera that 3D lines are drawn for (Vectrosity's SetCamera3D).</summary>
        public static Camera camera3D { get; private set; }

        public string name;
        public List<Vector3> points3;
        public Material material;
        public float lineWidth;
        public LineType lineType;
        public Joins joins;
        public Color color = Color.white;
        public bool active = true;
        /// <summary>Drawn once (Draw3D) or redrawn every frame (Draw3DAuto).</summary>
        public bool isDrawn, isAutoDrawing;

        public VectorLine(string name, Vector3[] points, Material material, float width, LineType lineType, Joins joins)
        {
            this.name = name;
            points3 = new List<Vector3>(points);
            this.material = material;
            lineWidth = width;
            this.lineType = lineType;
            this.joins = joins;
        }

        /// <summary>A continuous line through the points in the given colour, 1 pixel wide.</summary>
        public static VectorLine SetLine(Color color, params Vector3[] points)
        {
            return new VectorLine("Line", points, null, 1f, LineType.Continuous, Joins.None) { color = color };
        }

        public static void SetCamera3D(Camera camera) { camera3D = camera; }

        public void Draw3D() { isDrawn = true; }
        public void Draw3DAuto() { isDrawn = isAutoDrawing = true; }

        /// <summary>
        /// Refills the line's points with a Catmull-Rom curve through the control points, keeping the
        /// line's point count.
        /// </summary>
        public void MakeSpline(Vector3[] splinePoints)
        {
            int n = points3.Count, m = splinePoints.Length;
            if (n < 2 || m == 0) return;
            for (int i = 0; i < n; i++)
            {
                float f = (float)i / (n - 1) * (m - 1);
                int k = Mathf.Min((int)f, Mathf.Max(m - 2, 0));
                float t = f - k;
                Vector3 p0 = splinePoints[Mathf.Max(k - 1, 0)], p1 = splinePoints[k];
                Vector3 p2 = splinePoints[Mathf.Min(k + 1, m - 1)], p3 = splinePoints[Mathf.Min(k + 2, m - 1)];
                points3[i] = 0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (t * t)
                    + (3f * p1 - p0 - 3f * p2 + p3) * (t * t * t));
            }
        }
    }
}
