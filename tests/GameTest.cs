using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts on a clean engine, with the game's static state as at launch, an English
/// machine and a save folder of its own.
/// </summary>
public abstract class GameTest : IDisposable
{
    /// <summary>The game's static fields as they are at launch.</summary>
    static readonly (FieldInfo, object)[] launchState = typeof(GameData).Assembly.GetTypes()
        .Where(type => !type.ContainsGenericParameters)
        .SelectMany(type => type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
        .Where(field => !field.IsLiteral && !field.IsInitOnly)
        .Select(field => (field, Copy(field.GetValue(null)))).ToArray();

    static object Copy(object value)
    {
        if (!(value is Array array)) return value;
        var copy = (Array)array.Clone();
        if (array.Rank == 1 && !array.GetType().GetElementType().IsValueType)
            for (int i = 0; i < array.Length; i++) copy.SetValue(Copy(array.GetValue(i)), i);
        return copy;
    }

    protected readonly string saveDir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("GAME_SAVE_DIR", saveDir);
        Engine.Reset();
        ResetGameState();
        CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = new CultureInfo("en-US");
    }

    /// <summary>Puts the game's static state back as it is at launch, as a restart does.</summary>
    protected static void ResetGameState()
    {
        foreach ((FieldInfo field, object value) in launchState) field.SetValue(null, Copy(value));
    }

    public void Dispose()
    {
        Engine.Reset();
        if (Directory.Exists(saveDir)) Directory.Delete(saveDir, true);
    }
}
