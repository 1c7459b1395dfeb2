using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the start command does, with its saves in a new temporary folder, and drives
/// it with the start's commands; Run returns what the game printed meanwhile.
/// </summary>
public sealed class TestGame : IDisposable
{
    readonly StringWriter output = new StringWriter();
    readonly TextWriter console = Console.Out;

    public TestGame(Action<PlayerData> save = null)
    {
        UnityEngine.Random.InitState(7);
        Application.persistentDataPath = NewDataFolder();
        PlayerData.instance = null;
        if (save != null)
        {
            save(PlayerData.instance);
            PlayerData.instance.Save();
        }
        Console.SetOut(output);
        GameHost.Boot();
    }

    public static string NewDataFolder()
    {
        return Directory.CreateTempSubdirectory("game").FullName;
    }

    /// <summary>
    /// Quits and starts the game again on the same saves.
    /// </summary>
    public void Restart()
    {
        GameHost.Boot();
    }

    public string Run(params string[] commands)
    {
        output.GetStringBuilder().Clear();
        foreach (var command in commands)
            GameHost.Command(command);
        return output.ToString();
    }

    public void Dispose()
    {
        Console.SetOut(console);
    }
}
