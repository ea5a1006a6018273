// Stand-in for the game's server: runs GameServer.Server until SIGTERM or Ctrl+C. Usage: GameServer [port]
// (default: GAME_SERVER_PORT, else 8085).
using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace GameServer
{
    /// <summary>
    /// Returns 2 on a bad port; each signal cancels termination and releases the wait, so the
    /// server is disposed before exit.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = 8085;
            string arg = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("GAME_SERVER_PORT");
            if (!string.IsNullOrEmpty(arg) && (!int.TryParse(arg, out port) || port < 0 || port > 65535))
            {
                Console.Error.WriteLine("usage: GameServer [port]");
                return 2;
            }
            var stop = new ManualResetEventSlim();
            Action<PosixSignalContext> onSignal = c => { c.Cancel = true; stop.Set(); };
            using (PosixSignalRegistration.Create(PosixSignal.SIGTERM, onSignal))
            using (PosixSignalRegistration.Create(PosixSignal.SIGINT, onSignal))
            using (var server = Server.Start(port))
            {
                Console.WriteLine("GameServer listening on 127.0.0.1:" + server.Port);
                stop.Wait();
            }
            Console.WriteLine("GameServer stopped");
            return 0;
        }
    }
}
