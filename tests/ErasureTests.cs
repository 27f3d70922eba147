/*
 * Drives erasure through TestScene commands and Engine mouse frames. Results are read straight
 * from the texture on the ErasureMask object and from the calls the scene reports back to the app.
 * Each test builds its own scene, sets a brush size and a state, and paints. It then checks single
 * mask pixels whose distances from the stroke are traced against the brush radius.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Erasure: the state and brush size from the app, the BtnErasure mode, and the mask painted by
/// the device's touches. At zoom 1 the mask (180x320) covers the 720x1280 screen, so one mask
/// pixel is four screen pixels; brush 0.1 is a disc of radius 9 mask pixels.
/// </summary>
public class ErasureTests
{
	/// <summary>
	/// The placeholders are filled with Replace because string.Format would read the JSON braces as
	/// format items.
	/// </summary>
	const string AddShirt = "AddModel {\"id\":\"shirt\",\"type\":17,\"layer\":1,\"path\":\"{0}\",\"texturePath\":[\"{1}\"]}";

	static ErasureController erasure()
	{
		return TestScene.Find("ErasureMask").GetComponent<ErasureController>();
	}

	/// <summary>The texture the mask's renderer shows.</summary>
	static Texture2D mask()
	{
		return (Texture2D)TestScene.Find("ErasureMask").renderer.material.mainTexture;
	}

	static bool marked(int x, int y)
	{
		// A pixel counts as marked when its alpha is above zero, so even a faint brush mark
		// registers.
		return mask().GetPixel(x, y).a > 0f;
	}

	/// <summary>
	/// Returns the newest reported call of the given method, or null when it was never called.
	/// </summary>
	static string last(TestScene scene, string method)
	{
		string[] calls = scene.CallsOf(method);
		return calls.Length > 0 ? calls[calls.Length - 1] : null;
	}

	[Fact]
	public void SetErasureStateReachesTheControllerAndTheApp()
	{
		TestScene scene = new TestScene();
		scene.Run("SetErasureState EDITOR");
		Assert.Equal(ErasureController.State.EDITOR, erasure().state);
		Assert.Equal("OnErasureStateChanged(EDITOR)", last(scene, "OnErasureStateChanged"));

		scene.Run("SetErasureState REMOVE");
		Assert.Equal(ErasureController.State.REMOVE, erasure().state);
		Assert.Equal("OnErasureStateChanged(REMOVE)", last(scene, "OnErasureStateChanged"));

		// State names are matched exactly: lowercase editor leaves the state NORMAL, and that
		// NORMAL is still reported to the app.
		scene.Run("SetErasureState editor");
		Assert.Equal(ErasureController.State.NORMAL, erasure().state);
		Assert.Equal("OnErasureStateChanged(NORMAL)", last(scene, "OnErasureStateChanged"));
	}

	[Fact]
	public void BrushSizeByPercentMapsToTheBrushAndClamps()
	{
		TestScene scene = new TestScene();
		// Each row pairs a percent with the expected brush size: 0 gives 0.05, 50 gives 0.1, 100
		// gives 0.2, and 150 is clamped to 0.2.
		float[,] cases = { { 0f, 0.05f }, { 50f, 0.1f }, { 100f, 0.2f }, { 150f, 0.2f } };
		for (int i = 0; i < cases.GetLength(0); i++) {
			scene.Run("SetErasureBrushSizeByPercent " + cases[i, 0]);
			Assert.Equal(cases[i, 1], erasure().brushSize, 4);
		}
		// The clamped 150 is reported back as 100, so the app sees the value actually used.
		Assert.Equal(new[] { "OnErasureBrushSizeChanged(0)", "OnErasureBrushSizeChanged(50)",
			"OnErasureBrushSizeChanged(100)", "OnErasureBrushSizeChanged(100)" }, scene.CallsOf("OnErasureBrushSizeChanged"));
	}

	[Fact]
	public void BtnErasureWithAGarmentSelectedOpensTheEditorAndLeavingSetsNormal()
	{
		TestScene scene = new TestScene();
		// The erasure button opens the editor only with a garment selected and the middle menu
		// open, hence the three taps.
		scene.Run(AddShirt.Replace("{0}", TestScene.Data("shirt.unity3d")).Replace("{1}", TestScene.Data("shirt.png")));
		scene.Run("OnGestureTap shirt/shirt 360 640");
		scene.Run("OnGestureTap BtnMidMenu 360 640");
		scene.Run("OnGestureTap BtnErasure 360 640");
		Assert.Equal("OnUIStateChanged(ERASURE)", last(scene, "OnUIStateChanged"));
		Assert.Equal(ErasureController.State.EDITOR, erasure().state);
		Assert.Equal("OnErasureStateChanged(EDITOR)", last(scene, "OnErasureStateChanged"));

		// Returning the selected object to NORMAL also ends erasure and returns the UI to NORMAL.
		scene.Run("ChangeSelectedTryonObjectState NORMAL");
		Assert.Equal(ErasureController.State.NORMAL, erasure().state);
		Assert.Equal("OnErasureStateChanged(NORMAL)", last(scene, "OnErasureStateChanged"));
		Assert.Equal("OnUIStateChanged(NORMAL)", last(scene, "OnUIStateChanged"));
	}

	[Fact]
	public void TouchStrokeMarksInEditorClearsInRemoveAndIsIgnoredInNormal()
	{
		TestScene scene = new TestScene();
		scene.Run("SetErasureBrushSizeByPercent 50");
		scene.Run("SetErasureState EDITOR");
		// Two touch points far apart: mask (50,160) to (130,160).
		scene.Run("TouchStroke 200 640 520 640");
		Assert.True(marked(90, 160), "the stroke between the touch points");
		// (130,168) is 8 pixels above the stroke's end, within radius 9.
		Assert.True(marked(130, 168));
		// Radius 9 around x 50 reaches x 41 but not 40.
		Assert.True(marked(41, 160));
		Assert.False(marked(40, 160), "beyond the radius");
		// (50,170) is 10 pixels from the start point, past the radius.
		Assert.False(marked(50, 170));
		// (42,168) lies 8 pixels off on both axes, inside a 9-pixel square but about 11.3 from the
		// centre.
		Assert.False(marked(42, 168), "outside the round brush, inside its square");
		Assert.False(marked(90, 200));

		scene.Run("SetErasureState REMOVE");
		// Screen (360,640) to (360,700) maps to mask (90,160) to (90,175). Clearing with radius 9
		// reaches x 98 but not 100, and the earlier stroke's start at x 50 stays marked.
		scene.Run("TouchStroke 360 640 360 700");
		Assert.False(marked(90, 160));
		Assert.False(marked(98, 160));
		Assert.True(marked(100, 160));
		Assert.True(marked(50, 160));

		scene.Run("SetErasureState NORMAL");
		// In NORMAL neither stroke may change any pixel, not even along the untouched row 225.
		Color[] before = mask().GetPixels();
		scene.Run("TouchStroke 200 640 520 640");
		scene.Run("TouchStroke 200 900 520 900");
		Assert.Equal(before, mask().GetPixels());
	}

	[Fact]
	public void MouseDragPaintsAndPointsOffTheMaskPaintNothing()
	{
		TestScene scene = new TestScene();
		scene.Run("SetErasureBrushSizeByPercent 50");
		scene.Run("SetErasureState EDITOR");
		Texture2D shown = mask();

		// Off the left edge: a clamping mask would smear column 0.
		scene.Run("TouchStroke -400 640 -200 640");
		// The whole mask must still equal a new texture of the mask's size.
		Assert.Equal(new Texture2D(180, 320).GetPixels(), shown.GetPixels());

		// A mouse held across two frames paints like a touch stroke: screen y 300 maps to mask y
		// 75, so row 75 is marked while row 160 stays clear.
		Engine.SetMouse(new Vector2(200f, 300f), true);
		Engine.RunFrame();
		Engine.SetMouse(new Vector2(520f, 300f), true);
		Engine.RunFrame();
		Engine.SetMouse(new Vector2(520f, 300f), false);
		Engine.RunFrame();
		Assert.True(marked(90, 75));
		Assert.False(marked(90, 160));
	}

	[Fact]
	public void TheErasureObjectFollowsThePersonPhotosPanAndZoom()
	{
		TestScene scene = new TestScene();
		scene.Run("LoadImage {\"tag\":\"PERSON_IMAGE\",\"path\":\"" + TestScene.Data("person.png") + "\"}");
		// A pinch of 720 doubles the photo's scale, and the drag moves its centre by (72,64) from
		// (360,640) to (432,704).
		scene.Run("OnGesturePinch PersonImage Updated 720");
		scene.Run("OnGestureDrag PersonImage Updated 360 640 72 64");
		Transform photo = scene.controller.PersonImage.transform;
		Transform erasureObject = scene.controller.erasureObject.transform;
		Assert.Equal(2f, photo.localScale.x, 4);
		Assert.Equal(photo.position.x, erasureObject.position.x, 4);
		Assert.Equal(photo.position.y, erasureObject.position.y, 4);
		// The erasure object copies the photo's x, y and scale but keeps its own depth,
		// ErasureDepth.
		Assert.Equal(CombineTryonController.ErasureDepth, erasureObject.position.z, 4);
		Assert.Equal(2f, erasureObject.localScale.x, 4);
		Assert.Equal(2f, erasureObject.localScale.y, 4);

		// The photo's centre is now at screen (432, 704), and a mask pixel spans 8 screen pixels.
		scene.Run("SetErasureBrushSizeByPercent 50");
		scene.Run("SetErasureState EDITOR");
		// The stroke covers 160 screen pixels, which is 20 mask pixels at 8 screen pixels each, so
		// it runs from mask (90,160) to (110,160). Radius 9 then reaches x 119 and 81 but not 125
		// or 80.
		scene.Run("TouchStroke 432 704 592 704");
		Assert.True(marked(90, 160));
		Assert.True(marked(110, 160));
		Assert.False(marked(125, 160));
		Assert.False(marked(80, 160));
	}
}
