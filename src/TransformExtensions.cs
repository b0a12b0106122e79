/*
 * Converts between 2D and 3D vectors by dropping z or setting it to 0, including a conversion to
 * TrueSync's TSVector.
 */
using Photon;
using TrueSync;
using UnityEngine;

public static class TransformExtensions
{
    public static Vector2 ToVector2(this Vector3 vector)
    {
        return new Vector2(vector.x, vector.y);
    }

    public static Vector3 ToVector3(this Vector2 vector)
    {
        return new Vector3(vector.x, vector.y, 0);
    }

    public static TSVector ToTSVector3(this Vector2 vector)
    {
        return new TSVector(vector.x, vector.y,0);
    }
}
