/*
 * Connects to Steam once when the runtime starts. A failed connection is logged and does not stop
 * the game. Steam dispatch exceptions are written to standard error, and the client is shut down
 * when the application quits.
 */
using Steamworks;
using System;
using UnityEngine;

#region Steam

public class SteamGameInitializer
{
    [RuntimeInitializeOnLoadMethod]
    static void RunOnStart()
    {
        Debug.Log("=====================");
        Debug.Log("==== STEAM BUILD ====");
        Debug.Log("=====================");
        // The exception is caught so that a game without Steam still runs.
        try
        {
            // App id placeholder: set the game's Steam app id here.
            Steamworks.SteamClient.Init(0u, true);
        }
        catch (Exception e)
        {
            Debug.LogError($"Couldn't connect to steam. Exception: {e}");
            Debug.LogException(e);
        }
        Dispatch.OnException = (e) =>
        {
            Console.Error.WriteLine(e.Message);
            Console.Error.WriteLine(e.StackTrace);
        };

        Debug.Log($"Link with Steam done. SteamId: {SteamClient.SteamId}, Name: {SteamClient.Name}.");
        // Hooks Shutdown to quitting so every Init gets a matching Shutdown.
        Application.quitting += Quit;
    }

    static void Quit()
    {
        Steamworks.SteamClient.Shutdown();
    }
}
#endregion
