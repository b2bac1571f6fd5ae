using System.Collections;
using UnityEngine;

/// <summary>
/// A pop-up text (the DynamiTexts template's copies): shows its text, rises and fades, then destroys
/// itself.
/// </summary>
public class Points : MonoBehaviour
{
    public float lifeTime = 1f;
    public float riseSpeed = 1f;

    /// <summary>
    /// The flag is always false at the callers and changes nothing.
    /// </summary>
    public void OnStart(string text, bool flag)
    {
        GetComponent<TextMesh>().text = text;
        StartCoroutine(RiseAndFade());
    }

    IEnumerator RiseAndFade()
    {
        Color color = renderer.material.color;
        for (float time = 0; time < lifeTime; time += Time.deltaTime)
        {
            transform.localPosition += Vector3.up * riseSpeed * Time.deltaTime;
            color.a = 1 - time / lifeTime;
            renderer.material.color = color;
            yield return null;
        }
        Destroy(gameObject);
    }
}
