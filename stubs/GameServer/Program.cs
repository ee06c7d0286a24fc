// Stand-in for the game's server: starts the GameServer (clan server and stat server) on loopback and
// runs until Ctrl-C or SIGTERM. Usage: GameServer [clanPort [statPort]] (defaults 15100 20000).
using System;
using System.Runtime.InteropServices;
using System.Threading;

static class Program
{
    static int Main(string[] args)
    {
        int clanPort = args.Length > 0 ? int.Parse(args[0]) : 15100;
        int statPort = args.Length > 1 ? int.Parse(args[1]) : 20000;
        GameServer server = new GameServer(clanPort, statPort);
        server.Start();
        Console.WriteLine("Game server stand-in: clan server " + server.ClanUrl + ", stat server " + server.StatUrl);
        Console.WriteLine("Press Ctrl-C to stop.");

        ManualResetEventSlim done = new ManualResetEventSlim();
        Console.CancelKeyPress += (s, e) => { e.Cancel = true; done.Set(); };
        using (PosixSignalRegistration.Create(PosixSignal.SIGTERM, c => { c.Cancel = true; done.Set(); }))
            done.Wait();
        server.Stop();
        return 0;
    }
}
