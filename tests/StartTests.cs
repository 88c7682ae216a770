/*
 * Checks that running the program for three frames advances the frame count to three, stores Steam
 * stats and leaves the Steam client invalid.
 */
using Steamworks;
using UnityEngine;
using Xunit;

public class StartTests : EngineTest
{
    public StartTests() : base(launch: false)
    {
    }

    [Fact]
    public void TheStartRunsTheInitializersStepsFramesAndQuitsSavingTheStats()
    {
        // The count is snapshotted so the later check asserts an increase from this run, not an
        // absolute total.
        int storedBefore = SteamUserStats.StoreCount;

        Program.Run(3);

        Assert.Equal(3, Time.frameCount);
        Assert.True(SteamUserStats.StoreCount > storedBefore);
        Assert.False(SteamClient.IsValid);
    }
}
