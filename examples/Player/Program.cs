using System;

// The start: does Unity's part and no more. Until the engine stand-in can run the Launch object,
// it only says so.
public static class Program
{
    public static int Main(string[] args)
    {
        Console.WriteLine("Player: the engine stand-in is not in the build yet.");
        return 0;
    }
}
