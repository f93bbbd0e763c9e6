// The start (host): `dotnet run --project host [-- --editor] [--prefs FILE]`. Reads one command a line
// from standard input (so a file can be piped in) and prints the screen after each.
using System;
using System.IO;
using UnityEngine;

namespace Seaplane
{
	static class Program
	{
		static int Main(string[] args)
		{
			bool editor = Array.IndexOf(args, "--editor") > -1;
			int prefsAt = Array.IndexOf(args, "--prefs");
			string home = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".seaplane");
			string prefs = prefsAt > -1 && prefsAt + 1 < args.Length ? args[prefsAt + 1] : Path.Combine(home, "prefs.txt");
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(prefs)));
			using (StreamWriter log = new StreamWriter(Path.Combine(Path.GetDirectoryName(Path.GetFullPath(prefs)), "Player.log")) { AutoFlush = true })
			{
				Game game = Game.Start(prefs, editor, log);
				Console.WriteLine(game.Screen());
				game.Frames(Game.settleFrames);
				Console.WriteLine(game.Screen());
				Console.WriteLine(Game.usage);
				string line;
				while (!game.quit && (line = Console.ReadLine()) != null)
				{
					Console.WriteLine("> " + line.Trim());
					Console.WriteLine(game.Run(line));
				}
				if (!game.quit)
				{
					game.Quit();
					Console.WriteLine("The game has quit.");
				}
				else
				{
					PlayerPrefs.Save();
				}
			}
			return 0;
		}
	}
}
