/*
 * Drives the try-on scene through text commands and checks both the scene's objects and the calls
 * the app received. xUnit builds a new TouchTests instance for each test, so the field gives every
 * test a freshly built controller and an empty call log. The helpers add the shirt bundle under a
 * chosen id and type, select it, and read back the last percent the app was told for an attribute.
 * Most assertions look only at calls made since the last NativePlatform.Clear, so where a test or
 * helper clears the log decides which calls it checks.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Touches as the scene's recognizers send them to the controller: selection, ACTION drags,
/// the person photo's pan and zoom, the menus and modes, and IK.
/// </summary>
public class TouchTests
{
	readonly TestScene scene = new TestScene();

	/// <summary>
	/// Builds the AddModel JSON by concatenation: every model loads the same shirt bundle and
	/// texture, and only the id and type change.
	/// </summary>
	void add(string id, int type)
	{
		scene.Run("AddModel {\"id\":\"" + id + "\",\"type\":" + type + ",\"path\":\"" + TestScene.Data("shirt.unity3d")
			+ "\",\"texturePath\":[\"" + TestScene.Data("shirt.png") + "\"]}");
	}

	/// <summary>The shirt (type 17), added and selected; the app's calls so far are cleared.</summary>
	GameObject selectedShirt()
	{
		add("shirt", 17);
		scene.Run("SetSelectModel shirt");
		// Clearing after the select drops the add and select calls, so later Calls checks see only
		// what the test itself triggers.
		NativePlatform.Clear();
		return garment("shirt");
	}

	static GameObject garment(string id)
	{
		// Looks the manager up by its id, not by GameObject name; First throws if no manager has
		// that id.
		return Object.FindObjectsOfType<TryonObjectManager>().First(m => m.id == id).gameObject;
	}

	/// <summary>The last percent the app was told for an attribute.</summary>
	float attr(string name)
	{
		// Takes the last matching call, so an attribute reported many times during a drag yields
		// its final value; matching on the name plus a comma keeps one name from matching a longer
		// name that starts with it.
		string call = scene.CallsOf("OnTryonObjectAttributeChanged").Last(c => c.StartsWith("OnTryonObjectAttributeChanged(" + name + ","));
		// The text after the first comma, minus the closing parenthesis, is the number, so
		// "OnTryonObjectAttributeChanged(x,60)" gives 60; invariant culture makes the dot the
		// decimal separator on any machine.
		return float.Parse(call.Substring(call.IndexOf(',') + 1).TrimEnd(')'), CultureInfo.InvariantCulture);
	}

	static void near(Vector3 expected, Vector3 actual)
	{
		Assert.True(Vector3.Distance(expected, actual) < 1e-3f, expected + " != " + actual);
	}

	static bool active(string name)
	{
		GameObject go = TestScene.Find(name);
		// A destroyed or never-built object counts as inactive, so the tests can check hidden and
		// removed objects alike without a null check.
		return go != null && go.activeInHierarchy;
	}

	[Fact]
	public void TapSelectsAGarmentAndTheBackgroundDeselects()
	{
		add("shirt", 17);
		// The tests pass "-" as the first word where the touch is meant to hit no object, as in
		// the background tap below.
		scene.Run("OnGestureTap shirt/shirt 360 640");
		Assert.Contains("OnSelectedModelChanged(shirt)", scene.Calls);
		Assert.Contains("OnUIStateChanged(ACTION)", scene.Calls);
		Assert.True(active("FloatMenu"));

		NativePlatform.Clear();
		scene.Run("OnGestureTap - 20 20");
		// Attribute reports are filtered out so that the check fixes only the order: the state
		// goes back to NORMAL before the empty selection is announced.
		Assert.Equal(new[] { "OnUIStateChanged(NORMAL)", "OnSelectedModelChanged()" }, scene.Calls.Where(c => !c.StartsWith("OnTryonObjectAttributeChanged")));
		Assert.False(active("FloatMenu"));

		// With control off a tap changes nothing.
		scene.Run("SetControlModel false");
		// Clearing after the switch means the empty check covers only the tap.
		NativePlatform.Clear();
		scene.Run("OnGestureTap shirt/shirt 360 640");
		Assert.Empty(scene.Calls);
	}

	[Fact]
	public void ActionDragsMoveScaleAndTurnTheSelectedGarment()
	{
		GameObject shirt = selectedShirt();

		// 64 pixels are 0.1 world units: 1280 pixels span the camera's 2.
		scene.Run("OnFingerDown shirt/shirt 360 640");
		scene.Run("OnFingerMove shirt/shirt 424 640 64 0");
		scene.Run("OnFingerUp - 424 640");
		Assert.Equal(0.1f, shirt.transform.position.x, 3);
		// After OnFingerUp a further move no longer drags, so x stays at 0.1.
		scene.Run("OnFingerMove shirt/shirt 488 640 64 0");
		Assert.Equal(0.1f, shirt.transform.position.x, 3);

		// A drag that starts on BtnMove also moves the garment. A y delta of -64 gives -0.1 in
		// world y, so screen y and world y grow in the same direction.
		scene.Run("OnFingerDown BtnMove 360 640");
		scene.Run("OnFingerMove BtnMove 360 576 0 -64");
		scene.Run("OnFingerUp - 360 576");
		Assert.Equal(-0.1f, shirt.transform.position.y, 3);

		// 72 of the shorter side's 720 pixels add 0.2 to the slider, reported as 60 percent.
		scene.Run("OnFingerDown BtnScale 360 640");
		scene.Run("OnFingerMove BtnScale 432 640 72 0");
		scene.Run("OnFingerUp - 432 640");
		Assert.Equal(60f, attr("缩放"), 2);
		// Only the direction of the size change is checked, not its amount.
		Assert.True(shirt.transform.localScale.x > 1f);

		// The dominant axis picks the turn: across turns about y, along turns about x.
		scene.Run("OnFingerDown BtnXYRotate 360 640");
		// The x delta of 72 outweighs the y delta of 10, so only the turn driven by across motion
		// changes, rising to 60 percent as in the scale drag.
		scene.Run("OnFingerMove BtnXYRotate 432 650 72 10");
		Assert.Equal(60f, attr("纵向旋转"), 2);
		Assert.DoesNotContain(scene.CallsOf("OnTryonObjectAttributeChanged"), c => c.Contains("横向旋转"));
		// A y delta of -72 then lowers the other turn to 40 percent, with the sign following the
		// delta.
		scene.Run("OnFingerMove BtnXYRotate 432 578 0 -72");
		scene.Run("OnFingerUp - 432 578");
		Assert.Equal(40f, attr("横向旋转"), 2);

		// A quarter turn of the finger around the garment's centre (now at 424 576) turns it a
		// quarter about z.
		scene.Run("OnFingerDown BtnZRotate 524 576");
		scene.Run("OnFingerMove BtnZRotate 424 676 -100 100");
		scene.Run("OnFingerUp - 424 676");
		// The quarter turn moves this attribute from 50 percent to 25.
		Assert.Equal(25f, attr("水平旋转"), 2);
		Assert.Equal(90f, shirt.transform.localEulerAngles.z, 1);

		// Pinch and twist act on the selected garment, not on the photo.
		float scale = shirt.transform.localScale.x;
		// A pinch of 72 gives the same 10-point step, 60 to 70, as the 72-pixel scale drag.
		scene.Run("OnGesturePinch - updated 72");
		Assert.Equal(70f, attr("缩放"), 2);
		Assert.True(shirt.transform.localScale.x > scale);
		scene.Run("OnGestureTwist - updated 36");
		Assert.Equal(20f, attr("水平旋转"), 2);
		// The photo keeps its unit scale, which shows the pinch went only to the garment.
		Assert.Equal(Vector3.one, scene.controller.PersonImage.transform.localScale);
	}

	[Fact]
	public void NormalTouchesPanZoomAndResetThePhotoAndToggleFullScreen()
	{
		Transform photo = scene.controller.PersonImage.transform;
		Vector3 start = photo.position;

		scene.Run("OnGestureDrag - started 360 640 0 0");
		scene.Run("OnGestureDrag - updated 424 704 64 64");
		near(start + new Vector3(0.1f, 0.1f, 0f), photo.position);
		// An update carrying the extra trailing value 2 leaves the photo where the first update
		// put it.
		scene.Run("OnGestureDrag - updated 424 704 64 64 2");
		near(start + new Vector3(0.1f, 0.1f, 0f), photo.position);

		// 360 of the shorter side's 720 pixels add half the first scale; the limit is twice it.
		Vector3 scale = photo.localScale;
		scene.Run("OnGesturePinch - updated 360");
		near(scale * 1.5f, photo.localScale);
		scene.Run("OnGesturePinch - updated 3600");
		near(scale * 2f, photo.localScale);
		// A pinch of -7200 is clamped at half the first scale, the lower limit.
		scene.Run("OnGesturePinch - updated -7200");
		near(scale * 0.5f, photo.localScale);

		// A double tap restores both the starting position and the first scale.
		scene.Run("OnGestureDoubleTap - 360 640");
		near(start, photo.position);
		near(scale, photo.localScale);

		// Each long press flips full screen, so two presses report True and then False.
		scene.Run("OnGestureLongPress - 360 640");
		scene.Run("OnGestureLongPress - 360 640");
		Assert.Equal(new[] { "OnFullScreenChanged(True)", "OnFullScreenChanged(False)" }, scene.CallsOf("OnFullScreenChanged"));
	}

	[Fact]
	public void MenuButtonsShowMenusResetMirrorAndDelete()
	{
		GameObject shirt = selectedShirt();
		scene.Run("OnGestureTap BtnMidMenu 360 640");
		Assert.True(active("MidMenu"));
		scene.Run("OnGestureTap BtnMidMenuClose 360 640");
		Assert.False(active("MidMenu"));

		scene.Run("OnFingerDown shirt/shirt 360 640");
		scene.Run("OnFingerMove shirt/shirt 424 640 64 0");
		scene.Run("OnGestureTwist - updated 36");
		// Joint sliders set directly by the app are also covered by the reset.
		scene.Run("SetSelectedTryonObjectAttribute 左大腿长度,75");
		scene.Run("SetSelectedTryonObjectAttribute 右小腿长度,75");
		// Reset brings x back to 0 and the turn and both joint sliders back to 50 percent.
		scene.Run("OnGestureTap BtnReset 360 640");
		Assert.Equal(0f, shirt.transform.position.x, 3);
		Assert.Equal(new[] { 50f, 50f, 50f }, new[] { attr("水平旋转"), attr("左大腿长度"), attr("右小腿长度") });

		scene.Run("OnGestureTap BtnMidMenu 360 640");
		scene.Run("OnGestureTap BtnMirror 360 640");
		// Mirroring is a half turn about y.
		Assert.Equal(180f, shirt.transform.localEulerAngles.y, 1);

		scene.Run("OnGestureTap BtnDelete 360 640");
		Assert.Equal(new[] { "OnModelRemoved(shirt)" }, scene.CallsOf("OnModelRemoved"));
		// Deleting destroys the garment's object, so it can no longer be found by name.
		Assert.Null(TestScene.Find("shirt"));
	}

	[Fact]
	public void DeleteRemovesATwoPartModelOnceBothPartsAreHidden()
	{
		// With type 129, the same bundle produces parts that are tapped as shirt-left and
		// shirt-right.
		add("earrings", 129);
		foreach (string part in new[] { "shirt-left", "shirt-right" }) {
			// The removal is checked before each part, so deleting the first part must not report
			// it.
			Assert.Empty(scene.CallsOf("OnModelRemoved"));
			scene.Run("OnGestureTap " + part + "/" + part + " 360 640");
			scene.Run("OnGestureTap BtnMidMenu 360 640");
			scene.Run("OnGestureTap BtnDelete 360 640");
			// Each part's delete ends with an empty selection.
			Assert.Equal("OnSelectedModelChanged()", scene.CallsOf("OnSelectedModelChanged").Last());
		}
		Assert.Equal(new[] { "OnModelRemoved(earrings)" }, scene.CallsOf("OnModelRemoved"));
	}

	[Fact]
	public void ModeButtonsAndTheAppMoveBetweenModes()
	{
		selectedShirt();
		scene.Run("OnGestureTap BtnMidMenu 360 640");
		scene.Run("OnGestureTap BtnToning 360 640");
		Assert.False(active("FloatMenu"));
		scene.Run("ChangeSelectedTryonObjectState NORMAL");
		scene.Run("OnGestureTap shirt/shirt 360 640");
		scene.Run("OnGestureTap BtnMidMenu 360 640");
		scene.Run("OnGestureTap BtnSetting 360 640");
		Assert.False(active("FloatMenu"));
		scene.Run("ChangeSelectedTryonObjectState IK");
		scene.Run("ChangeSelectedTryonObjectState ACTION");
		// Substring(17) strips "OnUIStateChanged(". IK goes straight to ACTION without passing
		// through NORMAL.
		Assert.Equal(new[] { "TONING", "NORMAL", "ACTION", "SETTING", "IK", "ACTION" },
			scene.CallsOf("OnUIStateChanged").Select(c => c.Substring(17).TrimEnd(')')));
		// Leaving IK destroys its marks.
		Assert.Null(TestScene.Find("shirt_bodyMark"));
		// Asking for the current state again reports nothing, so the count stays at 6.
		scene.Run("ChangeSelectedTryonObjectState ACTION");
		Assert.Equal(6, scene.CallsOf("OnUIStateChanged").Length);
	}

	[Fact]
	public void SettingIsRefusedForBagsOrnamentsNecklaceAndCase()
	{
		foreach (int type in new[] { 113, 130, 96, 256 }) {
			// Each type gets its own TestScene, which rebuilds the scene and clears the log, so
			// one type's calls do not leak into the next check.
			TestScene s = new TestScene();
			s.Run("AddModel {\"id\":\"bag\",\"type\":" + type + ",\"path\":\"" + TestScene.Data("shirt.unity3d") + "\",\"texturePath\":[\"" + TestScene.Data("shirt.png") + "\"]}");
			s.Run("SetSelectModel bag");
			s.Run("ChangeSelectedTryonObjectState SETTING");
			Assert.DoesNotContain("OnUIStateChanged(SETTING)", s.Calls);
		}
	}

	[Fact]
	public void OnekeyTieClothesPutsTheTrousersBelowOverTheTop()
	{
		add("trousers", 81);
		selectedShirt();
		scene.Run("OnekeyTieClothes");
		// The shirt, which is the selected item, gets layer 0 and the trousers get layer 1; both
		// attributes checked below drop to 0 percent.
		Assert.Equal(new[] { "OnModelLayerChanged(shirt, 0)", "OnModelLayerChanged(trousers, 1)" }, scene.CallsOf("OnModelLayerChanged"));
		Assert.Equal(0f, attr("腰围"), 2);
		Assert.Equal(0f, attr("臀围"), 2);
	}

	[Fact]
	public void IKMarksFollowTheBonesAndDragsChangeTheJointSliders()
	{
		GameObject shirt = selectedShirt();
		TryonObjectManager manager = shirt.GetComponent<TryonObjectManager>();
		scene.Run("OnGestureTap BtnMidMenu 360 640");
		scene.Run("OnGestureTap BtnIK 360 640");
		// The selectedShirt helper cleared the log, so IK is the only state report.
		Assert.Equal(new[] { "OnUIStateChanged(IK)" }, scene.CallsOf("OnUIStateChanged"));
		Assert.True(active("IKMenu"));
		GameObject mark = TestScene.Find("shirt_upperarmLMark");
		Assert.NotNull(TestScene.Find("shirt_BodyLine"));
		Assert.Equal(manager.upperarmL.position.x, mark.transform.position.x, 3);
		Assert.Equal(manager.upperarmL.position.y, mark.transform.position.y, 3);
		// For type 17 the arm depth buttons are shown and the leg ones stay hidden.
		Assert.True(active("BtnIKArmDepthDownL") && active("BtnIKArmDepthDownR"));
		Assert.False(active("BtnIKLegDepthUpL") || active("BtnIKLegDepthDownL"));

		// Dragging the left upper-arm mark turns and stretches it about the shoulder.
		Vector3 screen = Camera.main.WorldToScreenPoint(mark.transform.position);
		// Invariant culture keeps the dots that the command parser reads. The drag goes 20 pixels
		// each way from the mark's own screen point.
		scene.Run(string.Format(CultureInfo.InvariantCulture, "OnFingerDown shirt_upperarmLMark {0} {1}", screen.x, screen.y));
		scene.Run(string.Format(CultureInfo.InvariantCulture, "OnFingerMove shirt_upperarmLMark {0} {1} 20 20", screen.x + 20, screen.y + 20));
		scene.Run("OnFingerUp - 0 0");
		Assert.NotEqual(50f, attr("左肩旋转"), 1);
		Assert.NotEqual(50f, attr("左肩宽"), 1);
		// After the drag, the bone follows the mark in x.
		Assert.Equal(mark.transform.position.x, manager.upperarmL.position.x, 3);

		// The depth button puts the arm behind the body.
		float z = shirt.transform.position.z;
		// Before the tap the arm bone sits 0.1 below the garment's z. The depth button moves it to
		// 0.1 above and swaps which depth button is shown.
		Assert.Equal(z - 0.1f, manager.upperarmL.position.z, 3);
		scene.Run("OnGestureTap BtnIKArmDepthDownL 0 0");
		Assert.Equal(z + 0.1f, manager.upperarmL.position.z, 3);
		Assert.True(active("BtnIKArmDepthUpL"));
		Assert.False(active("BtnIKArmDepthDownL"));

		// Closing the IK menu destroys the marks and the body line, hides the menu and its
		// buttons, and returns to NORMAL.
		scene.Run("OnGestureTap BtnIKMenuClose 0 0");
		Assert.Null(TestScene.Find("shirt_upperarmLMark"));
		Assert.Null(TestScene.Find("shirt_BodyLine"));
		Assert.False(active("IKMenu") || active("BtnIKArmDepthUpL"));
		Assert.Equal("OnUIStateChanged(NORMAL)", scene.CallsOf("OnUIStateChanged").Last());
	}

	[Fact]
	public void IKForTrousersShowsTheLegDepthButtons()
	{
		add("trousers", 81);
		// Every model loads the shirt bundle, so the trousers are tapped, and their marks are
		// named, by that object's name "shirt"; the manager is still found by its id.
		scene.Run("OnGestureTap shirt/shirt 360 640");
		scene.Run("ChangeSelectedTryonObjectState IK");
		TryonObjectManager manager = garment("trousers").GetComponent<TryonObjectManager>();
		Assert.NotNull(TestScene.Find("shirt_crusLMark"));
		Assert.True(active("BtnIKLegDepthDownL") && active("BtnIKLegDepthDownR"));
		Assert.False(active("BtnIKArmDepthUpL") || active("BtnIKArmDepthDownL"));
		float z = manager.tryonObject.transform.position.z;
		// The right-leg button moves only the right thigh. The left thigh stays 0.1 below the
		// garment's z.
		scene.Run("OnGestureTap BtnIKLegDepthDownR 0 0");
		Assert.Equal(z + 0.1f, manager.thighR.position.z, 3);
		Assert.Equal(z - 0.1f, manager.thighL.position.z, 3);
	}
}
