using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts on a clean slate: a fresh persistentDataPath, an empty engine and the game's
/// static state as at launch.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string DataPath;

    protected GameTest()
    {
        DataPath = Path.Combine(Path.GetTempPath(), "stiltgame-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(DataPath);
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", DataPath);
        Environment.SetEnvironmentVariable("STEAM_USER_ID", "76561190000000001");
        Host.Reset();
        LevelScene.Extra = null;
        foreach (var (field, value) in launch)
            field.SetValue(null, value is Array a ? a.Clone() : value is IList list ? Activator.CreateInstance(value.GetType(), list) : value);
    }

    /// <summary>The game's static fields as they stand at launch.</summary>
    static readonly List<(FieldInfo, object)> launch = typeof(SaveCode).Assembly.GetTypes()
        .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
        .Where(f => !f.IsLiteral && !f.IsInitOnly && !f.DeclaringType.IsGenericTypeDefinition)
        .Select(f => (f, f.GetValue(null) is Array a ? a.Clone() : f.GetValue(null))).ToList();

    /// <summary>A test whose scripts threw fails, though the frame went on.</summary>
    public void Dispose()
    {
        var errors = Host.errors.Select(e => e.ToString()).ToList();
        Host.Reset();
        Directory.Delete(DataPath, true);
        Assert.Empty(errors);
    }

    protected const float Dt = 0.02f;

    /// <summary>Runs frames for a span of seconds.</summary>
    protected static void Run(float seconds)
    {
        for (float t = 0; t < seconds - 1e-4f; t += Dt) Host.Frame(Dt);
    }

    /// <summary>Holds a key down for a span of seconds, then lets it go.</summary>
    protected static void Hold(KeyCode key, float seconds)
    {
        Host.Press(key);
        Run(seconds);
        Host.Release(key);
    }

    /// <summary>Presses a key for one frame, then releases it for the next.</summary>
    protected static void Tap(params KeyCode[] keys)
    {
        foreach (var key in keys)
        {
            Host.Press(key);
            Run(Dt);
            Host.Release(key);
            Run(Dt);
        }
    }

    protected static string SavePath => Path.Combine(Application.persistentDataPath, "76561190000000001", "playerInfo.dat");
}

static class TestExtensions
{
    /// <summary>The child of that name, or null.</summary>
    public static Transform Find(this Transform t, string name)
    {
        foreach (Transform child in t) if (child.name == name) return child;
        return null;
    }
}
