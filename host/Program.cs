// The start: builds the scene, runs the frame loop and takes typed commands, one per line:
// screen, wait S, quit.
using System;
using System.Globalization;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        FrameLoop.BuildScene(SceneBuilder.BuildStadium);
        FrameLoop.Step();
        Console.WriteLine(SceneBuilder.Describe());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            switch (words[0])
            {
                case "quit": return 0;
                case "screen": Console.WriteLine(SceneBuilder.Describe()); break;
                case "wait": FrameLoop.Run(float.Parse(words[1], CultureInfo.InvariantCulture)); break;
                default: Console.WriteLine("unknown command: " + words[0]); break;
            }
        }
        return 0;
    }
}
