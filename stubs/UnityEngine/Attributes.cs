// Stand-in for the UnityEngine attributes the scripts carry (inspector and editor hints; no behaviour).
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { componentMenu = menuName; }
		public string componentMenu { get; }
	}

	[AttributeUsage(AttributeTargets.All)]
	public sealed class ExecuteInEditMode : Attribute { }
}
