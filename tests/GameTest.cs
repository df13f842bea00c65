using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts on a clean engine, with the game's static state as at launch, an English
/// machine and a save folder of its own.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string saveDir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("GAME_SAVE_DIR", saveDir);
        Engine.Reset();
        foreach (Type type in typeof(GameData).Assembly.GetTypes())
            if (!type.ContainsGenericParameters) type.TypeInitializer?.Invoke(null, null);
        CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = new CultureInfo("en-US");
    }

    public void Dispose()
    {
        Engine.Reset();
        if (Directory.Exists(saveDir)) Directory.Delete(saveDir, true);
    }

    /// <summary>Builds objects as a scene does: they wake once build returns.</summary>
    protected static T Make<T>(string name = null, int layer = 0) where T : Component, new()
    {
        var go = new GameObject(name ?? typeof(T).Name) { layer = layer };
        return go.AddComponent<T>();
    }
}
