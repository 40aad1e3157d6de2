using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts the program as the start command does, on a fresh engine and data folder.</summary>
public abstract class GameTest : IDisposable
{
    protected readonly string Data = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
    protected readonly StringWriter Log = new StringWriter();
    readonly TextWriter mConsole = Console.Out;

    protected GameTest()
    {
        Console.SetOut(Log);
        Restart();
    }

    /// <summary>Boots again on the same data folder, as a restart of the app does.</summary>
    protected void Restart(string scene = null)
    {
        Program.Boot(Data, scene);
        GameDataCenter.NewInstance();
        Run(1.5f);
    }

    protected static void Run(float seconds) { Program.Run(seconds, false); }
    protected static GameObject Find(string path) { return GameObject.Find(path); }
    protected static void Click(string path) { Program.Click(path); }

    public void Dispose()
    {
        Console.SetOut(mConsole);
        try { Directory.Delete(Data, true); } catch (IOException) { }
    }
}
