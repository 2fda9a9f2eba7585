// Stand-in for UnityEngine.TextAsset: a named text file; ToString() returns its text.
namespace UnityEngine
{
	public class TextAsset : Object
	{
		public TextAsset() : this("") { }
		public TextAsset(string text, string name = "") { this.text = text ?? ""; this.name = name; }

		public string text { get; }
		public override string ToString() => text;
	}
}
