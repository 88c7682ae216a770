// The start: does Unity's part and no more. Runs the game's [RuntimeInitializeOnLoadMethod]s through the engine
// stand-in, steps frames (a count from the command line), then quits the way Unity does.
using System;
using UnityEngine;

public static class Program
{
    public const int DefaultFrameCount = 10;

    public static int Main(string[] args)
    {
        int frames = args.Length > 0 ? int.Parse(args[0]) : DefaultFrameCount;
        Run(frames);
        return 0;
    }

    public static void Run(int frames)
    {
        Engine.Start(typeof(GameInitializer).Assembly);
        Engine.Step(frames);
        Engine.Quit();
    }
}
