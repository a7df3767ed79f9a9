// The start: a console program that plays the Unity engine's part for the game's scripts. It opens scene
// PreStart (or the scene named on the command line), then reads one command a line from standard input
// (tap NAME, type NAME TEXT, key KEYCODE, wait SECONDS, look, quit); the engine stand-in runs the frames.
using System;
using StandIn;

public static class Program
{
    public static int Main(string[] args)
    {
        Scenes.Install();
        // The game's server is up before the game starts: its content host serves the start scene's downloads.
        GameServer.LocalGameServer.EnsureRegistered();
        if (!Engine.LoadScene(args.Length > 0 ? args[0] : "PreStart")) return 1;
        return Player.Run(Console.In, Console.Out, Console.IsInputRedirected);
    }
}
