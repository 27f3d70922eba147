/*
 * Drives the try-on scene with the text commands the app sends, and checks both what the scene
 * reports back to the app and what it shows. Every test after the first builds a TestScene, runs
 * commands with Run, and reads the app calls those commands caused through Calls or CallsOf.
 * NativePlatform.Clear empties the call log between steps so that later assertions see only new
 * calls. The image and url helpers build a LoadImage command for a test-data file and the address
 * the scene reports once that file has loaded.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The scene's start, images, records and screenshots, driven by the app's commands through the
/// example's scene.
/// </summary>
public class ImageAndRecordTests
{
	private static string image(string tag, string file)
	{
		return "LoadImage {\"tag\":\"" + tag + "\",\"path\":\"" + TestScene.Data(file) + "\"}";
	}

	private static string url(string file)
	{
		return "file://" + TestScene.Data(file);
	}

	[Fact]
	public void SceneStartReportsToAppAndAddsModelSentBeforeIt()
	{
		// No TestScene is built here, so the world, the call log and the queued models are emptied
		// by hand; that makes the model sent before the scene exists the only one queued.
		Engine.Reset();
		NativePlatform.Clear();
		CombineTryonController.preSelectModelList.Clear();
		// With no controller yet, the handler queues the model in preSelectModelList instead of
		// loading it, as the next two asserts check.
		new GameObject("PlatformMessageHandler", typeof(PlatformMessageHandler))
			.SendMessage("AddModel", "{\"id\":\"shirt\",\"type\":16,\"path\":\"" + TestScene.Data("shirt.unity3d") + "\"}");
		Assert.Null(CombineTryonController.instance);
		Assert.Equal("shirt", CombineTryonController.preSelectModelList.Single().id);

		SceneBuilder.Build();
		// Calls containing Loading are filtered out, so only the start and full-screen reports
		// must appear, in this order.
		Assert.Equal(new[] { "OnSceneStarted(CombineTryOn)", "OnFullScreenChanged(False)" }, NativePlatform.Received.Where(c => !c.Contains("Loading")));
		// The queued model loads only while frames run; afterwards the queue is empty and the
		// model's object is in the scene.
		Engine.RunUntilSettled();
		Assert.Empty(CombineTryonController.preSelectModelList);
		Assert.Contains("OnModelLoadFinished(shirt, 0, True)", NativePlatform.Received);
		Assert.NotNull(TestScene.Find("shirt"));
	}

	[Fact]
	public void LoadImagesSizedToWindowHeightNeverEnlarged()
	{
		TestScene scene = new TestScene();
		scene.Run(image("BACKGROUND_IMAGE", "background.jpg"));
		scene.Run(image("PERSON_IMAGE", "person.png"));
		scene.Run(image("TOP_IMAGE", "top.png"));

		Assert.Equal(new[] {
			"OnImageLoadFinished(BACKGROUND_IMAGE, " + url("background.jpg") + ")",
			"OnImageLoadFinished(PERSON_IMAGE, " + url("person.png") + ")",
			"OnImageLoadFinished(TOP_IMAGE, " + url("top.png") + ")" }, scene.Calls);
		// 360x640 stays as it is; 640x2560 is fitted to the window's 1280.
		Assert.Equal(new[] { 360, 640 }, new[] { scene.controller.BackgroundImage.width, scene.controller.BackgroundImage.height });
		Assert.Equal(360, scene.controller.BackgroundImage.mainTexture.width);
		Assert.Equal(new[] { 320, 1280 }, new[] { scene.controller.PersonImage.width, scene.controller.PersonImage.height });
		// Only the displayed size shrinks; the texture underneath keeps all 2560 rows.
		Assert.Equal(2560, scene.controller.PersonImage.mainTexture.height);
		Assert.True(scene.controller.PersonImage.gameObject.activeSelf);
		// The top image is a plain object with a renderer, so its texture is read from the
		// material.
		Assert.Equal(300, scene.controller.TopImage.renderer.material.mainTexture.height);
		Assert.True(scene.controller.TopImage.activeSelf);
	}

	[Fact]
	public void SameTagReplacesAndFreesSamePathIsIgnoredMissingFileLeavesNoImage()
	{
		TestScene scene = new TestScene();
		scene.Run(image("BACKGROUND_IMAGE", "background.jpg"));
		Texture first = scene.controller.BackgroundImage.mainTexture;
		scene.Run(image("BACKGROUND_IMAGE", "background2.png"));
		// Loading a new file under the same tag destroys the old texture; Unity's overloaded ==
		// reports a destroyed object as null, which Assert.Null would not detect.
		Assert.True(first == null);
		Assert.Null(scene.controller.GetLoadTask(TestScene.Data("background.jpg")));
		Assert.Equal(480, scene.controller.BackgroundImage.width);

		// Asking again for the path already shown under this tag starts no load and sends no
		// second OnImageLoadFinished.
		scene.Run(image("BACKGROUND_IMAGE", "background2.png"));
		Assert.Equal(2, scene.CallsOf("OnImageLoadFinished").Length);

		// The missing file's error goes to standard error, so it is captured here, and the
		// original writer is restored in finally even if Run throws.
		StringWriter errors = new StringWriter();
		TextWriter stderr = Console.Error;
		Console.SetError(errors);
		try {
			scene.Run(image("TOP_IMAGE", "missing.png"));
		}
		finally {
			Console.SetError(stderr);
		}
		Assert.Contains("missing.png", errors.ToString());
		// A failed load sends nothing to the app, keeps no task, and leaves the top image hidden
		// with no texture.
		Assert.Equal(2, scene.CallsOf("OnImageLoadFinished").Length);
		Assert.Null(scene.controller.GetLoadTask(TestScene.Data("missing.png")));
		Assert.False(scene.controller.TopImage.activeSelf);
		Assert.Null(scene.controller.TopImage.renderer.material.mainTexture);
	}

	[Fact]
	public void ShowHideRemoveAndRemoveAllImages()
	{
		TestScene scene = new TestScene();
		scene.Run(image("PERSON_IMAGE", "person.png"));
		scene.Run(image("TOP_IMAGE", "top.png"));
		GameObject person = scene.controller.PersonImage.gameObject;
		// HideImage and ShowImage take the bare tag, not JSON, and switch the image's object off
		// and on.
		scene.Run("HideImage PERSON_IMAGE");
		Assert.False(person.activeSelf);
		scene.Run("ShowImage PERSON_IMAGE");
		Assert.True(person.activeSelf);

		Texture top = scene.controller.TopImage.renderer.material.mainTexture;
		scene.Run("RemoveImage TOP_IMAGE");
		Assert.Equal(new[] { "OnImageRemoved(TOP_IMAGE, " + TestScene.Data("top.png") + ")" }, scene.CallsOf("OnImageRemoved"));
		Assert.False(scene.controller.TopImage.activeSelf);
		Assert.True(top == null);

		// The top image was already removed, so RemoveAllImages reports only the person image.
		NativePlatform.Clear();
		scene.Run("RemoveAllImages");
		Assert.Equal(new[] { "OnImageRemoved(PERSON_IMAGE, " + TestScene.Data("person.png") + ")" }, scene.Calls);
		Assert.False(person.activeSelf);
		Assert.Null(scene.controller.PersonImage.mainTexture);
	}

	[Fact]
	public void LoadTexture2DFromHttpShowsImageFromServer()
	{
		TestScene scene = new TestScene();
		using (LibraryTests.Server server = new LibraryTests.Server(request => File.ReadAllBytes(TestScene.Data("person.png")))) {
			string address = server.url + "person.png";
			// Called on the controller directly rather than through a command; the load completes
			// as frames settle and reports the http address it was given.
			scene.controller.LoadTexture2DFromHttp("PERSON_IMAGE", address, new ImageInfo { tag = "PERSON_IMAGE", path = address });
			Engine.RunUntilSettled();
			Assert.Equal(new[] { "OnImageLoadFinished(PERSON_IMAGE, " + address + ")" }, scene.Calls);
		}
		Assert.Equal(new[] { 320, 1280 }, new[] { scene.controller.PersonImage.width, scene.controller.PersonImage.height });
		Assert.True(scene.controller.PersonImage.gameObject.activeSelf);
	}

	[Fact]
	public void SaveTryonDataReachesAppAndLoadTryonDataRestoresIt()
	{
		TestScene scene = new TestScene();
		scene.Run(image("BACKGROUND_IMAGE", "background.jpg"));
		scene.Run(image("PERSON_IMAGE", "person.png"));
		scene.Run(image("TOP_IMAGE", "top.png"));
		scene.controller.TopImage.transform.localPosition = new Vector3(0.25f, -0.5f, 0f);
		scene.controller.TopImage.transform.localScale = Vector3.one * 0.5f;

		scene.Run("SaveTryonData 7");
		string call = scene.CallsOf("OnSaveTryonData").Single();
		// Strips the call name with both parentheses: the record starts at 16 and runs for the
		// call's length minus 17.
		string record = call.Substring("OnSaveTryonData(".Length, call.Length - "OnSaveTryonData()".Length);
		Assert.Contains("\"recordId\":7", record);
		TryonData data = TryonData.FromJson(record);
		Assert.Equal(TestScene.Data("background.jpg"), data.BACKGROUND_IMAGE.path);
		Assert.Equal(1, data.PERSON_IMAGE.localScale);
		Assert.Equal(new[] { 0.25, -0.5, 0.5 }, new[] { data.TOP_IMAGE.xPosition, data.TOP_IMAGE.yPosition, data.TOP_IMAGE.localScale });
		Assert.Equal(1, data.TOP_IMAGE.needReadRecord);
		Assert.Empty(data.modelList);

		// Images are removed and the log emptied first, so the three load reports can only come
		// from LoadTryonData.
		scene.Run("RemoveAllImages");
		NativePlatform.Clear();
		scene.Run("LoadTryonData " + record);
		Assert.Equal(3, scene.CallsOf("OnImageLoadFinished").Length);
		Assert.Equal(new Vector2(0.25f, -0.5f), (Vector2)scene.controller.TopImage.transform.localPosition);
		Assert.Equal(Vector3.one * 0.5f, scene.controller.TopImage.transform.localScale);
		Assert.True(scene.controller.TopImage.activeSelf);
		Assert.Equal(360, scene.controller.BackgroundImage.width);
		Assert.Equal(2560, scene.controller.PersonImage.mainTexture.height);
	}

	[Fact]
	public void StartCaptureScreenshotWritesJpegOfScreenSize()
	{
		TestScene scene = new TestScene();
		Engine.SetScreenSize(360, 640);
		string path = Path.Combine(Path.GetTempPath(), "screenshot-" + Guid.NewGuid().ToString("N") + ".jpg");
		try {
			scene.Run("StartCaptureScreenshot " + path);
			Assert.Equal(new[] { "OnScreenShotSucceed(" + path + ")" }, scene.Calls);
			byte[] bytes = File.ReadAllBytes(path);
			// The file must begin with the JPEG start marker and decode to the screen size set
			// above.
			Assert.Equal(new byte[] { 0xFF, 0xD8 }, bytes.Take(2));
			StbImageSharp.ImageResult jpeg = StbImageSharp.ImageResult.FromMemory(bytes);
			Assert.Equal(new[] { 360, 640 }, new[] { jpeg.Width, jpeg.Height });
		}
		finally {
			File.Delete(path);
		}
	}

	[Fact]
	public void ScreenshotClearsSelectionUsesAppPathWhenEmptyAndFailsOnUnwritablePath()
	{
		TestScene scene = new TestScene();
		scene.Run("AddModel {\"id\":\"shirt\",\"type\":16,\"path\":\"" + TestScene.Data("shirt.unity3d") + "\"}");
		scene.Run("SetSelectModel shirt");
		NativePlatform.Clear();

		// With no path given, the scene asks the app for one through NewScreenshotFile; the path
		// is cut out of that call in the same way as the saved record.
		scene.Run("StartCaptureScreenshot");
		string answer = scene.CallsOf("NewScreenshotFile").Single();
		string path = answer.Substring("NewScreenshotFile(".Length, answer.Length - "NewScreenshotFile()".Length);
		// Order matters here: the selection is cleared before the file is requested, and success
		// is reported with the path the app gave.
		Assert.Equal(new[] { "OnSelectedModelChanged()", answer, "OnScreenShotSucceed(" + path + ")" },
			scene.Calls.Where(c => c.StartsWith("OnSelected") || c.Contains("Screen")));
		Assert.True(new FileInfo(path).Length > 0);
		File.Delete(path);

		NativePlatform.Clear();
		// A file inside a folder that does not exist cannot be written, so the failure is the only
		// call.
		scene.Run("StartCaptureScreenshot " + Path.Combine(Path.GetTempPath(), "no-such-folder-" + Guid.NewGuid().ToString("N"), "shot.jpg"));
		Assert.Equal(new[] { "OnScreenShotFailed(1)" }, scene.Calls);
	}
}
