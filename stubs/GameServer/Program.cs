// Stand-in for the game's server and the ad server (not the real ones): entry point that runs the server until killed.
namespace GameServer;

public static class Program
{
    public static void Main(string[] args)
    {
        int port = 8080;
        if (args.Length > 0 && int.TryParse(args[0], out var p)) port = p;
        else if (int.TryParse(Environment.GetEnvironmentVariable("GAME_SERVER_PORT"), out var e)) port = e;
        var server = new Server();
        port = server.Start(port);
        Console.WriteLine($"Game server stand-in listening on http://127.0.0.1:{port}/");
        Thread.Sleep(Timeout.Infinite);
    }
}
