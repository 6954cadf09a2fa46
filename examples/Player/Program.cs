// The start: does Unity's part and no more. Settings come from player.json beside the program and
// the command line (see PlayerSettings); the run itself is PlayerRun.
//   dotnet run --project examples/Player [-- settings.json] [Name=value ...]
using System;

namespace Player
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            PlayerSettings settings = PlayerSettings.FromArgs(args);
            return new PlayerRun(settings, Console.Out).Run();
        }
    }
}
