using System;
using UnityEngine;

/// <summary>
/// Builds the objects of the "CombineTryOn" scene that CombineTryonController.Start looks up, with
/// the components it takes from them (scenes are not written, so the start builds them). Tests
/// build the same scene through it.
/// </summary>
public static class SceneBuilder
{
	public static readonly string[] ActionButtons = { "BtnXYRotate", "BtnScale", "BtnZRotate", "BtnMove", "BtnMidMenu", "BtnReset" };
	public static readonly string[] MidButtons = { "BtnMidMenuClose", "BtnIK", "BtnToning", "BtnSetting", "BtnMirror", "BtnErasure", "BtnDelete" };
	public static readonly string[] DepthButtons = {
		"BtnIKArmDepthUpL", "BtnIKArmDepthUpR", "BtnIKArmDepthDownL", "BtnIKArmDepthDownR",
		"BtnIKLegDepthUpL", "BtnIKLegDepthUpR", "BtnIKLegDepthDownL", "BtnIKLegDepthDownR" };

	/// <summary>
	/// Starts from an empty world, builds the scene and runs its first frame, so the controller
	/// has started when this returns.
	/// </summary>
	public static CombineTryonController Build()
	{
		Engine.Reset();

		GameObject cameraObject = new GameObject("Main Camera", typeof(Camera));
		cameraObject.tag = "MainCamera";
		cameraObject.transform.position = new Vector3(0f, 0f, -2000f);
		Camera camera = cameraObject.camera;
		camera.orthographic = true;
		camera.orthographicSize = 1f;
		camera.nearClipPlane = 0.1f;
		camera.farClipPlane = 4000f;

		// As an NGUI root does, 1280 widget units span the screen's height of 2 world units.
		GameObject root = new GameObject("UI Root", typeof(UIRoot));
		root.transform.localScale = Vector3.one * (2f / CombineTryonController.ManualHeight);
		widget(root, "UIWindow", 720, 1280);

		GameObject floatMenu = child(root, "FloatMenu");
		GameObject actionMenu = child(floatMenu, "ActionMenu");
		child(actionMenu, "MenuFrame");
		buttons(actionMenu, ActionButtons);
		buttons(child(floatMenu, "MidMenu"), MidButtons);
		buttons(child(floatMenu, "IKMenu"), new string[] { "BtnIKMenuClose" });
		buttons(child(root, "FloatButton"), DepthButtons);

		GameObject backgroundWindow = widget(root, "BackgroundWindow", 720, 1280);
		widget(backgroundWindow, "BackgroundImage", 720, 1280, typeof(UITexture));
		widget(backgroundWindow, "PersonImage", 720, 1280, typeof(UITexture));

		new GameObject("TopImage", typeof(Renderer), typeof(Collider));
		new GameObject("PlatformMessageHandler", typeof(PlatformMessageHandler));
		GameObject controller = new GameObject("CombineTryonController", typeof(CombineTryonController));

		Engine.RunFrame();
		return controller.GetComponent<CombineTryonController>();
	}

	private static GameObject child(GameObject parent, string name, params Type[] components)
	{
		GameObject go = new GameObject(name, components);
		go.transform.parent = parent.transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;
		return go;
	}

	private static GameObject widget(GameObject parent, string name, int width, int height, Type type = null)
	{
		GameObject go = child(parent, name, type ?? typeof(UIWidget));
		go.GetComponent<UIWidget>().SetDimensions(width, height);
		return go;
	}

	private static void buttons(GameObject parent, string[] names)
	{
		foreach (string name in names) {
			child(parent, name, typeof(UIButton), typeof(Collider));
		}
	}
}
