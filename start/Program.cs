using System;
using System.Collections.Generic;
using System.IO;

namespace Start
{
	/// <summary>
	/// dotnet run --project start [-- --save DIR] [--scene boot|PromoLauncher|TimedLaunchInGame] [--tuner NAME=VALUE]...
	/// Reads one command a line from standard input until "quit" or the end of input.
	/// </summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			string save = Path.Combine(Directory.GetCurrentDirectory(), "save");
			string scene = Scenes.BOOT;
			Dictionary<string, string> tuner = new Dictionary<string, string>();
			for (int i = 0; i < args.Length; i++)
			{
				switch (args[i])
				{
				case "--save": save = args[++i]; break;
				case "--scene": scene = args[++i]; break;
				case "--tuner":
					string[] kv = args[++i].Split('=', 2);
					tuner[kv[0]] = kv.Length > 1 ? kv[1] : "true";
					break;
				default:
					Console.Error.WriteLine("usage: start [--save DIR] [--scene boot|PromoLauncher|TimedLaunchInGame] [--tuner NAME=VALUE]...");
					return 2;
				}
			}
			GameSession session = new GameSession(save, scene, tuner);
			Console.Write(session.TakeOutput());
			string line;
			while (!session.Quit && (line = Console.ReadLine()) != null)
			{
				bool go = session.Execute(line);
				Console.Write(session.TakeOutput());
				if (!go) break;
			}
			if (session.Quit) Console.WriteLine("the game quit");
			return 0;
		}
	}
}
