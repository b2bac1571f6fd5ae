using UnityEngine;

/// <summary>
/// Scene 0 "loading": a camera and the Loader, which goes on to Loader.levelToLoad.
/// </summary>
public static class LoadingScene
{
    public static void Build()
    {
        GameObject camera = SceneKit.Make("Main Camera", null, Vector3.zero);
        camera.AddComponent<Camera>();
        camera.tag = "MainCamera";
        SceneKit.Make("Loader", null, Vector3.zero).AddComponent<Loader>();
    }
}
