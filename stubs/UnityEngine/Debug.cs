// Stand-in for UnityEngine.Debug: log lines go to a settable sink (standard error by default).
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static Action<string> Sink = s => Console.Error.WriteLine(s);

		static void Write(string line) => Sink?.Invoke(line);

		public static void Log(object message) => Write(message?.ToString() ?? "Null");
		/// <summary>
		/// The context is ignored here, while Unity uses it to link the Console entry to that
		/// object.
		/// </summary>
		public static void Log(object message, Object context) => Log(message);
		public static void LogWarning(object message) => Write("Warning: " + (message?.ToString() ?? "Null"));
		public static void LogWarning(object message, Object context) => LogWarning(message);
		public static void LogError(object message) => Write("Error: " + (message?.ToString() ?? "Null"));
		public static void LogError(object message, Object context) => LogError(message);
		public static void LogException(Exception e) => Write("Exception: " + e);
	}
}
