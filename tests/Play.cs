// Test helpers: start a scene as the start builds it, in a fresh save folder, and play it through
// the host's console.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
    public static readonly List<string> log = new List<string>();
    static RankingServer server;

    /// <summary>The game's static fields as they were before any scene ran.</summary>
    static readonly Dictionary<FieldInfo, object> initial = new[] { typeof(PlayerData), typeof(ChangeModeUi), typeof(TouchManager),
            typeof(PlayerMoveManager), typeof(SwitchingButtonScript), typeof(SaveManager), typeof(RelicDisplayManager), typeof(OnlineManager) }
        .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
        .Where(f => !f.IsLiteral && !f.IsInitOnly).ToDictionary(f => f, f => f.GetValue(null));

    static Play()
    {
        if (Directory.Exists(saves)) Directory.Delete(saves, true);
        Debug.output = TextWriter.Null;
        Debug.logged += line => log.Add(line);
        server = new RankingServer(0);
        server.Start();
        AppDomain.CurrentDomain.ProcessExit += (sender, e) => server.Stop();
        Environment.SetEnvironmentVariable("RANKING_PORT", server.Port.ToString());
        Scenes.Register();
    }

    /// <summary>Clears the engine and the game's statics, points saves at a new folder, loads the scene.</summary>
    public static void Start(string scene = "GameScene", string saveDir = null, int seed = 1, Action setup = null)
    {
        Engine.Reset();
        foreach (var pair in initial) pair.Key.SetValue(null, pair.Value);
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", saveDir ?? NewSaveDir());
        UnityEngine.Random.InitState(seed);
        setup?.Invoke();
        log.Clear();
        Debug.exceptionCount = 0;
        Engine.LoadSceneNow(scene);
        Engine.Frame();
    }

    static readonly string saves = Path.Combine(Path.GetTempPath(), "game-test-saves");
    static int saveCount;

    public static string NewSaveDir() => Directory.CreateDirectory(Path.Combine(saves, (++saveCount).ToString())).FullName;

    public static void Do(params string[] lines)
    {
        foreach (string line in lines) Host.Execute(line);
    }

    /// <summary>One tile along a pad: press it, let go at once, wait for the player to settle.</summary>
    public static void Step(string pad, int tiles = 1)
    {
        for (int i = 0; i < tiles; i++) Do("press " + pad, "release " + pad, "wait 0.6");
    }

    public static PlayerMoveManager Player => Find("player").GetComponent<PlayerMoveManager>();

    /// <summary>Puts the player on grid tile (x, y) as if it had walked there.</summary>
    public static void PutPlayerOn(int x, int y)
    {
        Vector3 at = LandManager.instance.GetWorldPositionFromXY(new Vector3(x, y));
        Player.transform.position = at;
        Player.SetDestination(at);
        Do("wait 0.1");
    }

    public static GameObject Find(string name) => Host.Resolve(name);
    public static T Get<T>(string name) where T : Component => Host.Resolve(name).GetComponent<T>();
    public static string Text(string name) => Get<UnityEngine.UI.Text>(name).text;
}
