using System;
using UnityEngine;

public static class GameVersion
{
    // Version name can be modified in per-platform player settings.
    // Final string: gameData.MajorVersionNumber + "." + gameData.BuildNumber + "." + gameData.MinorVersionNumber;
    // Build number adjusted automatically if specified in Build Settings (i.e. for Jenkins).
    public const int MajorVersion = 0;
    /// <summary>
    /// Goes in the third place of the final string, after the build number.
    /// </summary>
    public const int MinorVersion = 2;
    public const int BuildNumber = 1;

    // This is used for Android and iOS.
    public const int BundleVersionCode = 11;

    /// <summary>
    /// Note Version puts BuildNumber third.
    /// </summary>
    public static Version ClientGameVersion = new Version(MajorVersion, MinorVersion, BuildNumber);
}
