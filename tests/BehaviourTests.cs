/*
 * Checks content behaviours by building small object trees, adding one behaviour with its fields
 * set, stepping the engine with Engine.RunFrame or RunFrames, and comparing the resulting
 * transforms, enabled states and widget sizes with worked values. xUnit creates a new instance for
 * each test, so the constructor's Engine.Reset gives every test an empty world. Near compares
 * vectors by distance, and Child builds parented objects. The tests that make random picks first
 * seed Random with InitState so that the picks repeat. Touch and mouse input is set through
 * Engine.SetTouches and SetMouse before the frame that reads it.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Content behaviours that move and lay out objects, each added to live objects as a prefab or
/// scene would hold them and run by the engine's frames, from an empty world.
/// </summary>
public class BehaviourTests
{
	public BehaviourTests()
	{
		Engine.Reset();
	}

	/// <summary>
	/// Compares by Euclidean distance against the tolerance, not with ==, whose threshold is about
	/// 1e-5; the failure message prints both vectors to three decimals.
	/// </summary>
	internal static void Near(Vector3 expected, Vector3 actual, float tolerance = 1e-3f)
	{
		Assert.True((expected - actual).magnitude < tolerance, "expected " + expected.ToString("F3") + ", got " + actual.ToString("F3"));
	}

	/// <summary>
	/// The parent is set before localPosition, so the given position is taken relative to that
	/// parent.
	/// </summary>
	internal static Transform Child(Transform parent, string name, Vector3 localPosition)
	{
		Transform t = new GameObject(name).transform;
		t.parent = parent;
		t.localPosition = localPosition;
		return t;
	}

	[Fact]
	public void AutoRotateTurnsItselfOrItsTargetAboutLocalZ()
	{
		GameObject ring = new GameObject("ring");
		ring.transform.eulerAngles = new Vector3(30, 0, 0);
		// ring has no target, so it turns itself; holder has a target, so the turn goes to target
		// and holder stays at zero.
		ring.AddComponent<AutoRotate>();
		GameObject holder = new GameObject("holder");
		GameObject target = new GameObject("target");
		holder.AddComponent<AutoRotate>().target = target.transform;

		Engine.RunFrames(10);

		// Ten frames add 2 degrees about z, which is 0.2 per frame, on top of the 30-degree x
		// tilt, which stays.
		Near(new Vector3(30, 0, 2), ring.transform.localEulerAngles);
		Assert.Equal(2f, target.transform.eulerAngles.z, 3);
		Near(Vector3.zero, holder.transform.eulerAngles);
	}

	[Fact]
	public void CubeRandomLightsOneRandomTaggedChildEveryHalfSecond()
	{
		// Seed 7 fixes which cubes are picked, so the indices and the check that they vary come
		// out the same on every run.
		Random.InitState(7);
		GameObject root = new GameObject("garment");
		Transform group = Child(root.transform, "group", Vector3.zero);
		GameObject[] cubes = Enumerable.Range(0, 8).Select(i => Child(group, "cube" + i, Vector3.zero).gameObject).ToArray();
		foreach (GameObject cube in cubes) {
			cube.tag = "Random";
		}
		// plain is a child of root without the Random tag, so it must stay active throughout.
		GameObject plain = Child(root.transform, "plain", Vector3.zero).gameObject;
		root.AddComponent<CubeRandom>();

		// lit[frame] holds the index of the active cube after that frame; index 0 is never filled,
		// and Skip(25) keeps frames 25 to 299.
		int[] lit = new int[300];
		for (int frame = 1; frame < lit.Length; frame++) {
			Engine.RunFrame();
			GameObject[] on = cubes.Where(c => c.activeSelf).ToArray();
			// Before frame 25, the first tick if 25 frames make half a second, cubes may still be
			// active as created. There on[0] is just the first active cube, and exactly one active
			// cube is required only from the tick on.
			if (frame >= 25) {
				Assert.Single(on);
			}
			lit[frame] = System.Array.IndexOf(cubes, on[0]);
		}
		// Indices 3..6 (Range(3, Length-1)); the choice changes only on the 0.5 s ticks.
		Assert.All(lit.Skip(25), i => Assert.InRange(i, 3, 6));
		// Only frames 25, 50, ..., 275 may change the pick; for example, frames 26 to 49 must
		// repeat frame 25's index.
		for (int frame = 26; frame < lit.Length; frame++) {
			if (frame % 25 != 0) {
				Assert.Equal(lit[frame - 1], lit[frame]);
			}
		}
		// The 11 ticks from frame 25 to frame 275 must not all pick the same cube.
		Assert.True(lit.Skip(25).Distinct().Count() > 1);
		Assert.True(plain.activeSelf);
	}

	[Fact]
	public void LensFlareRandomLightsSomeEachSecondWithBrightnessFromScale()
	{
		Random.InitState(3);
		GameObject root = new GameObject("garment");
		LensFlare[] flares = Enumerable.Range(0, 5).Select(i => Child(root.transform, "light" + i, Vector3.zero).gameObject.AddComponent<LensFlare>()).ToArray();
		foreach (LensFlare flare in flares) {
			flare.brightness = 0.1f;
		}
		// A root x scale of 1.5 against the flares' 0.1 gives the 0.15 checked below.
		root.transform.localScale = new Vector3(1.5f, 1, 1);
		LensFlareRandom random = root.AddComponent<LensFlareRandom>();

		// After 49 frames, one frame short of the first one-second tick, all flares are still
		// enabled.
		Engine.RunFrames(49);
		Assert.All(flares, f => Assert.True(f.enabled));
		Assert.All(flares, f => Assert.Equal(0.15f, f.brightness, 4));
		int[] litCounts = new int[5];
		// Each of five seconds runs 50 frames and then requires 1 to 3 of the 5 flares to be lit.
		for (int second = 0; second < litCounts.Length; second++) {
			Engine.RunFrames(50);
			litCounts[second] = flares.Count(f => f.enabled);
		}
		Assert.All(litCounts, n => Assert.InRange(n, 1, 3));

		// At scale 3 the expected brightness is 0.2, not 3 × 0.1, so the scale is not a plain
		// factor. With fixedBrightness set it becomes 0.4, and each change takes one frame.
		root.transform.localScale = new Vector3(3, 3, 3);
		Engine.RunFrame();
		Assert.All(flares, f => Assert.Equal(0.2f, f.brightness, 4));
		random.fixedBrightness = true;
		Engine.RunFrame();
		Assert.All(flares, f => Assert.Equal(0.4f, f.brightness, 4));
	}

	[Fact]
	public void Camera3DShowOrbitsByTouchAndMouseWithinLimitsElseTurnsTheTarget()
	{
		GameObject target = new GameObject("model");
		target.transform.position = new Vector3(1, 2, 3);
		Camera3DShow show = new GameObject("camera", typeof(Camera)).AddComponent<Camera3DShow>();
		show.target = target.transform;
		Transform cam = show.transform;

		// Until Start3DShow is called, frames leave the camera at the origin.
		Engine.RunFrames(2);
		Near(Vector3.zero, cam.position);
		// Start3DShow puts the camera 1 up and 1 back from the target (1,2,3), at (1,3,2), pitched
		// 45 degrees, so it is √2 from the target and faces it.
		show.Start3DShow();
		Near(new Vector3(1, 3, 2), cam.position);
		Near(new Vector3(45, 0, 0), cam.eulerAngles);

		// A touch moved by 2 in x turns the yaw by 10, or 5 degrees per unit, and leaves the
		// target unturned.
		Engine.SetTouches(new Touch { phase = TouchPhase.Moved, deltaPosition = new Vector2(2, 0) });
		Engine.RunFrame();
		Near(new Vector3(45, 10, 0), cam.eulerAngles);
		// At pitch 45 and yaw 10, the camera's forward times √2 still lands on the target, so the
		// orbit keeps its distance.
		Near(target.transform.position, cam.position + cam.rotation * Vector3.forward * Mathf.Sqrt(2));
		Near(Vector3.zero, target.transform.eulerAngles);

		Engine.SetTouches();
		// The first frame with the mouse pressed at (0,0) only sets the start point, and the
		// angles stay.
		Engine.SetMouse(Vector2.zero, true);
		Engine.RunFrame();
		Near(new Vector3(45, 10, 0), cam.eulerAngles);
		// A drag of 1000 downward stops the pitch at 80, the limit, and the camera stays √2 from
		// the target.
		Engine.SetMouse(new Vector2(0, -1000), true);
		Engine.RunFrame();
		Near(new Vector3(80, 10, 0), cam.eulerAngles);
		Assert.Equal(Mathf.Sqrt(2), Vector3.Distance(cam.position, target.transform.position), 4);

		// With the button up and no touch, ten frames turn the target by 2 degrees about y while
		// the camera holds its angles.
		Engine.SetMouse(new Vector2(0, -1000), false);
		Engine.RunFrames(10);
		Near(new Vector3(80, 10, 0), cam.eulerAngles);
		Assert.Equal(2f, target.transform.eulerAngles.y, 3);
	}

	[Fact]
	public void BindToTargetFollowsScalePositionAndRotationPerAxisUntilReset()
	{
		Transform target = new GameObject("target").transform;
		target.position = new Vector3(1, 2, 3);
		target.localScale = new Vector3(2, 2, 2);
		target.eulerAngles = new Vector3(0, 0, 30);
		Transform parent = new GameObject("parent").transform;
		parent.localScale = new Vector3(2, 2, 2);
		GameObject bound = new GameObject("bound");
		bound.transform.parent = parent;
		BindToTarget bind = bound.AddComponent<BindToTarget>();
		bind.bindTarget = target;
		bind.bindAsParent = true;
		bind.scaleRadio = new Vector3(0.5f, 1, 1);
		bind.positionOffset = new Vector3(1, 0, 0);
		bind.rotateOffset = new Vector3(0, 0, 15);

		// World scale (1,2,2) is the target's (2,2,2) times scaleRadio (0.5,1,1), reached under a
		// parent of scale 2. Position x is 1 + offset 1 × target scale 2 = 3, and the z angle is
		// 30 + rotateOffset 15 = 45.
		Engine.RunFrame();
		Near(new Vector3(1, 2, 2), bound.transform.lossyScale);
		Near(new Vector3(3, 2, 3), bound.transform.position);
		Assert.Equal(45f, bound.transform.eulerAngles.z, 3);
		// bindAsParent does not move bound under the target; its parent stays the same.
		Assert.Same(parent, bound.transform.parent);

		// The offset grows with the target's scale from targetInitLossyScale.
		target.localScale = new Vector3(4, 4, 4);
		Engine.RunFrame();
		// On x the position is 1 + 1 × 4 = 5; y and z stay on the target's 2 and 3.
		Near(new Vector3(5, 2, 3), bound.transform.position);

		bind.Reset();
		Assert.Null(bind.bindTarget);
		Assert.Equal(Vector3.one, bind.scaleRadio);
		Assert.Equal(Vector3.zero, bind.positionOffset);
		Assert.False(bind.bindAsParent);
		bind.bindTarget = target;
		// After Reset, only y position and x scale are turned on, in local scale mode.
		bind.bindYPosition = true;
		bind.bindXScale = true;
		bind.bindToLocalScale = true;
		target.position = new Vector3(7, 8, 9);
		Engine.RunFrame();
		// Only y takes the target's new 8; x and z keep the 5 and 3 from the last frame.
		Near(new Vector3(5, 8, 3), bound.transform.position);
		// Local mode copies the target's localScale whatever the parents.
		Near(new Vector3(4, 2, 2), bound.transform.localScale);
		Assert.Equal(45f, bound.transform.eulerAngles.z, 3);

		bind.Reset();
		target.position = Vector3.zero;
		Engine.RunFrame();
		// Reset cleared bindTarget, so moving the target afterwards leaves bound where it was.
		Near(new Vector3(5, 8, 3), bound.transform.position);
	}

	[Fact]
	public void BindAroundToTargetOrbitsByTheTargetsTurnInItsPlane()
	{
		Transform target = new GameObject("target").transform;
		target.position = new Vector3(1, 1, 0);
		target.eulerAngles = new Vector3(0, 0, 10);
		GameObject mark = new GameObject("mark");
		mark.transform.position = new Vector3(0, 0, 4);
		BindAroundToTarget around = mark.AddComponent<BindAroundToTarget>();
		around.bindTarget = target;
		around.bindAround = true;
		around.positionOffset = new Vector2(2, 0);
		// Reset records the target's present rotation as bindTargetInitRotation, and later turns
		// are measured from it.
		around.Reset();
		Near(new Vector3(0, 0, 10), around.bindTargetInitRotation);

		Engine.RunFrame();
		// Target (1,1) plus offset (2,0) in the XY plane gives (3,1), and z keeps the mark's own
		// 4.
		Near(new Vector3(3, 1, 4), mark.transform.position);

		target.eulerAngles = new Vector3(0, 0, 100);
		Engine.RunFrame();
		// The target has turned 90 degrees past the recorded 10, carrying offset (2,0) to (0,2),
		// so (1,1) + (0,2) = (1,3).
		Near(new Vector3(1, 3, 4), mark.transform.position);
		// Without followRotate, the mark's rotation stays at zero.
		Near(Vector3.zero, mark.transform.eulerAngles);
		around.followRotate = true;
		Engine.RunFrame();
		Near(new Vector3(1, 3, 4), mark.transform.position);
		// With followRotate, the mark's z angle takes the turn since the recorded rotation, 90,
		// not the target's full 100.
		Assert.Equal(90f, mark.transform.eulerAngles.z, 3);

		around.plane2D = BindAroundToTarget.Plane2D.XZ;
		target.eulerAngles = Vector3.zero;
		around.Reset();
		target.eulerAngles = new Vector3(0, 90, 0);
		Engine.RunFrame();
		// The offset's x and y lie along world x and z, y is its own; a turn of 90 about y carries +x to -z.
		Near(new Vector3(1, 3, -2), mark.transform.position);
		// followRotate is still on, so the mark takes the 90-degree turn about y.
		Assert.Equal(90f, mark.transform.eulerAngles.y, 3);

		// With bindAround off, moving the target to the origin leaves the mark at (1,3,-2).
		around.bindAround = false;
		target.position = Vector3.zero;
		Engine.RunFrame();
		Near(new Vector3(1, 3, -2), mark.transform.position);

		// A turn about x carries the offset from +y toward +z, as it carries the target.
		around.bindAround = true;
		around.plane2D = BindAroundToTarget.Plane2D.YZ;
		target.eulerAngles = Vector3.zero;
		around.Reset();
		target.eulerAngles = new Vector3(60, 0, 0);
		Engine.RunFrame();
		// Offset (2,0) starts along +y, and 60 degrees about x gives (2 cos 60, 2 sin 60) = (1,
		// √3) in y and z. This is added to the target, now at the origin, while x keeps the mark's
		// 1.
		Near(new Vector3(1, 1, Mathf.Sqrt(3)), mark.transform.position);
	}

	[Fact]
	public void FitDimensionSizesTheWidgetToTheTargetsColliderOnScreen()
	{
		// 720x1280 screen, orthographic size 5: 128 pixels per world unit.
		GameObject cam = new GameObject("Main Camera", typeof(Camera));
		cam.tag = "MainCamera";
		cam.camera.orthographic = true;
		cam.transform.position = new Vector3(0, 0, -10);
		GameObject model = new GameObject("model", typeof(BoxCollider));
		model.transform.localScale = new Vector3(2, 1, 1);
		model.transform.eulerAngles = new Vector3(0, 0, 45);
		GameObject frame = new GameObject("frame", typeof(UIWidget));
		FitDimension fit = frame.AddComponent<FitDimension>();
		fit.fitTarget = model.transform;
		fit.minWidth = fit.minHeight = 100;
		fit.maxWidth = fit.maxHeight = 200;
		UIWidget widget = frame.GetComponent<UIWidget>();

		Engine.RunFrame();
		// The collider's 2 by 1 units give 256 by 128 pixels, and the width is clamped to maxWidth
		// 200. The 45-degree turn does not widen the fit and is not undone on the model.
		Assert.Equal(200, widget.width);
		Assert.Equal(128, widget.height);
		Assert.Equal(45f, model.transform.eulerAngles.z, 3);

		fit.maxWidth = 300;
		Engine.RunFrame();
		// With maxWidth 300, the 256 pixels fit without clamping.
		Assert.Equal(256, widget.width);

		// Through a window of half the screen's size the pixels are halved.
		UIWidget window = new GameObject("window").AddComponent<UIWidget>();
		window.SetDimensions(360, 640);
		fit.uiWindow = window;
		Engine.RunFrame();
		// The half-size window gives 128 by 64 pixels, and 64 is raised to minHeight 100.
		Assert.Equal(128, widget.width);
		Assert.Equal(100, widget.height);

		model.GetComponent<Collider>().enabled = false;
		model.transform.localScale = new Vector3(8, 8, 1);
		Engine.RunFrame();
		// With the collider disabled, the 8-unit scale does not yield 8 × 64 = 512 pixels clamped
		// to 300; the width drops to minWidth 100 instead.
		Assert.Equal(100, widget.width);
	}

	[Fact]
	public void GravityInNGUIWidgetPinsTheTargetToEachPointWithMargins()
	{
		GameObject panel = new GameObject("panel");
		panel.transform.position = new Vector3(10, 20, 0);
		panel.transform.localScale = new Vector3(2, 2, 1);
		UIWidget widget = panel.AddComponent<UIWidget>();
		widget.SetDimensions(100, 50);
		GameObject button = new GameObject("button");
		button.transform.position = new Vector3(0, 0, 5);
		GravityInNGUIWidget gravity = button.AddComponent<GravityInNGUIWidget>();
		gravity.uiWidget = widget;
		gravity.marginLeft = 5;
		gravity.marginTop = 3;
		gravity.marginRight = 5;
		gravity.marginBottom = 3;

		// Offsets in widget units in the enum's order; each margin is added toward +x or +y.
		Vector2[] offsets = {
			new Vector2(-45, 28), new Vector2(0, 25), new Vector2(55, 28),
			new Vector2(-45, 0), new Vector2(0, 0), new Vector2(55, 0),
			new Vector2(-45, -22), new Vector2(0, -22), new Vector2(55, -22) };
		// For TopLeft, x is -100/2 + marginLeft 5 = -45 and y is 50/2 + marginTop 3 = 28. The
		// world point is 10 + 2 × -45 = -80 and 20 + 2 × 28 = 76, and z keeps the button's 5.
		for (int i = 0; i < offsets.Length; i++) {
			gravity.gravity = (GravityInNGUIWidget.Gravity)i;
			Engine.RunFrame();
			Near(new Vector3(10 + 2 * offsets[i].x, 20 + 2 * offsets[i].y, 5), button.transform.position);
		}

		panel.transform.eulerAngles = new Vector3(0, 0, 90);
		gravity.gravity = GravityInNGUIWidget.Gravity.TopRight;
		Engine.RunFrame();
		// Turned 90 degrees about z, TopRight's (55,28) becomes (-28,55), doubled by the panel
		// scale to (-56,110), and the button takes the panel's turn.
		Near(new Vector3(10 - 56, 20 + 110, 5), button.transform.position);
		Assert.Equal(90f, button.transform.eulerAngles.z, 3);
	}

	[Fact]
	public void Necklace2DIKKeepsTheLegsAndPullsBackAnEndMovedTooFar()
	{
		Transform left = new GameObject("left").transform;
		Transform right = new GameObject("right").transform;
		Transform bottom = new GameObject("bottom").transform;
		left.position = new Vector3(1, 0, 0);
		right.position = new Vector3(-1, 0, 0);
		bottom.position = new Vector3(0, -1, 0);
		// In this start pose each leg, left to bottom and right to bottom, is √2 long.
		Necklace2DIK ik = left.gameObject.AddComponent<Necklace2DIK>();
		ik.LeftTransform = left;
		ik.RightTransform = right;
		ik.BottomTransform = bottom;
		Engine.RunFrame();
		// Left's +x axis is turned to point at bottom, which is √2 away.
		Near(bottom.position, left.position + left.rotation * Vector3.right * Mathf.Sqrt(2));

		left.position = new Vector3(1.5f, 0, 0);
		Engine.RunFrame();
		// With the ends at 1.5 and -1, bottom sits under the midpoint 0.25. Half the span is 1.25,
		// so its depth is √(2 - 1.5625), about 0.661, which keeps both legs at √2.
		Near(new Vector3(0.25f, -Mathf.Sqrt(2 - 1.5625f), 0), bottom.position);
		Near(bottom.position, left.position + left.rotation * Vector3.right * Mathf.Sqrt(2));
		Near(bottom.position, right.position + right.rotation * Vector3.right * Mathf.Sqrt(2));

		right.position = new Vector3(-1, 0.5f, 0);
		Engine.RunFrame();
		Assert.Equal(Mathf.Sqrt(2), Vector3.Distance(bottom.position, left.position), 3);
		Assert.Equal(Mathf.Sqrt(2), Vector3.Distance(bottom.position, right.position), 3);

		right.position = new Vector3(-10, 0, 0);
		Engine.RunFrame();
		// An end 11 units from the other is past the reach of 2√2, about 2.83, so right is pulled
		// back along x to 1.5 - 2√2.
		Near(new Vector3(1.5f - 2 * Mathf.Sqrt(2), 0, 0), right.position);
		Assert.Equal(Mathf.Sqrt(2), Vector3.Distance(bottom.position, right.position), 3);
		Vector3 from = right.position, to = new Vector3(9, 3, 0);
		left.position = to;
		Engine.RunFrame();
		// Left, moved far away, is pulled back to 2√2 from right's position along the line toward
		// where it was put.
		Near(from + (to - from).normalized * 2 * Mathf.Sqrt(2), left.position);
	}

	[Fact]
	public void UIViewportTakesRectAndSizeFromItsCorners()
	{
		Engine.SetScreenSize(1000, 800);
		GameObject source = new GameObject("Main Camera", typeof(Camera));
		source.tag = "MainCamera";
		source.camera.orthographic = true;
		source.transform.position = new Vector3(0, 0, -10);
		Transform topLeft = new GameObject("topLeft").transform;
		topLeft.position = new Vector3(-5, 2.5f, 0);
		Transform bottomRight = new GameObject("bottomRight").transform;
		bottomRight.position = new Vector3(0, -2.5f, 0);
		UIViewport viewport = new GameObject("viewport").AddComponent<UIViewport>();
		viewport.topLeft = topLeft;
		viewport.bottomRight = bottomRight;
		viewport.fullSize = 4;

		// The source camera's size 5, checked below, on a 1000x800 screen shows 12.5 by 10 units
		// at 80 pixels per unit. So topLeft (-5,2.5) maps to pixel (100,600) and bottomRight
		// (0,-2.5) to (500,200), which gives rect x 0.1, y 0.25, width 0.4 and height 0.5.
		Engine.RunFrame();
		// The viewport object has a Camera after the frame, although none is added here.
		Camera cam = viewport.GetComponent<Camera>();
		Near(new Vector3(0.1f, 0.25f, 0.4f), new Vector3(cam.rect.x, cam.rect.y, cam.rect.width));
		Assert.Equal(0.5f, cam.rect.height, 4);
		// The viewport camera's size comes out as 2 from fullSize 4 with this rect, while the
		// source camera keeps its 5.
		Assert.Equal(2f, cam.orthographicSize, 4);
		Assert.Equal(5f, source.camera.orthographicSize);
	}
}
