// Stand-in for the game's servers: the start. dotnet run --project stubs/GameServer -- PORT DATA_DIR
// (PORT 0 picks a free port, printed at the start).
using System;
using System.Threading;

internal static class Program
{
    public static int Main(string[] args)
    {
        int port;
        if (args.Length != 2 || !int.TryParse(args[0], out port))
        {
            Console.Error.WriteLine("usage: GameServer PORT DATA_DIR");
            return 2;
        }
        GameServer server = new GameServer(port, args[1]);
        server.Start();
        Console.WriteLine("listening on 127.0.0.1:" + server.Port + ", replies from " + server.DataDir);
        Thread.Sleep(Timeout.Infinite);
        return 0;
    }
}
