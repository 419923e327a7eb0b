// Stand-in for Unity's inspector and component attributes: markers only.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Ignores menuName, which Unity uses for the component menu.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public class RequireComponent : Attribute { public Type type; public RequireComponent(Type type) { this.type = type; } }
}
