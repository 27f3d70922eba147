using System;
using UnityEngine;

/// <summary>
/// The start. It does the engine's part (builds the scene, runs frames) and the phone's part: each
/// line of standard input is a host command ("Command argument") or a touch, and frames run after
/// it until loads and coroutines have settled. Blank lines and lines starting with # are skipped.
/// </summary>
public static class Program
{
	/// <summary>
	/// The commands whose argument needs parsing go to the object "PlatformMessageHandler"; every
	/// other command goes straight to "CombineTryonController".
	/// </summary>
	public static readonly string[] HandlerCommands = {
		"LoadImage", "AddModel", "ReplaceModel", "UpdateModelData", "LoadTryonData", "InterchangeModelLayer",
		"SetModelVisible", "SetSelectedTryonObjectAttribute", "SetErasureBrushSizeByPercent", "SaveTryonData", "SetControlModel" };

	public static int Main(string[] args)
	{
		SceneBuilder.Build();
		string line;
		while ((line = Console.ReadLine()) != null) {
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#")) {
				continue;
			}
			Console.WriteLine("> " + line);
			Run(line);
		}
		return 0;
	}

	/// <summary>
	/// Sends one line to the scene and runs frames until it has settled.
	/// </summary>
	public static void Run(string line)
	{
		int space = line.IndexOf(' ');
		string command = space < 0 ? line : line.Substring(0, space);
		string argument = space < 0 ? string.Empty : line.Substring(space + 1).Trim();

		object touch = Touches.Parse(command, argument);
		if (Touches.Stroke(command, argument)) {
			// the device's touches, which the scene reads through Input
		}
		else if (touch != null) {
			U3DUtils.FindGameObjectOfName("CombineTryonController").SendMessage(command, touch);
		}
		else if (Array.IndexOf(HandlerCommands, command) >= 0) {
			U3DUtils.FindGameObjectOfName("PlatformMessageHandler").SendMessage(command, argument);
		}
		else if (space < 0) {
			U3DUtils.FindGameObjectOfName("CombineTryonController").SendMessage(command);
		}
		else {
			U3DUtils.FindGameObjectOfName("CombineTryonController").SendMessage(command, argument);
		}
		// The frame the line lands in always runs (values set by a command apply in LateUpdate).
		Engine.RunFrame();
		Engine.RunUntilSettled();
	}
}
