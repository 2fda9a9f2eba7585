// Stand-in for UnityEngine.Application: scene loading through EngineHost builders, platform and paths from EngineHost settings.
namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13
	}

	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
		Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian,
		Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
		Ukrainian, Vietnamese, Unknown
	}

	public static class Application
	{
		public static RuntimePlatform platform => EngineHost.Platform;
		public static SystemLanguage systemLanguage => EngineHost.Language;
		public static string dataPath => EngineHost.DataPath;
		public static string persistentDataPath => EngineHost.PersistentDataPath;
		public static int targetFrameRate { get; set; } = -1;
		public static string loadedLevelName => EngineHost.LoadedLevelName;

		// The licence check stays in force: this build never has a Pro licence.
		public static bool HasProLicense() => false;
		public static void LoadLevel(string name) => EngineHost.RequestLoad(name);
		public static AsyncOperation LoadLevelAsync(string name) => EngineHost.RequestLoadAsync(name);
		public static void Quit() { EngineHost.QuitRequested = true; }
		/// <summary>
		/// Unity hands the address to the system to open; this stub only writes it to the host log.
		/// </summary>
		public static void OpenURL(string url) => EngineHost.Log("OpenURL: " + url);
	}
}
