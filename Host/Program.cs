// The start: starts the game server stand-in (or takes --server URL), registers the scenes, loads the
// first one and runs the engine stand-in's frame loop until the game quits or --frames N have run.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static int Main(string[] args)
    {
        int frames = -1;
        string server = null;
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--frames") frames = int.Parse(args[i + 1]);
            else if (args[i] == "--server") server = args[i + 1];
        }
        if (server == null)
        {
            server = GameServer.Server.Start();
            MainScene.PointNetConfig(server, GameServer.Server.SocketUrl);
        }
        else
        {
            MainScene.PointNetConfig(server, "ws" + server.Substring(4));
        }
        Console.WriteLine("server: " + server);

        MainScene.Register();
        SceneManager.LoadScene("EmptyScene");
        for (int n = 0; (frames < 0 || n < frames) && !EngineLoop.IsQuitting; n++)
        {
            EngineLoop.Step();
            if (frames < 0) System.Threading.Thread.Sleep((int)(EngineLoop.DefaultDeltaTime * 1000));
        }
        if (!EngineLoop.IsQuitting) EngineLoop.Quit();
        GameServer.Server.Stop();
        // As on a device, quitting ends the game's own threads too.
        Environment.Exit(0);
        return 0;
    }
}
