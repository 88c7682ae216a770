// The start: does Unity's part and no more. Runs the game's [RuntimeInitializeOnLoadMethod]s through the engine
// stand-in, steps frames (a count from the command line), then quits the way Unity does.
using UnityEngine;
using UnityEngine.AddressableAssets;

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
        Launch();
        Engine.Step(frames);
        Engine.Quit();
    }

    // What the built game holds when it starts: its Addressables content (the art isn't here: a blank
    // placeholder stands for the props preloaded in the background), then the game's start-up methods.
    public static void Launch()
    {
        Addressables.Register("BackgroundProp", Engine.NewPrefab("Background prop"), "PreLoadOnBackground");
        Engine.Start(typeof(GameInitializer).Assembly);
    }
}
