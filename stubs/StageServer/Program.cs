/*
 * Runs the stage server stand-in on this machine until the process is stopped.
 * Arguments: [port, default 5080] [stage folder, default src/Resources/Stage]. Then run the game
 * with GAME_SERVER=127.0.0.1:<port> so that its requests come here.
 */
using System;
using System.Threading;

public static class Program
{
    public static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 5080;
        string folder = args.Length > 1 ? args[1] : "src/Resources/Stage";
        using (var server = new StageServer(folder, port))
        {
            Console.WriteLine("stage server on " + server.Address + ", stages from " + folder + "; run the game with GAME_SERVER=" + server.Address);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
