// The boot: PreStart as the Player's first scene, for a returning player with old PlayerPrefs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class BootTests
{
    [Fact]
    public void PreStartKeepsTheOldPrefsMutesTheMusicAndOpensStartScene()
    {
        Engine.Reset();
        // Each run gets its own data folder under the temp path, named with a fresh GUID, so no
        // earlier run's saved data can satisfy the PlayerData checks below.
        Engine.UseDataFolder(Path.Combine(Path.GetTempPath(), "boottests-" + Guid.NewGuid().ToString("N")));
        Scenes.Install();
        // These old PlayerPrefs values are written before PreStart loads; the asserts below expect
        // them to read back through PlayerData.
        PlayerPrefs.SetInt("userID", 2003);
        PlayerPrefs.SetString("userName", "User_2003");
        // A musicOn of 0 is expected to leave AudioListener.volume at 0 once PreStart has run.
        PlayerPrefs.SetInt("musicOn", 0);
        // Starting the volume at 1 makes the later 0 a result of PreStart.
        AudioListener.volume = 1f;
        var loaded = new List<string>();
        Action<string> onLoad = loaded.Add;
        Engine.SceneLoaded += onLoad;
        try
        {
            Assert.True(Engine.LoadScene("PreStart"));
            Engine.RunFor(2.5f);
        }
        finally
        {
            // The handler is removed in finally so the static event never keeps it after this
            // test, even when LoadScene or RunFor throws.
            Engine.SceneLoaded -= onLoad;
        }

        Assert.Equal(2003, PlayerData.GetInt("userID"));
        Assert.Equal("User_2003", PlayerData.GetString("userName"));
        Assert.Equal(0f, AudioListener.volume);
        // Only the first two loads are compared, since startScene may move on to further scenes
        // within the 2.5 seconds.
        Assert.Equal(new[] { "PreStart", "startScene" }, loaded.Take(2));
    }
}
