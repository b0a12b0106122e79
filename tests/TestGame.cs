// Starts the game as the host does, with its settings pointed at a fresh temporary folder.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class TestGame {
    public static string NewStateFolder() {
        string folder = Path.Combine(Path.GetTempPath(), "warzone-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        return folder;
    }

    /// <summary>Starts the host on the given state folder and device, from the repo's data.</summary>
    public static GameHost Start(string stateFolder, string deviceId) {
        Environment.SetEnvironmentVariable("WARZONE_PLAYERPREFS", Path.Combine(stateFolder, "playerprefs.json"));
        Environment.SetEnvironmentVariable("WARZONE_BACKEND_STATE", Path.Combine(stateFolder, "backend.json"));
        Environment.SetEnvironmentVariable("WARZONE_DEVICE_ID", deviceId);
        Environment.SetEnvironmentVariable("WARZONE_DATA", Path.Combine(RepoRoot(), "data"));
        EngineLoop.Reset();
        // A new process starts single-player; a multiplayer test before this one would leave it off.
        GameManager.IsSinglePlayer = true;
        GameHost host = new GameHost(new StringWriter());
        host.Start();
        return host;
    }

    /// <summary>Starts a device on the state folder and takes it through the splash screen and the tutorial to the menu.</summary>
    public static GameHost StartInMenu(string stateFolder, string deviceId) {
        GameHost host = Start(stateFolder, deviceId);
        host.Wait(3);
        host.Key(KeyCode.Space);
        host.Wait(0.5f);
        host.Click("Next");
        host.Click("Next");
        host.Type("Name", "Tester");
        host.Click("Confirm");
        host.Wait(1);
        return host;
    }

    private static string RepoRoot() {
        string dir = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(dir, "Warzone.sln"))) {
            dir = Path.GetDirectoryName(dir);
        }
        return dir;
    }
}
