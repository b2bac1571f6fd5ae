using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One placed track segment. SplineManager keys its spline data by nodeIdentifier.
/// </summary>
public class MapNode
{
    public Guid nodeIdentifier = Guid.NewGuid();
    public GameObject RelatedNode;
    /// <summary>
    /// The segment's world position; the spline data is relative to it.
    /// </summary>
    public Vector3 Position;
    public List<MapNode> NextNodes = new List<MapNode>();
}
