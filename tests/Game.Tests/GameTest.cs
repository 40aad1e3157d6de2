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

    protected const int ServerPort = 18765;

    /// <summary>The game server's stand-in serves the whole run; the proxy setting points the game's URLs at it.</summary>
    static GameTest()
    {
        Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + ServerPort);
        Server.Start(ServerPort);
    }

    protected GameTest()
    {
        Server.Reset();
        Console.SetOut(Log);
        Restart();
    }

    /// <summary>Boots again on the same data folder (or another phone's), as a restart of the app does.</summary>
    protected void Restart(string scene = null, string folder = null)
    {
        Program.Boot(folder ?? Data, scene);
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

/// <summary>Tests that play in GameMain, entered as the title's start button does.</summary>
public abstract class MainTest : GameTest
{
    protected static GameDataCenter Center { get { return GameDataCenter.Instance; } }
    protected static GameMainManager Main { get { return GameMainManager.Instance; } }

    protected static OMonster AddMonster(int id, int level = 1)
    {
        OMonster monster = CMonsterManager.Instance.GetMonster(id);
        monster.mLevel = level;
        Center.AddMonster(monster);
        return monster;
    }

    protected static void GiveWater(int seconds = 900)
    {
        Center.mUseWaterTime = System.DateTime.Now;
        Center.mUseWaterSeconds = seconds;
        Center.mLastRefresh = System.DateTime.Now;
    }

    /// <summary>Enters GameMain with the tutorial over, unless a test keeps it on.</summary>
    protected void EnterGame(bool tutorial = false)
    {
        Center.IsGameHelp = tutorial;
        Click("IBtn_Start");
        Run(0.3f);
    }

    /// <summary>Presses the mouse on an object's screen point for a frame (the screen centre is 0,0).</summary>
    protected static void Press(GameObject go)
    {
        Vector3 p = go.transform.position;
        Host.SetMouse(true, p.x + Screen.width / 2f, p.y + Screen.height / 2f);
        Run(Program.Step);
        Host.SetMouse(false, 0, 0);
        Run(Program.Step);
    }

    /// <summary>Presses the mouse at a screen point for a frame.</summary>
    protected static void TapAt(float x, float y)
    {
        Host.SetMouse(true, x, y);
        Run(Program.Step);
        Host.SetMouse(false, x, y);
        Run(Program.Step);
    }

    protected static void ClickOK()
    {
        Click("MessageBox/Btn_OK");
        Run(0.1f);
    }

    protected static string Message { get { return GlobalModule.Instance.mMessageBox.Label_Msg.text; } }
}
