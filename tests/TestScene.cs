using System;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// The example's scene, driven as the app and the device drive it: host commands and touch lines
/// go through the example's Program.Run, and the app's side is read from the NativePlatform
/// stand-in.
/// </summary>
public class TestScene
{
	public readonly CombineTryonController controller;

	public TestScene()
	{
		controller = SceneBuilder.Build();
		NativePlatform.Clear();
	}

	/// <summary>
	/// An absolute path to a file of the example's data (example/data), copied beside the tests.
	/// </summary>
	public static string Data(string name)
	{
		return Path.Combine(AppContext.BaseDirectory, "data", name);
	}

	public void Run(string line)
	{
		Program.Run(line);
	}

	/// <summary>
	/// The app's calls received since the last Clear.
	/// </summary>
	public string[] Calls
	{
		get { return NativePlatform.Received.ToArray(); }
	}

	public string[] CallsOf(string method)
	{
		return NativePlatform.Received.Where(c => c.StartsWith(method + "(")).ToArray();
	}

	public static GameObject Find(string name)
	{
		return U3DUtils.FindGameObjectOfName(name);
	}
}
