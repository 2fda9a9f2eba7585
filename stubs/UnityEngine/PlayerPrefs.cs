// Stand-in for UnityEngine.PlayerPrefs: key/value store kept in EngineHost.SaveFolder/playerprefs.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>
	/// Values are read from the JSON file on first access and kept in memory. Unlike Unity, which
	/// writes only on Save or on quit, each SetInt or SetString here writes the whole file at once.
	/// With no SaveFolder, values live only in memory.
	/// </summary>
	public static class PlayerPrefs
	{
		public const string FileName = "playerprefs.json";
		static Dictionary<string, JsonElement> s_Values;

		static Dictionary<string, JsonElement> Values
		{
			get
			{
				if (s_Values != null) return s_Values;
				s_Values = new Dictionary<string, JsonElement>();
				string file = FilePath;
				if (file != null && File.Exists(file))
				{
					try { s_Values = JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(file)) ?? s_Values; }
					catch (Exception e) { EngineHost.LogError("PlayerPrefs: cannot read " + file + ": " + e.Message); }
				}
				return s_Values;
			}
		}
		static string FilePath => string.IsNullOrEmpty(EngineHost.SaveFolder) ? null : Path.Combine(EngineHost.SaveFolder, FileName);

		public static int GetInt(string key, int defaultValue) =>
			Values.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.Number && v.TryGetInt32(out int i) ? i : defaultValue;
		public static string GetString(string key) => GetString(key, "");
		public static string GetString(string key, string defaultValue) =>
			Values.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;

		public static void SetInt(string key, int value) => Set(key, JsonSerializer.SerializeToElement(value));
		public static void SetString(string key, string value) => Set(key, JsonSerializer.SerializeToElement(value ?? ""));

		static void Set(string key, JsonElement value) { Values[key] = value; Save(); }

		public static void Save()
		{
			string file = FilePath;
			if (file == null || s_Values == null) return;
			Directory.CreateDirectory(EngineHost.SaveFolder);
			File.WriteAllText(file, JsonSerializer.Serialize(s_Values, new JsonSerializerOptions { WriteIndented = true }));
		}

		// Drops the in-memory copy; the next access reads the file again (EngineHost.Reset).
		internal static void Unload() { s_Values = null; }
	}
}
