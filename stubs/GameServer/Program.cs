// Stand-in for the game's servers, run alone: dotnet run --project stubs/GameServer -- [settings.json] [Name=value ...]
// Prints where the servers listen and serves until Enter (or end of input, then until killed).
using System;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Settings settings = Settings.FromArgs(args);
            Host.Ports ports = Host.Start(settings);
            Console.WriteLine("jump URL   " + ports.JumpUrl);
            Console.WriteLine("PHP URL    " + ports.PhpUrl);
            Console.WriteLine("CDN URL    " + ports.CdnUrl);
            Console.WriteLine("logic      " + settings.ReplyHost + ":" + ports.Logic);
            Console.WriteLine("fight      " + settings.ReplyHost + ":" + ports.Fight);
            Console.WriteLine("data       " + ports.DataFolder);
            if (Console.ReadLine() == null)
            {
                Thread.Sleep(Timeout.Infinite);
            }
            Host.Stop();
            return 0;
        }
    }
}
