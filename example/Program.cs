using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: plays the host for the main menu scene. Runs frames, pressing the keys named on the
/// command line (each held for one frame, one second apart; "wait" lets a second pass), then prints
/// the texts shown and the scene that is active.
///     dotnet run --project example -- Return Return Return Return Space Down Return
/// </summary>
public static class Program
{
    const float Dt = 0.02f;

    public static void Main(string[] args)
    {
        if (Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH") == null)
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", System.IO.Path.Combine(Environment.CurrentDirectory, "save"));
        MenuScene.Install();
        Host.SceneBuilder = index =>
        {
            Console.WriteLine($"[host] scene {index} loaded: {UnityEngine.SceneManagement.SceneManager.GetActiveScene().name}");
            if (index == 0) MenuScene.Build();
        };
        Host.Load(0);
        Run(1.5f);
        foreach (var key in args)
        {
            if (Enum.TryParse(key, true, out KeyCode code) && code != KeyCode.None ||
                Enum.TryParse(key + "Arrow", true, out code))
            {
                Console.WriteLine($"[host] key {code}");
                Host.Press(code);
                Host.Frame(Dt);
                Host.Release(code);
            }
            else if (key != "wait") Console.WriteLine($"[host] unknown key {key}");
            Run(1.5f);
        }
        Console.WriteLine("[host] shown:");
        foreach (var go in Host.All<Transform>().Select(t => t.gameObject)
                     .Where(g => g.name.StartsWith("Intro_") || g.name == "Menu" || g.name == "PressStart"))
            Console.WriteLine("  " + go.name);
        foreach (var text in Host.All<Text>().Where(t => t.text != ""))
            Console.WriteLine($"  {text.name}: {text.text}");
        Console.WriteLine($"[host] active scene: {UnityEngine.SceneManagement.SceneManager.GetActiveScene().name}");
    }

    static void Run(float seconds)
    {
        for (float t = 0; t < seconds; t += Dt) Host.Frame(Dt);
    }
}
