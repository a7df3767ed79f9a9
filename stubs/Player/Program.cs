// The start: a console program that plays the engine's part for the game's scripts.
using System;

public static class Program
{
    public static int Main(string[] args)
    {
        Console.WriteLine("Player: scene table not joined yet");
        return 0;
    }
}
