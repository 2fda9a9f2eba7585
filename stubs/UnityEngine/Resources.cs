// Stand-in for UnityEngine.Resources: Load(path) reads EngineHost.DataFolder/<path>.<any extension> as a TextAsset.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();

		public static Object Load(string path)
		{
			if (s_Cache.TryGetValue(path, out Object cached) && cached) return cached;
			if (string.IsNullOrEmpty(EngineHost.DataFolder)) return null;
			string dir = Path.Combine(EngineHost.DataFolder, Path.GetDirectoryName(path) ?? "");
			string file = Path.GetFileName(path);
			if (!Directory.Exists(dir)) return null;
			string[] files = Directory.GetFiles(dir, file + ".*");
			System.Array.Sort(files, System.StringComparer.Ordinal);
			foreach (string f in files)
			{
				if (Path.GetFileNameWithoutExtension(f) != file) continue;
				var asset = new TextAsset(File.ReadAllText(f), file);
				s_Cache[path] = asset;
				return asset;
			}
			return null;
		}
		/// <summary>
		/// The body is empty, so nothing is unloaded, unlike Unity, which frees the asset from
		/// memory.
		/// </summary>
		public static void UnloadAsset(Object assetToUnload) { }

		internal static void Reset() => s_Cache.Clear();
	}
}
