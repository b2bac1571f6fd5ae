using UnityEngine;

public class ImportSpline
{
    /// <summary>
    /// Reads a spline mesh: its vertices hold num lanes one after another, lane 0 the leftmost.
    /// Result [lane, point] is the vertex in world space plus offset.
    /// </summary>
    public static Vector3[,] GetWaypoints(Mesh mesh, int num, Transform spline, Vector3 offset)
    {
        Vector3[] vertices = mesh.vertices;
        int n = vertices.Length / num;
        Vector3[,] waypoints = new Vector3[num, n];
        for (int j = 0; j < num; j++)
        {
            for (int i = 0; i < n; i++)
            {
                waypoints[j, i] = spline.TransformPoint(vertices[j * n + i]) + offset;
            }
        }
        return waypoints;
    }
}
