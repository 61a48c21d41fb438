// Stand-in for the Unity player, and the game's start: it makes the scene object with the TalbeVan
// component, points the server address at this machine, runs frames (FixedUpdate every 0.02 s of
// game time, Update each frame) and takes typed commands for the player's hands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Player
{
    public const float frameTime = 0.02f;
    public const int framesAfterCommand = 25;   // time for a request and its answer
    public readonly TalbeVan game;

    public Player(string dataPath, string ip)
    {
        EngineLoop.Reset();
        // A start is a new process: the game's static fields (the socket flags) start at their defaults
        foreach (FieldInfo f in typeof(TalbeVan).GetFields(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public))
            if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, null);
        Application.persistentDataPath = dataPath;
        game = GameObject.Find("TalbeVan").AddComponent<TalbeVan>();
        game.ip = ip;
        Scene();
    }

    // The colliders the scene's art would carry and the code never makes: the unit prototypes' body
    // colliders (under ProtoSoldat, which the code hides), and a trigger box on each prototype of the
    // base view (Proto2), over its floor (Pole) laid a little below them.
    void Scene()
    {
        foreach (string u in new[] { "soldat_all", "Tank1", "Tank2", "civil" })
            GameObject.Find("ProtoSoldat/" + u).AddComponent<CapsuleCollider>();
        Run(2);     // Start, then Start2, which takes the prototypes
        foreach (Transform t in GameObject.all.Find(g => g.name == "Proto2").transform.children.ToArray())
        {
            if (t.gameObject.name.StartsWith("pole")) t.Find("Pole").localPosition = new Vector3(0, -1, 0);
            else t.gameObject.AddComponent<Collider>().isTrigger = true;
        }
    }

    public const string help = "click N [name] | down N [name] | up N [name] | cam N | type PATH TEXT | pick PATH N | " +
        "toggle PATH on|off | touch X Y | drag X1 Y1 X2 Y2 | event NAME | back | text PATH | run N | quit";

    // Does one command, then runs the frames that follow it; returns what changed on screen.
    // Commands joined by ';' follow each other with no frames between (a double tap).
    public List<string> Do(string line)
    {
        string[] parts = line.Split(';');
        List<string> seen = new List<string>();
        for (int i = 0; i < parts.Length; i++) seen.AddRange(Do(parts[i], i < parts.Length - 1 ? 0 : framesAfterCommand));
        return seen;
    }

    List<string> Do(string line, int frames)
    {
        string[] a = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
        List<string> seen = new List<string>();
        if (a.Length == 0) return seen;
        switch (a[0])
        {
            case "click": Press("clickButton", a); break;
            case "down": Press("DownButton", a); break;
            case "up": Press("UpButton", a); break;
            case "cam": game.setCam(int.Parse(a[1])); break;
            case "type": GameObject.Find(a[1]).GetComponent<Text>().text = a.Length > 2 ? a[2] : ""; break;  // the text an input field shows
            case "pick": GameObject.Find(a[1]).GetComponent<Dropdown>().value = int.Parse(a[2]); break;
            case "toggle": GameObject.Find(a[1]).GetComponent<Toggle>().isOn = a[2] == "on"; break;
            case "touch":
            case "drag":
                float[] p = Array.ConvertAll(line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries)[1..], s => float.Parse(s, CultureInfo.InvariantCulture));
                Touch(TouchPhase.Began, p[0], p[1]);
                if (a[0] == "drag")
                    for (int i = 1; i <= 10; i++) Touch(TouchPhase.Moved, p[0] + (p[2] - p[0]) * i / 10, p[1] + (p[3] - p[1]) * i / 10);
                Touch(TouchPhase.Ended, p[p.Length - 2], p[p.Length - 1]);
                Input.touchList.Clear();
                break;
            case "event": EngineLoop.Call(game, a[1]); break;
            case "back": Input.keysDown.Add(KeyCode.Escape); frames = 1; break;
            case "text":
                seen.Add(a[1] + " = " + GameObject.Find(a[1]).GetComponent<Text>().text);
                return seen;
            case "run": frames = int.Parse(a[1]); break;
            default: seen.Add("commands: " + help); return seen;
        }
        Run(frames);
        // A text set several times shows its last value
        List<string> log = EngineLoop.TakeLog();
        for (int i = 0; i < log.Count; i++)
            if (!log[i].StartsWith("text ") || log.FindIndex(i + 1, l => l.StartsWith(log[i].Substring(0, log[i].IndexOf(" = ") + 3))) < 0) seen.Add(log[i]);
        foreach (Exception e in EngineLoop.Errors) seen.Add("error: " + e.GetType().Name + ": " + e.Message);
        EngineLoop.Errors.Clear();
        return seen;
    }

    public void Run(int frames)
    {
        for (int i = 0; i < frames; i++) EngineLoop.Frame(frameTime);
    }

    // A UI button: the pressed object (by its name, where a handler reads it) is the selected one.
    void Press(string method, string[] a)
    {
        GameObject pressed = null;
        if (a.Length > 2)
        {
            pressed = GameObject.all.Find(g => g.name == a[2] && g.activeInHierarchy);
            EventSystem.current.currentSelectedGameObject = pressed ?? new GameObject(a[2]);
        }
        EngineLoop.Call(game, method, int.Parse(a[1]));
        if (a.Length > 2 && pressed == null) UnityEngine.Object.Destroy(EventSystem.current.currentSelectedGameObject);
    }

    void Touch(TouchPhase phase, float x, float y)
    {
        Input.touchList.Clear();
        Input.touchList.Add(new Touch { fingerId = 0, phase = phase, position = new Vector2(x, y) });
        EngineLoop.Frame(frameTime);
    }

    static void Main(string[] args)
    {
        string ip = "127.0.0.1", data = Application.persistentDataPath;
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--ip") ip = args[i + 1];
            else if (args[i] == "--data") data = args[i + 1];
        }
        Player player = new Player(data, ip);
        Console.WriteLine("TalbeVan on the stand-in player; server " + ip + ":8301, saves in " + data);
        Console.WriteLine(help);
        Print(player.Do("run 50"));
        string line;
        while (!Application.quitCalled && (line = Console.ReadLine()) != null && line.Trim() != "quit")
            Print(player.Do(line));
    }

    // Long paths (the parts of a unit) are printed as their first and last names.
    static void Print(List<string> lines)
    {
        foreach (string l in lines)
        {
            int e = l.StartsWith("text ") ? l.IndexOf(" = ") : l.StartsWith("show ") || l.StartsWith("hide ") ? l.Length : -1;
            string[] path = e < 0 ? null : l.Substring(5, e - 5).Split('/');
            Console.WriteLine("  " + (path == null || path.Length < 4 ? l : l.Substring(0, 5) + path[0] + "/.../" + path[path.Length - 1] + l.Substring(e)));
        }
    }
}
