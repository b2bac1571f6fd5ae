/*
 * Builds one straight three-lane segment in code, reads it through SplineManager, and checks the
 * lane positions, distances and rotations that SplineInfo returns. A separate test checks cubic
 * Bezier evaluation against a worked midpoint. StraightSegment calls Engine.Reset first and places
 * a "SplineMesh"-tagged child at the segment's local origin, so the mesh is read in the segment's
 * own space.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The rules the lanes rest on: a segment's spline mesh read into lanes (ImportSpline), the
/// curves between its points (Bezier) and positions along and across the lanes (SplineInfo).
/// </summary>
public class TrackRulesTests
{
    const float Length = 20;

    /// <summary>
    /// Each lane gets four vertices at index lane*4 onward, at x = -1, 0 or 1 and z = 0, 5, 15 and
    /// 20.
    /// </summary>
    static SplineInfo StraightSegment(Vector3 position, Quaternion rotation)
    {
        Engine.Reset();
        GameObject segment = new GameObject("segment");
        segment.transform.position = position;
        segment.transform.rotation = rotation;
        GameObject spline = new GameObject("spline");
        spline.tag = "SplineMesh";
        spline.transform.parent = segment.transform;
        spline.transform.localPosition = Vector3.zero;
        spline.transform.localRotation = Quaternion.identity;
        Mesh mesh = new Mesh();
        Vector3[] vertices = new Vector3[12];
        for (int lane = 0; lane < 3; lane++)
        {
            float x = lane - 1;
            vertices[lane * 4] = new Vector3(x, 0, 0);
            vertices[lane * 4 + 1] = new Vector3(x, 0, Length / 4);
            vertices[lane * 4 + 2] = new Vector3(x, 0, Length * 3 / 4);
            vertices[lane * 4 + 3] = new Vector3(x, 0, Length);
        }
        mesh.vertices = vertices;
        spline.AddComponent<MeshFilter>().mesh = mesh;
        // The segment is looked up by a MapNode whose RelatedNode is the segment object.
        return SplineManager.I[new MapNode { RelatedNode = segment, Position = position }];
    }

    static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True((expected - actual).magnitude < 0.01f, "expected " + expected + " got " + actual);
    }

    [Fact]
    public void LanesFollowTheSegmentsPlaceAndTurnFromItsOrigin()
    {
        Quaternion turn = Quaternion.AngleAxis(90, Vector3.up);
        // The expected points are the turned local points without adding (10,0,5), so getPos is
        // checked as an offset from the segment's origin.
        SplineInfo info = StraightSegment(new Vector3(10, 0, 5), turn);
        bool found;

        Assert.Equal(Length, info.lengths[0][1], 2);
        Near(turn * new Vector3(-1, 0, 0), info.getPos(0, 0, 0, out found));
        Near(turn * new Vector3(0, 0, 7.5f), info.getPos(0, 1, 7.5f, out found));
        Assert.True(found);
        Near(turn * new Vector3(1, 0, Length), info.getPos(0, 2, Length, out found));
        // 20.5 lies past the 20-unit lane, so found comes back false.
        info.getPos(0, 1, Length + 0.5f, out found);
        Assert.False(found);
    }

    [Fact]
    public void AChangeOfLaneKeepsThePlaceAlongTheTrack()
    {
        SplineInfo info = StraightSegment(Vector3.zero, Quaternion.identity);

        // The lanes are parallel and straight, so 12.3 along lane 0 is still 12.3 along lane 1.
        Assert.Equal(12.3f, info.GetRelativeDistance(0, 1, 12.3f, 0), 2);
        Near(Vector3.forward, info.getRotation(0, 1, 5, new GameObject("world").transform) * Vector3.forward);
    }

    [Fact]
    public void ABezierRunsFromStartToEndThroughItsHandles()
    {
        Bezier curve = new Bezier(Vector3.zero, new Vector3(0, 3, 0), new Vector3(0, 3, 0), new Vector3(4, 0, 0));

        Near(Vector3.zero, curve.GetPointAtTime(0));
        // Taking the second handle as an offset from the end gives control points (0,0,0),
        // (0,3,0), (4,3,0) and (4,0,0); the weights 1/8, 3/8, 3/8 and 1/8 at t=0.5 then give (2,
        // 2.25, 0).
        Near(new Vector3(2, 2.25f, 0), curve.GetPointAtTime(0.5f));
        Near(new Vector3(4, 0, 0), curve.GetPointAtTime(1));
    }
}
