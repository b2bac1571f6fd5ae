using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

/// <summary>
/// The host's part of Unity: the build's scenes, the frame loop, a finger or keys for input, and
/// what the screen shows. The example and the tests drive the game through it.
/// </summary>
public static class Host
{
    public static void Start(string prefsFile)
    {
        Engine.Reset();
        PlayerPrefs.Open(prefsFile);
        Engine.RegisterScene(0, "loading", LoadingScene.Build);
        Engine.RegisterScene(1, "menu_new2", MenuScene.Build);
        Engine.RegisterScene(2, "game", GameScene.Build);
        Application.LoadLevel(0);
        Engine.Run(0.1f);
    }

    /// <summary>
    /// Runs one command and returns what the screen shows after it.
    /// </summary>
    public static string Execute(string line)
    {
        string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        string error = null;
        switch (words[0])
        {
            case "tap":
                error = Touch(words.Length > 1 ? words[1] : null, 0);
                break;
            case "drag":
                error = Touch(words.Length > 1 ? words[1] : null, words.Length > 2 ? Number(words[2]) : 0);
                break;
            case "key":
                KeyCode key;
                if (words.Length < 2 || !Enum.TryParse(words[1], out key))
                {
                    error = "unknown key";
                    break;
                }
                Input.PressKey(key);
                Engine.Step();
                break;
            case "wait":
                Engine.Run(words.Length > 1 ? Number(words[1]) : 1);
                break;
            case "answer":
                if (!SfStandardDialog.Answer(words.Length > 1 && words[1] == "yes"))
                {
                    error = "no dialog is open";
                }
                Engine.Step();
                break;
            default:
                error = "commands: tap NAME, drag NAME DY, key KEY, wait SECONDS, answer yes|no, quit";
                break;
        }
        return (error != null ? error + "\n" : string.Empty) + Screen();
    }

    static float Number(string text)
    {
        return float.Parse(text, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// A finger on the named object's point on the screen: down for a frame, moved dy pixels up
    /// over a few frames when dragging, then lifted.
    /// </summary>
    static string Touch(string name, float dy)
    {
        GameObject target = name == null ? null : GameObject.Find(name);
        if (target == null || target.collider == null || !target.collider.enabled)
        {
            return "nothing named " + name + " to touch on the screen";
        }
        Vector3 world = target.collider.bounds.center;
        Vector3 point = Camera.main.WorldToScreenPoint(world);
        point.z = 0;
        Input.SetMouse(true, point);
        Engine.Step();
        const int moves = 5;
        for (int i = 0; dy != 0 && i < moves; i++)
        {
            point.y += dy / moves;
            Input.SetMouse(true, point);
            Engine.Step();
        }
        Input.SetMouse(false, point);
        Engine.Step();
        return null;
    }

    /// <summary>
    /// The active scene, the texts of visible TextMeshes by object name, an open dialog, and the
    /// lines the game logged since the last call (each once, with its count).
    /// </summary>
    public static string Screen()
    {
        StringBuilder screen = new StringBuilder();
        screen.AppendLine("scene: " + Application.loadedLevelName);
        foreach (TextMesh text in UnityEngine.Object.FindObjectsOfType(typeof(TextMesh)))
        {
            Material material = text.renderer != null ? text.renderer.sharedMaterial : null;
            if (material != null && text.renderer.enabled && material.color.a > 0 && !string.IsNullOrEmpty(text.text))
            {
                screen.AppendLine("  " + text.name + ": " + text.text.Replace("\n", " "));
            }
        }
        if (SfStandardDialog.IsOpen)
        {
            screen.AppendLine("  dialog: " + SfStandardDialog.Title + " - " + SfStandardDialog.Text + " [" + SfStandardDialog.YesLabel + "/" + SfStandardDialog.NoLabel + "]");
        }
        List<string> lines = new List<string>();
        Dictionary<string, int> repeats = new Dictionary<string, int>();
        foreach (string line in Debug.Lines)
        {
            int count;
            repeats.TryGetValue(line, out count);
            if (count == 0)
            {
                lines.Add(line);
            }
            repeats[line] = count + 1;
        }
        Debug.Lines.Clear();
        foreach (string line in lines)
        {
            screen.AppendLine("  log: " + line + (repeats[line] > 1 ? " (x" + repeats[line] + ")" : string.Empty));
        }
        return screen.ToString();
    }
}
