using System;
using System.IO;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game through the host's scene setup in a folder of its own, and drives it with the
/// host's typed commands.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string dataDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
    protected readonly StringWriter output = new StringWriter();
    protected readonly Commands host;

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dataDir);
        Environment.SetEnvironmentVariable("ADS_FILL", null);
        Environment.SetEnvironmentVariable("INTERNET_REACHABLE", null);
        Environment.SetEnvironmentVariable("SCREEN_WIDTH", null);
        EngineLoop.Reset();
        UnityEngine.Debug.errors.Clear();
        UnityEngine.Random.InitState(7);
        host = new Commands(output);
    }

    protected void Start() => Game.Start();

    /// <summary>Quits and starts again on the same saved data.</summary>
    protected void Restart()
    {
        EngineLoop.Reset();
        Game.Start();
    }

    /// <summary>
    /// A profile past the tutorial, as the tutorial leaves it: a second bow and bracer unlocked,
    /// the tutorial done and saved. Starts on it.
    /// </summary>
    protected void StartVeteran()
    {
        Start();
        UserManager.instance.bows[1].GetComponent<GachaItem>().AddCards(1);
        UserManager.instance.bracers[1].GetComponent<GachaItem>().AddCards(1);
        GameManager.instance.TutorialDone();
        GameManager.instance.UpdateGameInfo();
        Restart();
    }

    /// <summary>A veteran's first map level, from the map through the loading screen.</summary>
    protected void StartBattle()
    {
        StartVeteran();
        Run("click Level1", "click PlayButton", "wait 2");
    }

    /// <summary>The same with the electric arrow put in the quiver's second slot first.</summary>
    protected void StartBattleWithElectricArrows()
    {
        StartVeteran();
        Run("click EquipmentButton", "click Arrow_ARROW_ELECTRIC", "click BackButton", "click Level1", "click PlayButton", "wait 2");
    }

    /// <summary>Draws the bow at the screen's centre for as long as it takes to be ready, and shoots.</summary>
    protected void Shoot(float hold = 1.5f)
    {
        Run("touch 960 540", "wait " + hold.ToString(System.Globalization.CultureInfo.InvariantCulture), "release");
    }

    /// <summary>Advances until the condition holds, a frame at a time; fails after the given seconds.</summary>
    protected void Until(Func<bool> condition, float seconds, string what)
    {
        for (float t = 0; !condition(); t += EngineLoop.frameTime)
        {
            Assert.True(t < seconds, "timed out waiting for " + what);
            Run("frames 1");
        }
    }

    protected static CharacterController Hero => LevelSettings.instance.characterController;

    protected static EnemyController[] Enemies() => UnityEngine.Object.FindObjectsOfType<EnemyController>();

    protected void Run(params string[] lines)
    {
        foreach (string line in lines) host.Run(line);
    }

    /// <summary>What the game writes to standard output while the action runs.</summary>
    protected static string Logged(Action action)
    {
        var log = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(log);
        try { action(); }
        finally { Console.SetOut(console); }
        return log.ToString();
    }

    protected static GameObject Find(string path) => Commands.Find(path);
    protected static string TextOf(string path) => Find(path).GetComponent<Text>().text;

    public void Dispose()
    {
        EngineLoop.Reset();
        if (Directory.Exists(dataDir)) Directory.Delete(dataDir, true);
    }
}
