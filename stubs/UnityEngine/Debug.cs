// Stand-in for the Unity engine (UnityEngine): Debug (printed to the console), LayerMask, the
// attributes the scripts carry, and the empty UnityEngine.UI namespace a script imports. Not the
// real engine.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>Log goes to standard output; warnings, errors and exceptions to standard error.</summary>
	public static class Debug
	{
		public static void Log(object message) { Console.Out.WriteLine(Text(message)); }
		public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + Text(message)); }
		public static void LogError(object message) { Console.Error.WriteLine("Error: " + Text(message)); }
		public static void LogException(Exception exception) { Console.Error.WriteLine("Exception: " + exception); }

		static string Text(object message)
		{
			return message == null ? "Null" : message.ToString();
		}
	}

	public struct LayerMask
	{
		// Unity's built-in layers keep their numbers; other names get the next free user layer (8..31).
		static readonly string[] s_BuiltIn = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };
		static readonly Dictionary<string, int> s_UserLayers = new Dictionary<string, int>();

		/// <summary>The layer of that name; an unknown name is given the next free user layer, -1 once all are taken.</summary>
		public static int NameToLayer(string layerName)
		{
			if (string.IsNullOrEmpty(layerName)) {
				return -1;
			}
			int index = Array.IndexOf(s_BuiltIn, layerName);
			if (index >= 0) {
				return index;
			}
			int layer;
			if (s_UserLayers.TryGetValue(layerName, out layer)) {
				return layer;
			}
			layer = 8 + s_UserLayers.Count;
			if (layer > 31) {
				return -1;
			}
			s_UserLayers[layerName] = layer;
			return layer;
		}

		internal static void Reset()
		{
			s_UserLayers.Clear();
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;

		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { componentMenu = menuName; }

		public string componentMenu { get; private set; }
	}
}

// Imported by a script but nothing of it is used.
namespace UnityEngine.UI
{
}
