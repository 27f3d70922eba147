// Stand-in for the phone app that embeds the scene: it is not the app. It receives each call that
// PlatformMessageHandler hands to the app as a method name and its arguments, prints one line for
// it and keeps the line, and answers a new unique path when asked for a screenshot file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

public static class NativePlatform
{
	/// <summary>
	/// Every line received since the last Clear, oldest first, e.g. "OnModelRemoved(shirt)".
	/// </summary>
	public static readonly List<string> Received = new List<string>();

	public static void Call(string method, params object[] args)
	{
		string line = method + "(" + string.Join(", ", args.Select(a => Convert.ToString(a, CultureInfo.InvariantCulture))) + ")";
		Received.Add(line);
		Console.WriteLine("[app] " + line);
	}

	public static string NewScreenshotFile()
	{
		string folder = Path.Combine(Path.GetTempPath(), "CombineTryOn");
		Directory.CreateDirectory(folder);
		string path = Path.Combine(folder, "screenshot-" + Guid.NewGuid().ToString("N") + ".jpg");
		Call("NewScreenshotFile", path);
		return path;
	}

	public static void Clear()
	{
		Received.Clear();
	}
}
