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
            Assert.DoesNotContain(seen, l => l.EndsWith(" is not on screen"));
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

    // From the main menu, a training battle without hints.
    public Game Training()
    {
        return Do("click 2", "click 301", "click 104", "click 105");
    }

    // In the build menu: picks building type t, closes its info, drags the view by (dx, dy) pixels and puts it there.
    public Game Put(int t, int dx, int dy)
    {
        return Do("click " + (800 + t), "click 104", $"drag 640 360 {640 + dx} {360 + dy}", "click 830");
    }

    // Runs frames until done (at most n); a unit falling gets its animation's end event.
    public void RunUntil(Func<bool> done, int n)
    {
        for (int i = 0; i < n && !done(); i++)
        {
            player.Run(1);
            if ((Get<ushort>("stateMenu0") & 1024) != 0) Do("event FallEnd");
        }
    }

    // The screen point (pixels, "x y") where the main camera shows a point of the world.
    public static string OnScreen(Vector3 p)
    {
        return Player.OnScreen(p);
    }

    // The chooser's entry i, or null where it is not listed.
    public static string Choice(int i)
    {
        return Shown("MenuChooseContent/" + i) ? Text("MenuChooseContent/" + i + "/Text") : null;
    }

    public static GameObject Object(string name)
    {
        return Player.Object(name);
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
