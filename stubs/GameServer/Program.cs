// Starts the game API server stand-in. Arguments: port (8419) and login file (login.json beside
// the program). It runs until standard input ends or a line is typed.
using System;
using System.IO;

internal static class Program
{
    private static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 8419;
        string file = Path.GetFullPath(args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "login.json"));
        GameServer server = new GameServer(port, file);
        server.Start();
        Console.WriteLine("Game server stand-in on http://127.0.0.1:" + port + "/ answering login with " + file);
        Console.In.Read();
        server.Stop();
    }
}
