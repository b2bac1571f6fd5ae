/*
 * Lays a row of coin clones along one randomly picked lane of a segment's spline: straight,
 * weaving toward the neighbouring lane, or arching upward. Points come from the spline's first
 * curve, clamped to the lane's length, then shifted by the node position and the row height, and
 * each coin is parented under the segment's object.
 */
using UnityEngine;

/// <summary>
/// Places a row of coins (clones of Item, so named "Item(Clone)") on each newly laid segment,
/// in one of the ECoinPresetType patterns.
/// </summary>
public class CollectableManager : SingletonBehaviour<CollectableManager>
{
    public enum PowerUpType
    {
        DoublePoints,
        Magnet,
        BonusLevel,
        Immortality
    }

    public GameObject Item;
    public int CoinsInRow = 8;
    public float Spacing = 1.5f;
    public float Height = 0.5f;
    public float JumpHeight = 1.5f;

    public void PlaceCoins(MapNode node)
    {
        // One coin would make t's denominator zero.
        if (Item == null || CoinsInRow < 2)
        {
            return;
        }
        SplineInfo spline = SplineManager.I[node];
        int lane = WorldManager.Random.Next(3);
        // Weave target: lane 0 goes to 1, 1 to 2, 2 back to 1.
        int otherLane = lane == 2 ? 1 : lane + 1;
        ECoinPresetType preset = (ECoinPresetType)WorldManager.Random.Next(3);
        float rowLength = (CoinsInRow - 1) * Spacing;
        // Example: lane length 20 and rowLength 10.5 (8 coins, spacing 1.5) give a start in [0,
        // 9.5); a shorter lane gives 0.
        float start = (float)WorldManager.Random.NextDouble() * Mathf.Max(0, spline.lengths[0][lane] - rowLength);
        for (int i = 0; i < CoinsInRow; i++)
        {
            float t = i / (float)(CoinsInRow - 1);
            float distance = start + i * Spacing;
            Vector3 position = LanePoint(spline, lane, distance);
            if (preset == ECoinPresetType.HORIZONTAL_WAVE)
            {
                // Sin(PI * t) is 0 at both ends and 1 mid-row, so the weave and the jump arc peak
                // at the middle.
                position = Vector3.Lerp(position, LanePoint(spline, otherLane, distance), Mathf.Sin(Mathf.PI * t));
            }
            float height = Height + (preset == ECoinPresetType.JUMP ? JumpHeight * Mathf.Sin(Mathf.PI * t) : 0);
            GameObject coin = Instantiate(Item, node.Position + position + Vector3.up * height, Quaternion.identity) as GameObject;
            coin.transform.parent = node.RelatedNode.transform;
        }
    }

    private Vector3 LanePoint(SplineInfo spline, int lane, float distance)
    {
        bool found;
        // Past the lane's end, coins bunch at its last point.
        return spline.getPos(0, lane, Mathf.Min(distance, spline.lengths[0][lane]), out found);
    }
}
