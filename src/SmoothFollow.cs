using UnityEngine;

/// <summary>
/// On the main camera: follows the target from behind and above.
/// </summary>
public class SmoothFollow : MonoBehaviour
{
    public enum ECameraType
    {
        Standard
    }

    public Transform target;
    public float distance = 4f;
    public float height = 2.5f;
    public float lookHeight = 1f;
    public float damping = 8f;
    /// <summary>
    /// MoveHigher lifts the camera this much; it then settles back on its follow point.
    /// </summary>
    public float higher = 2f;
    public float shakeTime = 0.3f;
    /// <summary>
    /// Raised by each BoostTrigger; PlayerMove reads it as its boost target.
    /// </summary>
    public int SpeedLevel;
    public ECameraType type = ECameraType.Standard;

    private float shakeAmount;
    private float shakeTimer;

    void LateUpdate()
    {
        if (target == null)
        {
            return;
        }
        transform.position = Vector3.Lerp(transform.position, FollowPoint(), Time.deltaTime * damping);
        if (shakeTimer > 0)
        {
            shakeTimer -= Time.deltaTime;
            transform.position += Vector3.up * shakeAmount * Mathf.Sin(shakeTimer * 60f) * (shakeTimer / shakeTime);
        }
        transform.LookAt(target.position + Vector3.up * lookHeight, Vector3.up);
    }

    public void ShakeCamera(float amount)
    {
        shakeAmount = amount;
        shakeTimer = shakeTime;
    }

    public void MoveHigher()
    {
        transform.position += Vector3.up * higher;
    }

    public void ResetPosition()
    {
        if (target != null)
        {
            transform.position = FollowPoint();
            transform.LookAt(target.position + Vector3.up * lookHeight, Vector3.up);
        }
    }

    private Vector3 FollowPoint()
    {
        return target.position - target.forward * distance + Vector3.up * height;
    }
}
