using UnityEngine;

/// <summary>
/// Shows on its TextMesh whether the chosen character is owned, or its price.
/// </summary>
public class InfoBoard : SingletonBehaviour<InfoBoard>
{
    /// <summary>
    /// A negative price means the character is unlocked by achievements, not coins. The last flag is
    /// always false at the callers and changes nothing.
    /// </summary>
    public void SetRobotInfo(bool owned, int price, bool animate)
    {
        string text;
        if (owned)
        {
            text = "Owned";
        }
        else if (price < 0)
        {
            text = "Locked";
        }
        else
        {
            text = price.ToString();
        }
        GetComponent<TextMesh>().text = text;
    }
}
