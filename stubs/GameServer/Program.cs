// Stand-in for the game's server (the real one is not part of this repository): listens on the address
// that BuildPrefs.Servers.Local names and answers login, sync and unregister.
using System;

namespace GameServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string prefix = Server.DefaultPrefix;
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--prefix")
                    prefix = args[i + 1];
            }

            var server = new Server(prefix);
            server.Start();
            Console.WriteLine("GameServer listening on " + prefix);

            // "quit" on standard input stops it; with no input (run in the background) it runs until killed.
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (line.Trim() == "quit")
                {
                    server.Stop();
                    return 0;
                }
            }
            System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
            return 0;
        }
    }
}
