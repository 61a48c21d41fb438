extern alias server;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The game on the stand-in player against the server stand-in, both in this process.
public class Game : IDisposable
{
    public Player player;
    public readonly server::GameServer server;
    public readonly string data = Path.Combine(Path.GetTempPath(), "talbevan-test-" + Path.GetRandomFileName());
    public List<string> seen;
    // A loopback address of this machine (127.x.y.z), so that several runs can each have a server on 8301
    public static readonly string ip = Environment.GetEnvironmentVariable("TALBEVAN_TEST_IP") ?? "127.0.0.1";

    public Game(bool withServer = true)
    {
        if (withServer)
        {
            server = new server::GameServer(ip, 8301);
            server.Start();
        }
        player = new Player(data, ip);
        seen = player.Do("run 50");
    }

    public void Dispose()
    {
        if (server != null) server.Stop();
    }

    // Runs the commands; seen is what changed on screen with the last one.
    public Game Do(params string[] commands)
    {
        foreach (string c in commands)
        {
            seen = player.Do(c);
            Assert.DoesNotContain(seen, l => l.StartsWith("error: "));
        }
        return this;
    }

    // The game closed and started again on the same saves: its first answer (4/0) brings the server's state.
    public Game Relaunch()
    {
        player = new Player(data, ip);
        return Do("run 50");
    }

    // The server stand-in's state of the one player.
    public server::Player state
    {
        get { return (server::Player)typeof(server::GameServer).GetField("player", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(server); }
    }

    // The message box's text while it shows, else null.
    public static string Message()
    {
        return Shown("Message") ? Text("MessageText") : null;
    }

    // A new player with one base and its centre building, at the main menu.
    public Game NewPlayer()
    {
        return Do("type NicText Bob", "click 100", "type BaseNameText Alpha", "click 102", "click 830", "click 800", "click 200");
    }

    public static GameObject Object(string name)
    {
        return GameObject.all.FindLast(g => g.path == name || g.path.EndsWith("/" + name));
    }

    public static bool Shown(string name)
    {
        GameObject g = Object(name);
        return g != null && g.activeInHierarchy;
    }

    public static string Text(string name)
    {
        return Object(name).GetComponent<Text>().text;
    }

    // The game's own state, as the last answer set it.
    public T Get<T>(string field)
    {
        return (T)typeof(TalbeVan).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(player.game);
    }
}
