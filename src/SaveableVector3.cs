using System;
using UnityEngine;

/// <summary>
/// A Vector3 that can go into the save file. Goodies store their (truncated) position in it, and
/// the saved positions are compared with == against the goodies of a level, so two instances with
/// the same x, y and z are equal.
/// </summary>
[Serializable]
public class SaveableVector3
{
    public float x;
    public float y;
    public float z;

    public SaveableVector3()
    {
    }

    public SaveableVector3(float _x, float _y, float _z)
    {
        x = _x;
        y = _y;
        z = _z;
    }

    public SaveableVector3(Vector3 _input) : this(_input.x, _input.y, _input.z)
    {
    }

    public override bool Equals(object obj)
    {
        SaveableVector3 other = obj as SaveableVector3;
        return !ReferenceEquals(other, null) && x == other.x && y == other.y && z == other.z;
    }

    public override int GetHashCode()
    {
        return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2);
    }

    public static bool operator ==(SaveableVector3 a, SaveableVector3 b)
    {
        if (ReferenceEquals(a, b))
        {
            return true;
        }
        if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
        {
            return false;
        }
        return a.Equals(b);
    }

    public static bool operator !=(SaveableVector3 a, SaveableVector3 b)
    {
        return !(a == b);
    }

    public override string ToString()
    {
        return "(" + x + ", " + y + ", " + z + ")";
    }
}
