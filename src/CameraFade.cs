using UnityEngine;

/// <summary>
/// A full-screen overlay of one colour whose alpha is faded in or out.
/// </summary>
public static class CameraFade
{
    private static Fader fader;

    /// <summary>
    /// isFadeIn true uncovers the screen (alpha 1 to 0), false covers it (alpha 0 to 1).
    /// </summary>
    public static void StartAlphaFade(Color color, bool isFadeIn, float seconds, float delay)
    {
        if (fader == null)
        {
            fader = new GameObject("CameraFade").AddComponent<Fader>();
        }
        fader.color = color;
        fader.from = isFadeIn ? 1 : 0;
        fader.to = isFadeIn ? 0 : 1;
        fader.color.a = fader.from;
        fader.seconds = seconds;
        fader.delay = delay;
        fader.time = 0;
    }

    public static void Die()
    {
        if (fader != null)
        {
            Object.Destroy(fader.gameObject);
        }
        fader = null;
    }

    public class Fader : MonoBehaviour
    {
        public Color color;
        public float from;
        public float to;
        public float seconds;
        public float delay;
        public float time;

        void Update()
        {
            if (delay > 0)
            {
                delay -= Time.deltaTime;
                return;
            }
            time += Time.deltaTime;
            color.a = seconds > 0 ? Mathf.Lerp(from, to, time / seconds) : to;
        }
    }
}
