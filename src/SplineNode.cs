/*
 * Serializable spline key holding a position, a rotation, a time and a two-value ease pair; the
 * second constructor copies all four fields from another node.
 */
using UnityEngine;

[System.Serializable]
public class SplineNode
{
    public Vector3 Point;
    public Quaternion Rot;
    public float Time;
    public Vector2 EaseIO;

    public SplineNode(Vector3 p, Quaternion q, float t, Vector2 io)
    {
        this.Point = p;
        this.Rot = q;
        this.Time = t;
        this.EaseIO = io;
    }

    public SplineNode(SplineNode o)
    {
        this.Point = o.Point;
        this.Rot = o.Rot;
        this.Time = o.Time;
        this.EaseIO = o.EaseIO;
    }
}
