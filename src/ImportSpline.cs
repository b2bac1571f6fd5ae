using UnityEngine;

public class ImportSpline
{
    /// <summary>
    /// Reads a spline mesh: its vertices hold laneCount lanes one after another, lane 0 the
    /// leftmost. Result [lane, point] is the vertex in world space plus offset.
    /// </summary>
    public static Vector3[,] GetWaypoints(Mesh mesh, int laneCount, Transform spline, Vector3 offset)
    {
        Vector3[] vertices = mesh.vertices;
        int n = vertices.Length / laneCount;
        Vector3[,] waypoints = new Vector3[laneCount, n];
        for (int j = 0; j < laneCount; j++)
        {
            for (int i = 0; i < n; i++)
            {
                waypoints[j, i] = spline.TransformPoint(vertices[j * n + i]) + offset;
            }
        }
        return waypoints;
    }
}
