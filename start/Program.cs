using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace Start
{
	/// <summary>
	/// dotnet run --project start [-- --save DIR] [--scene boot|PromoLauncher|TimedLaunchInGame] [--tuner NAME=VALUE]...
	/// Reads one command a line from standard input until "quit" or the end of input.
	/// </summary>
	public static class Program
	{
		/// <summary>The scenes a build could begin in: the boot scene, or the promo or timed-launch launcher.</summary>
		static readonly string[] s_FirstScenes = { Scenes.BOOT, "PromoLauncher", "TimedLaunchInGame" };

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
				case "--scene" when i + 1 < args.Length && Array.IndexOf(s_FirstScenes, args[i + 1]) >= 0: scene = args[++i]; break;
				case "--tuner" when i + 1 < args.Length:
					string[] kv = args[++i].Split('=', 2);
					FieldInfo f = typeof(Tuner).GetField(kv[0], BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
					if (f == null || !Parses(f, kv.Length > 1 ? kv[1] : "true")) goto default;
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

		/// <summary>Whether the text reads as a value of the Tuner field's type.</summary>
		static bool Parses(FieldInfo f, string value)
		{
			try { Scenes.TunerValue(f, value); return true; }
			catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException || e is ArgumentException) { return false; }
		}
	}
}
