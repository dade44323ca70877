// Starts the game at the "Initialize" scene and runs the typed commands, one a line, from the
// keyboard or a piped file, until quit or the end of input.
using System;

public static class Program
{
	public static int Main(string[] args)
	{
		var host = new GameHost(Console.Out);
		host.Start("Initialize");
		Console.WriteLine("commands: wait SECONDS, tap [N], press NAME, key escape, pause, resume, look, quit");
		string line;
		while ((line = Console.ReadLine()) != null) {
			if (!host.Execute(line)) {
				break;
			}
		}
		return 0;
	}
}
