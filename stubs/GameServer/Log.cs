// Stand-in for the game's servers: their log, one line a step, to the console (or to the handler
// the host is given).
using System;

namespace GameServer
{
    public static class Log
    {
        /// <summary>Where the lines go; the console by default.</summary>
        public static Action<string> Output = line => Console.WriteLine(line);

        public static void Info(string _line)
        {
            Action<string> output = Output;
            if (output != null)
            {
                output("[server] " + _line);
            }
        }
    }
}
