using System;
using UnityEngine;

/// <summary>
/// The start. Registers the scenes, builds the first one ("Title", or the one named on the command
/// line) and runs the commands read from standard input; the end of input closes the window.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        Scenes.Register();
        EngineLoop.LoadScene(args.Length > 0 ? args[0] : "Title");
        Commands.Run("frames 1");
        string line;
        while (!EngineLoop.quitting && (line = Console.ReadLine()) != null)
        {
            string output = Commands.Run(line);
            if (output.Length > 0) Console.WriteLine(output);
        }
        Application.Quit();
    }
}
