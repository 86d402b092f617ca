// The example: starts the game as the engine's host would, then runs a line of standard input at a time
// (see README.md) and prints what the screen shows after each. The end of input quits the application.
using Example;
using System;

string saveFolder = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("PRETEND_SAVE") ?? "save";
var game = new Game(saveFolder);
game.Start();
game.Frame();
Console.Write(game.Screen());
for (string line; null != (line = Console.ReadLine());) {
	if (line.Trim().Length == 0) {
		continue;
	}
	Console.WriteLine("> " + line);
	try {
		string answer = game.Run(line);
		if (null != answer) {
			Console.WriteLine(answer);
		}
	}
	catch (Exception e) {
		Console.WriteLine("error: " + (e.InnerException ?? e).Message);
	}
	Console.Write(game.Screen());
}
game.Quit();
