// Test helpers: start a scene as the start builds it, in a fresh save folder, and play it through
// the host's console.
using System;
using System.Collections.Generic;
using System.IO;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
    public static readonly List<string> log = new List<string>();
    static RankingServer server;

    static Play()
    {
        Debug.output = TextWriter.Null;
        Debug.logged += line => log.Add(line);
        server = new RankingServer(0);
        server.Start();
        Environment.SetEnvironmentVariable("RANKING_PORT", server.Port.ToString());
        Scenes.Register();
    }

    /// <summary>Clears the engine and the game's statics, points saves at a new folder, loads the scene.</summary>
    public static void Start(string scene = "GameScene", string saveDir = null, int seed = 1)
    {
        Engine.Reset();
        foreach (var t in new[] { typeof(PlayerData), typeof(ChangeModeUi), typeof(TouchManager), typeof(PlayerMoveManager), typeof(SwitchingButtonScript), typeof(SaveManager) })
            t.TypeInitializer?.Invoke(null, null);
        PlayerData.money = 0;
        PlayerData.cristal = 0;
        PlayerData.relicList = null;
        PlayerData.isCostumeUnlocked = null;
        SaveManager.isLoaded = false;
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", saveDir ?? NewSaveDir());
        UnityEngine.Random.InitState(seed);
        log.Clear();
        Debug.exceptionCount = 0;
        Engine.LoadSceneNow(scene);
        Engine.Frame();
    }

    public static string NewSaveDir() => Directory.CreateTempSubdirectory("game-save").FullName;

    public static void Do(params string[] lines)
    {
        foreach (string line in lines) Host.Execute(line);
    }

    public static GameObject Find(string name) => Host.Resolve(name);
    public static T Get<T>(string name) where T : Component => Host.Resolve(name).GetComponent<T>();
    public static string Text(string name) => Get<UnityEngine.UI.Text>(name).text;
}
