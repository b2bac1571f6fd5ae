using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The track: segments laid end to end, each next segment placed at the end of the one before
/// (the last point of its middle lane). The first segment of a track is always the first prefab.
/// </summary>
public class WorldManager : SingletonBehaviour<WorldManager>
{
    public static System.Random Random = new System.Random();

    public bool DisableAnimations;
    public bool BonusLevelEnabled;
    public MapNode currentNode;

    public GameObject[] Segments;
    public GameObject[] BonusSegments;
    /// <summary>
    /// Segments kept laid ahead of the current one.
    /// </summary>
    public int SegmentsAhead = 3;
    /// <summary>
    /// Where the bonus track is laid, from the segment the player left.
    /// </summary>
    public Vector3 BonusTrackOffset = new Vector3(0, 100, 0);

    private List<MapNode> track = new List<MapNode>();
    private List<MapNode> normalTrack;
    private MapNode keptNode;
    private float keptPos;

    void Awake()
    {
        // Laid in Awake, so currentNode exists before PlayerMove's Start and FixedUpdate read it.
        LayTrack(transform.position);
    }

    public void moveToNextNode(int next)
    {
        currentNode = currentNode.NextNodes[next];
        AddSegment();
        // One segment is kept behind the current one, for the camera.
        if (track.IndexOf(currentNode) > 1)
        {
            Destroy(track[0].RelatedNode);
            track.RemoveAt(0);
        }
    }

    public void OnBonusLevel()
    {
        PlayerMove player = PlayerMove.Instance;
        keptNode = currentNode;
        keptPos = player.pos;
        normalTrack = track;
        // The bonus pickup is used up, so the player is not sent back into it on return.
        foreach (Transform child in keptNode.RelatedNode.GetComponentsInChildren<Transform>())
        {
            if (child.name == "BonusLevel")
            {
                child.gameObject.active = false;
            }
        }
        BonusLevelEnabled = true;
        LayTrack(keptNode.Position + BonusTrackOffset);
        player.StartFly();
        player.pos = 5;
        player.ResetPosition();
    }

    public void CloseBonusLevel()
    {
        GameManager.Instance.OnBonusLevelExit();
    }

    public void OnNormalLevel(bool restore)
    {
        PlayerMove player = PlayerMove.Instance;
        if (normalTrack != null)
        {
            foreach (MapNode node in track)
            {
                Destroy(node.RelatedNode);
            }
            track = normalTrack;
            normalTrack = null;
            currentNode = keptNode;
        }
        BonusLevelEnabled = false;
        player.StartRun(true);
        if (restore)
        {
            player.pos = keptPos;
        }
        player.ResetPosition();
    }

    private void LayTrack(Vector3 start)
    {
        track = new List<MapNode>();
        for (int i = 0; i <= SegmentsAhead; i++)
        {
            AddSegment(start);
        }
        currentNode = track[0];
    }

    private void AddSegment(Vector3 start = default(Vector3))
    {
        GameObject[] prefabs = BonusLevelEnabled ? BonusSegments : Segments;
        MapNode node = new MapNode();
        GameObject prefab = prefabs[0];
        if (track.Count > 0)
        {
            MapNode last = track[track.Count - 1];
            Vector3[,] lanes = SplineManager.I[last].splineNodes[0];
            start = last.Position + lanes[lanes.GetLength(0) / 2, lanes.GetLength(1) - 1];
            prefab = prefabs[Random.Next(prefabs.Length)];
            last.NextNodes.Add(node);
        }
        node.Position = start;
        node.RelatedNode = Instantiate(prefab, start, prefab.transform.rotation) as GameObject;
        track.Add(node);
        if (CollectableManager.Instance != null)
        {
            CollectableManager.Instance.PlaceCoins(node);
        }
    }
}
