/*
 * The game's start: registers the scenes, starts the ranking server stand-in on $RANKING_PORT (3000) unless
 * something already listens there, loads the scene named on the command line (GameScene by
 * default) and hands standard input to the host's console.
 */
using System;
using System.Net.Sockets;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        Scenes.Register();
        if (!Listening(Scenes.Port))
        {
            new RankingServer(Scenes.Port).Start();
            Console.WriteLine("Ranking server stand-in started on http://127.0.0.1:" + Scenes.Port + "/");
        }
        Engine.LoadSceneNow(args.Length > 0 ? args[0] : "GameScene");
        Host.Run(Console.In);
    }

    static bool Listening(int port)
    {
        try
        {
            using var client = new TcpClient();
            client.Connect("127.0.0.1", port);
            return true;
        }
        catch (SocketException) { return false; }
    }
}
