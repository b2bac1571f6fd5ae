using System;
using UnityEngine;

/// <summary>
/// The start: plays Unity's part. Registers the build's scenes, loads scene 0, runs the frame loop
/// and takes the player's commands from standard input until "quit" or the end of input.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        string prefs = "profile.txt";
        for (int i = 0; i < args.Length - 1; i++)
        {
            if (args[i] == "--prefs")
            {
                prefs = args[i + 1];
            }
        }

        Host.Start(prefs);
        Console.Write(Host.Screen());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0)
            {
                continue;
            }
            if (line == "quit")
            {
                break;
            }
            Console.WriteLine("> " + line);
            Console.Write(Host.Execute(line));
        }
        // As Unity does when the application quits.
        PlayerPrefs.Save();
    }
}
