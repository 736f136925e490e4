// Stand-in of the game's server, as a console program: GameServer [port|0] [--state DIR] [--assets DIR].
// Prints the base URL it listens on as its first line, then serves until it is stopped (Ctrl+C).
using System;

namespace GameServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            Server server = new Server();
            int port = 0;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--state" && i + 1 < args.Length) server.StateFolder = args[++i];
                else if (args[i] == "--assets" && i + 1 < args.Length) server.AssetsFolder = args[++i];
                else port = int.Parse(args[i]);
            }
            server.Start(port);
            Console.WriteLine(server.BaseUrl);
            Console.Out.Flush();
            System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
        }
    }
}
