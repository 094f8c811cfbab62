// The start: a console host that plays the engine's part for the game's scripts (see README.md).
using System;

public static class Program
{
	public static int Main(string[] args)
	{
		Host.Start(args.Length > 0 ? args[0] : "SplashScene");
		string line;
		while (!Host.Quit && (line = Console.ReadLine()) != null)
		{
			Host.Run(line);
		}
		return 0;
	}
}
