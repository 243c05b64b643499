// The start: plays the engine host's part for the game.
// Usage: Example [PREFS_FILE] < commands
using System;

public static class Program
{
	public static void Main(string[] args)
	{
		string prefsFile = args.Length > 0 ? args[0] : null;
		Commands.Launch(prefsFile, Console.Out);
		Commands.Run(Console.In, Console.Out);
	}
}
