using UnityEngine;

/// <summary>
/// What Unity's editor would hold for the scenes: objects with their components and inspector
/// values, and blank placeholder meshes, materials, sounds and clips.
/// </summary>
public static class SceneKit
{
    public static GameObject Make(string name, Transform parent, Vector3 localPosition)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            go.transform.parent = parent;
        }
        go.transform.localPosition = localPosition;
        return go;
    }

    public static Material Mat(string shader = "Diffuse")
    {
        return new Material(Shader.Find(shader));
    }

    /// <summary>
    /// A visible box (placeholder mesh and material) with a box collider of that size.
    /// </summary>
    public static GameObject Box(string name, Transform parent, Vector3 localPosition, Vector3 size, bool trigger = false)
    {
        GameObject go = Make(name, parent, localPosition);
        go.AddComponent<MeshFilter>().mesh = new Mesh();
        go.AddComponent<MeshRenderer>().sharedMaterial = Mat();
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.size = size;
        box.isTrigger = trigger;
        return go;
    }

    public static TextMesh Text(string name, Transform parent, Vector3 localPosition, string text = "")
    {
        GameObject go = Make(name, parent, localPosition);
        go.AddComponent<MeshRenderer>().sharedMaterial = Mat("GUI/Text Shader");
        TextMesh mesh = go.AddComponent<TextMesh>();
        mesh.text = text;
        return mesh;
    }

    public static AudioSource Sound(string name, Transform parent, float length = 0.5f)
    {
        AudioSource source = Make(name, parent, Vector3.zero).AddComponent<AudioSource>();
        source.clip = new AudioClip(name, length);
        source.playOnAwake = false;
        return source;
    }

    public static ParticleSystem Particles(string name, Transform parent, Vector3 localPosition)
    {
        return Make(name, parent, localPosition).AddComponent<ParticleSystem>();
    }

    /// <summary>
    /// An Animation with clips of the given names, all of one length and looping or not.
    /// </summary>
    public static Animation Clips(GameObject go, float length, bool loop, params string[] names)
    {
        Animation animation = go.GetComponent<Animation>() ?? go.AddComponent<Animation>();
        foreach (string name in names)
        {
            animation.AddClip(name, length, loop);
        }
        return animation;
    }
}
