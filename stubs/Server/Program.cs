// The game server stand-in's start: Server [--address 127.0.0.1] [--port 8301]. It runs until
// stdin closes or Ctrl+C.
using System;
using System.Threading;

public static class Program
{
    public static void Main(string[] args)
    {
        string address = "127.0.0.1";
        int port = 8301;
        for (int i = 0; i + 1 < args.Length; i++)
        {
            if (args[i] == "--address") address = args[++i];
            else if (args[i] == "--port") port = int.Parse(args[++i]);
        }
        GameServer server = new GameServer(address, port);
        server.Start();
        Console.WriteLine("Game server stand-in listening on " + address + ":" + port);
        ManualResetEvent done = new ManualResetEvent(false);
        Console.CancelKeyPress += (s, e) =>
        {
            e.Cancel = true;
            done.Set();
        };
        Thread input = new Thread(() =>
        {
            while (Console.In.ReadLine() != null)
            {
            }
            done.Set();
        });
        input.IsBackground = true;
        input.Start();
        done.WaitOne();
        server.Stop();
    }
}
