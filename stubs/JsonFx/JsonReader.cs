// Stands in for JsonFx's JsonReader: Deserialize<T> hands on to Newtonsoft.Json (public fields of any class, case-insensitive names, initialisers kept for missing keys).
using Newtonsoft.Json;

namespace JsonFx.Json
{
	public class JsonReader
	{
		private static readonly JsonSerializerSettings s_Settings = new JsonSerializerSettings
		{
			ObjectCreationHandling = ObjectCreationHandling.Replace,
			MissingMemberHandling = MissingMemberHandling.Ignore,
		};

		public static T Deserialize<T>(string json)
		{
			return JsonConvert.DeserializeObject<T>(json, s_Settings);
		}
	}
}
