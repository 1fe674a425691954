// Stand-in for more of UnityEngine's math: Matrix4x4 (column-major, as Unity's), Random (a seeded
// xorshift generator, so that runs repeat exactly), AnimationCurve and Keyframe (cubic Hermite
// segments between keys, clamped outside them).
using System;

namespace UnityEngine
{
    public struct Matrix4x4
    {
        public float m00, m10, m20, m30, m01, m11, m21, m31, m02, m12, m22, m32, m03, m13, m23, m33;

        public static Matrix4x4 identity { get { return new Matrix4x4 { m00 = 1f, m11 = 1f, m22 = 1f, m33 = 1f }; } }

        public float this[int row, int column] { get { return this[row + column * 4]; } set { this[row + column * 4] = value; } }
        public float this[int index]
        {
            get
            {
                return index switch
                {
                    0 => m00, 1 => m10, 2 => m20, 3 => m30, 4 => m01, 5 => m11, 6 => m21, 7 => m31,
                    8 => m02, 9 => m12, 10 => m22, 11 => m32, 12 => m03, 13 => m13, 14 => m23, 15 => m33,
                    _ => throw new IndexOutOfRangeException("Invalid matrix index!"),
                };
            }
            set
            {
                switch (index)
                {
                    case 0: m00 = value; break; case 1: m10 = value; break; case 2: m20 = value; break; case 3: m30 = value; break;
                    case 4: m01 = value; break; case 5: m11 = value; break; case 6: m21 = value; break; case 7: m31 = value; break;
                    case 8: m02 = value; break; case 9: m12 = value; break; case 10: m22 = value; break; case 11: m32 = value; break;
                    case 12: m03 = value; break; case 13: m13 = value; break; case 14: m23 = value; break; case 15: m33 = value; break;
                    default: throw new IndexOutOfRangeException("Invalid matrix index!");
                }
            }
        }

        /// <summary>Translation, then rotation, then scale: columns are the scaled rotated axes and the position.</summary>
        public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
        {
            Matrix4x4 m = identity;
            Vector3[] axes = { q * new Vector3(s.x, 0f, 0f), q * new Vector3(0f, s.y, 0f), q * new Vector3(0f, 0f, s.z), pos };
            for (int c = 0; c < 4; c++)
                for (int r = 0; r < 3; r++) m[r, c] = axes[c][r];
            return m;
        }
        public void SetTRS(Vector3 pos, Quaternion q, Vector3 s) { this = TRS(pos, q, s); }

        public static Vector4 operator *(Matrix4x4 m, Vector4 v)
        {
            return new Vector4(m.m00 * v.x + m.m01 * v.y + m.m02 * v.z + m.m03 * v.w,
                               m.m10 * v.x + m.m11 * v.y + m.m12 * v.z + m.m13 * v.w,
                               m.m20 * v.x + m.m21 * v.y + m.m22 * v.z + m.m23 * v.w,
                               m.m30 * v.x + m.m31 * v.y + m.m32 * v.z + m.m33 * v.w);
        }
    }

    public static class Random
    {
        /// <summary>
        /// The generator starts from this fixed state on every run and has no InitState or state
        /// member to reseed it, unlike Unity, whose Random is seeded at startup and can be
        /// reseeded.
        /// </summary>
        static uint state = 0x2545F491u;

        static uint Next()
        {
            state ^= state << 13;
            state ^= state >> 17;
            state ^= state << 5;
            return state;
        }

        /// <summary>A number in [0, 1], both ends included.</summary>
        public static float value { get { return (Next() >> 8) / (float)((1 << 24) - 1); } }

        /// <summary>A float in [min, max], both ends included.</summary>
        public static float Range(float min, float max) { return min + (max - min) * value; }

        /// <summary>An int in [min, max): max is excluded (min when they are equal).</summary>
        public static int Range(int min, int max)
        {
            if (max <= min) return min;
            return min + (int)(Next() % (uint)(max - min));
        }
    }

    public struct Keyframe
    {
        public float time { get; set; }
        public float value { get; set; }
        public float inTangent { get; set; }
        public float outTangent { get; set; }
        public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }
        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent;
        }
    }

    public class AnimationCurve
    {
        Keyframe[] points = new Keyframe[0];

        public AnimationCurve() { }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public Keyframe[] keys
        {
            get { return (Keyframe[])points.Clone(); }
            set { points = (Keyframe[])value.Clone(); Array.Sort(points, (a, b) => a.time.CompareTo(b.time)); }
        }
        public int length { get { return points.Length; } }

        /// <summary>Sets both tangents of key index to the mean slope towards its neighbours; weight
        /// flattens them (0 leaves the mean slope, 1 gives a flat key).</summary>
        public void SmoothTangents(int index, float weight)
        {
            if (index < 0 || index >= points.Length) return;
            int a = Math.Max(index - 1, 0), b = Math.Min(index + 1, points.Length - 1);
            float slope = 0f;
            if (b > a) slope = (points[b].value - points[a].value) / (points[b].time - points[a].time);
            slope *= 1f - Mathf.Clamp01(weight);
            points[index].inTangent = slope;
            points[index].outTangent = slope;
        }

        public float Evaluate(float time)
        {
            if (points.Length == 0) return 0f;
            if (time <= points[0].time) return points[0].value;
            if (time >= points[points.Length - 1].time) return points[points.Length - 1].value;
            int i = 0;
            while (points[i + 1].time < time) i++;
            Keyframe k0 = points[i], k1 = points[i + 1];
            float dt = k1.time - k0.time;
            if (dt <= 0f) return k1.value;
            float s = (time - k0.time) / dt, s2 = s * s, s3 = s2 * s;
            return (2f * s3 - 3f * s2 + 1f) * k0.value + (s3 - 2f * s2 + s) * dt * k0.outTangent
                 + (-2f * s3 + 3f * s2) * k1.value + (s3 - s2) * dt * k1.inTangent;
        }
    }
}
