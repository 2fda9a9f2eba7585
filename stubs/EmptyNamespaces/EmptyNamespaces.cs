// Stands in for SimpleJSON, Prime31 and Corona's Com.Ansca.Corona: the scripts only name them in using lines, so each namespace holds just a placeholder.
namespace SimpleJSON
{
	// Placeholder: a namespace exists in C# only with a type in it.
	internal static class NamespacePlaceholder
	{
	}
}

namespace Prime31
{
	// Placeholder: a namespace exists in C# only with a type in it.
	internal static class NamespacePlaceholder
	{
	}
}

namespace Com.Ansca.Corona
{
	// Placeholder: a namespace exists in C# only with a type in it.
	internal static class NamespacePlaceholder
	{
	}
}
