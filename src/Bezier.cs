using UnityEngine;

/// <summary>
/// Cubic curve from p0 to p1 whose control points are p0 + h0 and p1 + h1.
/// </summary>
public class Bezier
{
    private Vector3 p0;
    private Vector3 c0;
    private Vector3 c1;
    private Vector3 p1;

    public Bezier(Vector3 p0, Vector3 h0, Vector3 h1, Vector3 p1)
    {
        this.p0 = p0;
        c0 = p0 + h0;
        c1 = p1 + h1;
        this.p1 = p1;
    }

    public Vector3 GetPointAtTime(float t)
    {
        float u = 1 - t;
        return p0 * (u * u * u) + c0 * (3 * u * u * t) + c1 * (3 * u * t * t) + p1 * (t * t * t);
    }
}
