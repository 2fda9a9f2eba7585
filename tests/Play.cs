using System;
using System.IO;
using Start;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	/// <summary>Drives the game as the start program does: the same scenes, the same console commands.</summary>
	public sealed class Play : IDisposable
	{
		public readonly string SaveFolder;
		readonly System.Collections.Generic.IDictionary<string, string> m_Tuner;
		public GameSession Session { get; private set; }
		public string Output = "";

		/// <param name="tuner">Tuner inspector values by name, as the start's --tuner NAME=VALUE sets them.</param>
		public Play(string scene = Scenes.BOOT, string saveFolder = null, System.Collections.Generic.IDictionary<string, string> tuner = null)
		{
			SaveFolder = saveFolder ?? Path.Combine(Path.GetTempPath(), "tunnel-test-" + Guid.NewGuid().ToString("N"));
			m_Tuner = tuner;
			Session = new GameSession(SaveFolder, scene, tuner);
			Take();
		}

		string Take()
		{
			string s = Session.TakeOutput();
			Output += s;
			return s;
		}

		/// <summary>Runs console commands, one a line; returns what they printed.</summary>
		public string Run(params string[] commands)
		{
			string s = "";
			foreach (string c in commands)
			{
				Session.Execute(c);
				s += Take();
			}
			return s;
		}

		/// <summary>Quits (the game saves) and starts again on the same save.</summary>
		public void Restart(string scene = Scenes.BOOT)
		{
			Run("quit");
			Session = new GameSession(SaveFolder, scene, m_Tuner);
			Take();
		}

		public void NoExceptions()
		{
			Assert.DoesNotContain("Exception", Output);
		}

		public void Dispose()
		{
			try { Directory.Delete(SaveFolder, true); } catch (IOException) { }
		}
	}
}
