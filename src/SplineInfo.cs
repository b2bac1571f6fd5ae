/*
 * Turns lane waypoints from spline meshes into dense polylines with cumulative arc lengths, and
 * answers position, rotation and lane-to-lane distance queries on them. SplineManager builds one
 * SplineInfo per map node on first request, merges all tagged meshes of the node into a single
 * lanes-by-points array, and caches it by node identifier. The SplineInfo constructor samples
 * Bezier curves between waypoints and stores each lane's points, running distances and total
 * length. Every query then finds the segment holding a distance with the binary search in getIdx
 * and interpolates inside it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
public class SplineInfo
{
    /// <summary>
    /// Bezier samples per curve; each curve adds 32 points at t = 0, 1/32, …, 31/32 plus one at t =
    /// 1.
    /// </summary>
    private const int resolution=32;
    /// <summary>
    /// The outer list index is the splineMeshNum argument of the queries; each array is lanes by
    /// waypoints, with the lane being the spline argument.
    /// </summary>
    public List<Vector3[,]> splineNodes;
    public int Pieces;
    public List<List<Vector3[]>> interpolatedPoints = new List<List<Vector3[]>>();
    public List<List<float>> lengths = new List<List<float>>();
    /// <summary>
    /// Per lane, the running length at each interpolated point, starting at 0 and ending at that
    /// lane's entry in lengths.
    /// </summary>
    public List<List<float[]>> progresses = new List<List<float[]>>();
    public List<Vector3[]> worldOrientation = new List<Vector3[]>();

    /// <summary>
    /// Last nonzero forward directions, reused in getRotation when a computed direction snaps to
    /// zero.
    /// </summary>
    private Vector3 lastForward1 = Vector3.forward;
    private Vector3 lastForward2 = Vector3.forward;
    Quaternion prevRot = Quaternion.identity;

    /// <summary>
    /// The waypoints of each lane are cut into runs of width / pieces points (integer division), so
    /// pieces must be between 1 and the waypoint count: zero throws DivideByZeroException, and a
    /// larger value makes the step zero. Every lane of an array goes through the same loop, so all
    /// lanes get the same number of interpolated points, which GetRelativeDistance relies on.
    /// </summary>
    public SplineInfo(List<Vector3[,]> splines, int pieces)
    {
        splineNodes = splines;
        foreach (var spline in splineNodes)
        {
            List<float[]> localProgresses = new List<float[]>();
            List<float> localLengths = new List<float>();
            List<Vector3[]> interpolated = new List<Vector3[]>();
            for (int j = 0; j < spline.GetLength(0); j++)
            {
                List<Vector3> localPointsList = new List<Vector3>();
                // Within a run, the first waypoint is kept, then each step of two builds one curve
                // from waypoint k to k+2. A run of 8 points starting at 0 gives curves at k = 1, 3
                // and 5, since k must stay below 6.
                for (int i = 0; i < spline.GetLength(1); i += spline.GetLength(1) / pieces)
                {
                    localPointsList.Add(spline[j, i]);
                    for (int k = i+1; k < i+spline.GetLength(1)/pieces - 2; k += 2)
                    {
                        // The curve takes waypoint k, the difference from k-1 to k, the difference
                        // from k+2 to k+1, and waypoint k+2.
                        Bezier bez = new Bezier(spline[j,k],
                            spline[j,k] - spline[j,k-1],
                            spline[j,k+1] - spline[j,k+2],
                            spline[j,k+2]);
                        for (int m = 0; m < resolution; m++)
                        {
                            localPointsList.Add(bez.GetPointAtTime(m * 1.0f / resolution));
                        }
                        localPointsList.Add(bez.GetPointAtTime(1.0f));
                    }

                }
                // The final waypoint closes the polyline even when the runs stop short of it.
                localPointsList.Add(spline[j, spline.GetLength(1) - 1]);

                interpolated.Add(localPointsList.ToArray());
                float length = 0.0f;
                List<float> progress = new List<float>();
                progress.Add(0.0f);
                // Progress is cumulative: points 1 apart then 1.5 apart give progress 0, 1, 2.5
                // and a lane length of 2.5.
                for (int k = 1; k < localPointsList.Count; k++)
                {
                    length += (localPointsList[k] - localPointsList[k - 1]).magnitude;
                    progress.Add(length);
                }
                localLengths.Add(length);
                localProgresses.Add(progress.ToArray());
            }
            progresses.Add(localProgresses);
            interpolatedPoints.Add(interpolated);
            lengths.Add(localLengths);
        }
    }

    /// <summary>
    /// Builds a rotation whose forward follows the lane. localWorld.up is the reference that the
    /// right vector is crossed from, and localWorld.right is the fallback when that cross product
    /// vanishes. Near the ends it uses the direction of the first or last two waypoints; elsewhere
    /// it slerps between the orientations of segment idx and the next one by how far distance lies
    /// into segment idx.
    /// </summary>
    public Quaternion getRotation(int splineMeshNum, int spline, float distance, Transform localWorld)
    {
        float[] progress = progresses[splineMeshNum][spline];
        Vector3[] interpolated = interpolatedPoints[splineMeshNum][spline];

        int idx = getIdx(0, progress.Length - 1, distance, progress);

        // getIdx gives the first point at or past distance; stepping back one makes idx the start
        // of the segment that contains it, so distance 2 on progress 0, 1, 2.5, 4 gives idx 1.
        if (idx > 0)
            --idx;

        Quaternion rotation = Quaternion.identity;
        Vector3 right;

        var localForward = localWorld.right;
        var localRight = localWorld.up;
        var localUp = localWorld.forward;

        if (idx < 1)
        {
            Vector3 forward1 = (splineNodes[splineMeshNum][spline, 1] - splineNodes[splineMeshNum][spline, 0]).normalized;
            // VectorCut zeroes tiny components before renormalizing; a direction that ends up zero
            // falls back to the last stored forward instead of passing a zero vector to
            // LookRotation.
            forward1 = VectorCut(forward1);

            forward1.Normalize();
            if (forward1 == Vector3.zero)
                forward1 = this.lastForward1;
            else
                this.lastForward1 = forward1;



            right = Vector3.Cross(localRight, forward1);
            right.Normalize();
            // A zero cross product means forward is parallel to localWorld.up, so localWorld.right
            // takes over as the right vector.
            if (right == Vector3.zero)
                right = localForward;

            localRight = Vector3.Cross(forward1, right).normalized;
            rotation = Quaternion.LookRotation(forward1, localRight);
        }
        else
            if (idx >= interpolatedPoints[splineMeshNum][spline].GetLength(0) - 2)
            {
                Vector3 forward1 = (splineNodes[splineMeshNum][spline, splineNodes[splineMeshNum].GetLength(1) - 1] - splineNodes[splineMeshNum][spline, splineNodes[splineMeshNum].GetLength(1) - 2]).normalized;
                forward1 = VectorCut(forward1);
                forward1.Normalize();
                if (forward1 == Vector3.zero)
                    forward1 = this.lastForward1;
                else
                    this.lastForward1 = forward1;

                right = Vector3.Cross(localRight, forward1);
                right.Normalize();
                if (right == Vector3.zero)
                    right = localForward;


                localRight = Vector3.Cross(forward1, right).normalized;
                rotation = Quaternion.LookRotation(forward1, localRight);
            }
            else
            {
                float splineLength = (interpolated[idx + 1] - interpolated[idx]).magnitude;

                float relativeDistance = distance - progress[idx];

                float t = 0;
                // A zero-length segment leaves t at 0, so the first of the two orientations is
                // used.
                if (splineLength != 0)
                    t = relativeDistance / splineLength;



                Vector3 right1;
                Vector3 forward1 = (interpolatedPoints[splineMeshNum][spline][idx + 1] - interpolatedPoints[splineMeshNum][spline][idx]).normalized;
                forward1 = VectorCut(forward1);
                forward1.Normalize();
                if (forward1 == Vector3.zero)
                    forward1 = this.lastForward1;
                else
                    this.lastForward1 = forward1;

              


                right1 = Vector3.Cross(localRight, forward1);
                right1.Normalize();
                if (right1 == Vector3.zero)
                    right1 = localForward;



                Vector3 localRight1 = Vector3.Cross(forward1, right1).normalized;

                Vector3 forward2 = (interpolatedPoints[splineMeshNum][spline][idx + 2] - interpolatedPoints[splineMeshNum][spline][idx + 1]).normalized;
                forward2 = VectorCut(forward2);
                forward2.Normalize();
                if (forward2 == Vector3.zero)
                    forward2 = this.lastForward2;
                else
                    this.lastForward2 = forward2;

              

                right = Vector3.Cross(localRight, forward2);
                right.Normalize();
                if (right == Vector3.zero)
                    right = localForward;

                Vector3 localRight2 = Vector3.Cross(forward2, right).normalized;

                if (relativeDistance / splineLength > 1.0f)
                    Debug.Log("Ratio: " + relativeDistance / splineLength);

                rotation = Quaternion.Slerp(Quaternion.LookRotation(forward1, localRight1),
                    Quaternion.LookRotation(forward2, localRight2), t);
            }
        prevRot = rotation;

        return rotation;

    }

    /// <summary>
    /// Components under 0.01 in absolute value become exactly 0; (0.005, 0.6, 0.8) becomes (0, 0.6,
    /// 0.8).
    /// </summary>
    private Vector3 VectorCut(Vector3 vector)
    {
        vector.x = Mathf.Abs(vector.x) < 0.01f ? 0.0f : vector.x;
        vector.y = Mathf.Abs(vector.y) < 0.01f ? 0.0f : vector.y;
        vector.z = Mathf.Abs(vector.z) < 0.01f ? 0.0f : vector.z;
        return vector;
    }

    /// <summary>
    /// Binary search over the sorted progress array: returns the lowest index in s..e whose value
    /// is at or above value, or e when value exceeds them all. With progress 0, 1, 2.5, 4 and value
    /// 2, the range narrows from 0..3 to 2..3 to 2.
    /// </summary>
    private int getIdx(int s, int e, float value, float[] prg)
    {
        if (e == s)
            return e;

        if (value <= prg[(s + e) / 2])
            return getIdx(s, (s + e) / 2, value, prg);
        else
            return getIdx((s + e) / 2 + 1, e, value, prg);
    }

    public float GetDistance(int splineMeshNum, int spline, float ratio)
    {
        float length = lengths[splineMeshNum][spline];
    
        return length * ratio;
    }

    /// <summary>
    /// Converts a distance to a fraction by point index rather than by length: every segment counts
    /// as 1/pieces. With 4 segments and a distance halfway through segment 1, the result is (1 +
    /// 0.5) / 4 = 0.375, whatever the segment lengths are. Distances past the end return 1.
    /// </summary>
    public float GetRatio(int splineMeshNum, int spline, float distance)
    {
        float length = lengths[splineMeshNum][spline];
        int pieces = interpolatedPoints[splineMeshNum][spline].Length - 1;

        float[] progress = progresses[splineMeshNum][spline];
        Vector3[] interpolated = interpolatedPoints[splineMeshNum][spline];

        int idx = getIdx(0, progress.Length - 1, distance, progress);

        if (idx > 0)
            --idx;

        if (distance > length)
            return 1.0f;

        float relativeDistance = distance - progress[idx];
        float splineLength = (interpolated[idx + 1] - interpolated[idx]).magnitude;


        float localRatio = relativeDistance / splineLength;
        float ratio = idx * 1.0f / pieces + localRatio * 1.0f / pieces;
        return ratio;
    }

    /// <summary>
    /// Maps a distance on one lane to the matching distance on nextSpline of the same array by
    /// keeping the segment index and the fraction through it. Distance 11 inside segment [10, 12]
    /// is halfway, so a next-lane segment [9, 13] yields 11. Past the end, it returns the next
    /// lane's full length.
    /// </summary>
    public float GetRelativeDistance(int splineMeshNum, int spline, float distance, int nextSpline)
    {
        float[] progress = progresses[splineMeshNum][spline];
        float length = lengths[splineMeshNum][spline];
        float[] nextProgress = progresses[splineMeshNum][nextSpline];
        int idx = getIdx(0, progress.Length - 1, distance, progress);
        if (idx > 0)
            --idx;

        if (distance > length)
            return lengths[splineMeshNum][nextSpline];

        float localDelta = progress[idx + 1] - progress[idx];

        float localDistanceRatio = (distance - progress[idx]) / localDelta;

        float relativeRatio = nextProgress[idx] + localDistanceRatio * (nextProgress[idx + 1] - nextProgress[idx]);
        return relativeRatio;
    }

    /// <summary>
    /// Scales ratio by the total length, so it inverts GetDistance but not GetRatio; the success
    /// flag is dropped, so a ratio above 1 yields Vector3.zero.
    /// </summary>
    public Vector3 GetNormalizedPosition(int splineMeshNum, int spline, float ratio)
    {
        float length = lengths[splineMeshNum][spline];
        bool ss;
        return getPos(splineMeshNum,spline, length * ratio, out ss);
    }

    /// <summary>
    /// Past the lane's length, it returns Vector3.zero with success false; otherwise it
    /// interpolates linearly inside the segment that holds distance.
    /// </summary>
    public Vector3 getPos(int splineMeshNum,int spline, float distance, out bool success)
    {
        success = false;
        float length = lengths[splineMeshNum][spline];
        float[] progress = progresses[splineMeshNum][spline];
        Vector3[] interpolated = interpolatedPoints[splineMeshNum][spline];
        int idx = getIdx(0, progress.Length - 1, distance, progress);
        if (idx > 0)
            --idx;

        if (distance > length)
        {
            return Vector3.zero;
        }

        float relativeDistance = distance - progress[idx];
        float splineLength = (interpolated[idx + 1] - interpolated[idx]).magnitude;

        success = true;

        return Vector3.Lerp(interpolated[idx], interpolated[idx + 1], relativeDistance / splineLength);
    }
}
/// <summary>
/// Lazily created single instance, reached through I, which keeps one SplineInfo per node
/// identifier for the life of the process.
/// </summary>
public class SplineManager
{
    private static SplineManager mgr;
    /// <summary>
    /// Lane count passed to ImportSpline.GetWaypoints for every mesh.
    /// </summary>
    static int laneCount = 3;
    Dictionary<Guid, SplineInfo> segments = new Dictionary<Guid, SplineInfo>();

    private SplineManager()
    {

    }

    public static SplineManager I
    {
        get
        {
            if (mgr == null)
                mgr = new SplineManager();
            return mgr;
        }
    }


    /// <summary>
    /// On a cache miss, it scans every transform under the node, the node's own included, for the
    /// SplineMesh tag.
    /// </summary>
    public SplineInfo this[MapNode m]
    {
        get
        {
            if (segments.ContainsKey(m.nodeIdentifier))
            {
                return segments[m.nodeIdentifier];
            }
            else
            {
                List<Vector3[,]> localSplines = new List<Vector3[,]>();
                var splines = m.RelatedNode.GetComponentsInChildren<Transform>();
                int counter = 0;
                List<Vector3[]> orientations = new List<Vector3[]>();
                foreach (var spline in splines)
                {
                    if (spline.tag == "SplineMesh")
                    {
                    counter++;
                    Vector3 offset=-(m.RelatedNode.transform.position);
                    localSplines.Add(ImportSpline.GetWaypoints(spline.gameObject.GetComponent<MeshFilter>().mesh,laneCount,spline,offset));
                    orientations.Add(new Vector3[] { m.RelatedNode.transform.right, m.RelatedNode.transform.up, m.RelatedNode.transform.forward });
                    }
                }
                // Needs at least one tagged mesh: First throws InvalidOperationException on an
                // empty list.
                var all = localSplines.First();
                
                // Each further mesh is appended along the waypoint axis lane by lane, so every
                // mesh must yield as many lanes as the first. Two meshes of 3 by 20 waypoints
                // become one 3-by-40 array; with pieces equal to the mesh count, each mesh becomes
                // one run of 20 in the constructor.
                foreach (var sp in localSplines.Skip(1))
                {

                    Vector3[,] merged = new Vector3[all.GetLength(0), all.GetLength(1) + sp.GetLength(1)];
                    for (int j = 0; j < merged.GetLength(0); j++)
                    {
                        for (int i = 0; i < all.GetLength(1); i++)
                        {
                            merged[j, i] = all[j, i];
                        }
                        for (int i = all.GetLength(1); i < merged.GetLength(1); i++)
                        {
                            merged[j, i] = sp[j, i - all.GetLength(1)];
                        }
                    }
                    all = merged;
                    
                   }
               localSplines.Clear();
                localSplines.Add(all);
                // The merged array is the only entry, so queries on this node use splineMeshNum 0.
                if (counter > 0)
                {
                    segments.Add(m.nodeIdentifier, new SplineInfo(localSplines,counter){Pieces=counter,worldOrientation=orientations});
                }
                return segments[m.nodeIdentifier];
            }

        }
    }
}
