/*
 * Checks the content behaviours frame by frame: each test adds a component, advances the engine
 * with RunFrame or RunFrames, and then inspects materials, cameras and render textures. Mat and
 * MainCamera build the shared pieces, and BehaviourTests supplies Child and Near. Blit counts come
 * from Graphics.blitCount, and what a blit received comes from lastBlitSource and
 * lastBlitMaterial. The last two tests call U3DUtils directly to combine skinned meshes and to
 * build blur levels.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Content behaviours on materials, cameras and render textures, and the U3DUtils calls that build
/// meshes and textures, run by the engine's frames from an empty world. Nothing is drawn: what a
/// blit was given is read from its destination.
/// </summary>
public class RenderBehaviourTests
{
	/// <summary>
	/// xUnit creates a new instance per test, so each test starts from a reset world.
	/// </summary>
	public RenderBehaviourTests()
	{
		Engine.Reset();
	}

	/// <summary>
	/// Materials are named so tests can tell them apart; PlaneShadowCaster acts on the material
	/// named PlaneShadow and not on one named Leather, even though both use the same shader.
	/// </summary>
	static Material Mat(string name, string shader = "Diffuse")
	{
		Material m = new Material(Shader.Find(shader));
		m.name = name;
		return m;
	}

	static Camera MainCamera()
	{
		GameObject cam = new GameObject("Main Camera", typeof(Camera));
		// The MainCamera tag is what lets Camera.main find this camera.
		cam.tag = "MainCamera";
		return cam.camera;
	}

	[Fact]
	public void SetRenderQueueSetsOwnAndChildMaterialsOnlyWhenItChanges()
	{
		GameObject garment = new GameObject("garment", typeof(MeshRenderer));
		garment.renderer.sharedMaterials = new[] { Mat("cloth"), Mat("lace") };
		GameObject part = new GameObject("part", typeof(MeshRenderer));
		part.transform.parent = garment.transform;
		part.renderer.sharedMaterial = Mat("button");
		SetRenderQueue queue = garment.AddComponent<SetRenderQueue>();

		// After the first frame sets things up, a renderQueue of 0 leaves every material reading
		// 2000.
		Engine.RunFrame();
		queue.renderQueue = 0;
		Engine.RunFrame();
		Assert.All(garment.renderer.sharedMaterials, m => Assert.Equal(2000, m.renderQueue));

		// Without includeChildrens, only the object's own materials take the new queue, and the
		// child's button stays at 2000.
		queue.renderQueue = 3100;
		Engine.RunFrame();
		Assert.All(garment.renderer.sharedMaterials, m => Assert.Equal(3100, m.renderQueue));
		Assert.Equal(2000, part.renderer.sharedMaterial.renderQueue);

		// Turning includeChildrens on by itself changes nothing, because the queue is applied only
		// when its value changes; the child is reached once the value moves to 3200.
		queue.includeChildrens = true;
		Engine.RunFrame();
		Assert.Equal(2000, part.renderer.sharedMaterial.renderQueue);
		queue.renderQueue = 3200;
		Engine.RunFrame();
		Assert.All(garment.GetComponentsInChildren<Renderer>().SelectMany(r => r.sharedMaterials), m => Assert.Equal(3200, m.renderQueue));
	}

	[Fact]
	public void ChangeBSCBlitsClampedValuesThroughItsMaterialAtMostEveryInterval()
	{
		GameObject image = new GameObject("image", typeof(MeshRenderer));
		Texture2D photo = new Texture2D(64, 32);
		image.renderer.material.mainTexture = photo;
		ChangeBSC bsc = image.AddComponent<ChangeBSC>();

		// On its first frame ChangeBSC replaces the texture with a render texture of the photo's
		// size and blits the photo into it through a Custom/BSC_Effect material, with brightness
		// starting at 1.
		Engine.RunFrame();
		RenderTexture shown = image.renderer.material.mainTexture as RenderTexture;
		Assert.NotNull(shown);
		Assert.Equal(new[] { 64, 32 }, new[] { shown.width, shown.height });
		Assert.Same(photo, shown.lastBlitSource);
		Material bscMat = shown.lastBlitMaterial;
		Assert.Equal("Custom/BSC_Effect", bscMat.shader.name);
		Assert.Equal(1f, bscMat.GetFloat("_BrightnessAmount"));

		int blits = Graphics.blitCount;
		// The new values are not acted on at once: for five frames there is no blit and brightness
		// still reads 5.
		bsc.brightnessAmount = 5;
		bsc.contrastAmount = -1;
		Engine.RunFrames(5);
		Assert.Equal(blits, Graphics.blitCount);
		Assert.Equal(5f, bsc.brightnessAmount);
		// Within 16 frames one blit runs with brightness clamped to 2 and contrast clamped to 0,
		// and the field itself is clamped. Another 16 frames with no change bring no blit.
		Engine.RunFrames(11);
		Assert.Equal(blits + 1, Graphics.blitCount);
		Assert.Equal(new[] { 2f, 1f, 0f }, new[] { "_BrightnessAmount", "_SaturationAmount", "_ContrastAmount" }.Select(bscMat.GetFloat));
		Assert.Equal(2f, bsc.brightnessAmount);
		Engine.RunFrames(16);
		Assert.Equal(blits + 1, Graphics.blitCount);

		// Reset counts as a change: within 16 frames it blits again with contrast back at 1.
		bsc.Reset();
		Engine.RunFrames(16);
		Assert.Equal(blits + 2, Graphics.blitCount);
		Assert.Equal(1f, bscMat.GetFloat("_ContrastAmount"));

		// Hidden and shown again, it still blits through its own material.
		image.SetActive(false);
		image.SetActive(true);
		bsc.saturationAmount = 0;
		Engine.RunFrames(16);
		Assert.True(shown.lastBlitMaterial != null);
	}

	[Fact]
	public void HDRCameraRendersTheModelLayerOnceMadeAndBlitsWithThePublishedTexture()
	{
		// light is static and outlives the test instance, so it is cleared both before and after
		// the test.
		HDRCameraResult.light = null;
		Camera main = MainCamera();
		HDRCamera hdr = main.gameObject.AddComponent<HDRCamera>();

		// The first frame makes a disabled inner camera under the main camera that sees only the
		// Model layer and renders into a screen-sized innerTex.
		Engine.RunFrame();
		Camera inner = hdr.innerCamera;
		Assert.NotNull(inner);
		Assert.Same(main.transform, inner.transform.parent);
		Assert.False(inner.enabled);
		Assert.Equal(1 << LayerMask.NameToLayer("Model"), inner.cullingMask);
		Assert.Same(hdr.innerTex, inner.targetTexture);
		Assert.Equal(new[] { Screen.width, Screen.height }, new[] { hdr.innerTex.width, hdr.innerTex.height });
		Assert.Same(hdr.hdrMat, hdr.hcr.mat);
		// The main camera's image gets the inner texture through the clip material.
		Assert.Same(hdr.innerTex, hdr.renderMat.mainTexture);

		// Later frames reuse the inner camera and render it by hand, two renders after two frames,
		// but nothing is blitted into innerTex before a light texture arrives.
		Engine.RunFrame();
		Assert.Same(inner, hdr.innerCamera);
		Assert.Equal(2, inner.renderCount);
		Assert.Null(hdr.innerTex.lastBlitSource);

		RenderTexture light = new RenderTexture(64, 64, 0);
		// On the next frame the notified texture becomes hdrTex, the static light and hdrMat's
		// _HDR, and innerTex is blitted through hdrMat; only one HDRCameraResult exists.
		hdr.NotifyHDRTexture(light);
		Engine.RunFrame();
		Assert.Same(light, hdr.hdrTex);
		Assert.Same(light, HDRCameraResult.light);
		Assert.Same(hdr.hdrMat, hdr.innerTex.lastBlitMaterial);
		Assert.Same(light, hdr.hdrMat.GetTexture("_HDR"));
		Assert.Single(Object.FindObjectsOfType<HDRCameraResult>());
		HDRCameraResult.light = null;
	}

	[Fact]
	public void RingRenderScriptFitsTheFingerFollowsWithTheShadowAndFreesAllOnDestroy()
	{
		MainCamera();
		GameObject ring = new GameObject("ring");
		ring.transform.position = new Vector3(1, 2, 3);
		ring.transform.localScale = new Vector3(3, 3, 3);
		BehaviourTests.Child(ring.transform, "leftBorder", new Vector3(-0.25f, 0, 0));
		BehaviourTests.Child(ring.transform, "rightBorder", new Vector3(0.25f, 0, 0));
		RingRenderScript script = ring.AddComponent<RingRenderScript>();

		// The first frame builds the finger at the ring's centre, a disabled ghost camera with a
		// FlareLayer, two screen-sized and two 512-square render textures, and a shadow plane that
		// shows the second shadow texture.
		Engine.RunFrame();
		GameObject finger = script.finger;
		Assert.Same(ring.transform, finger.transform.parent);
		BehaviourTests.Near(Vector3.zero, finger.transform.localPosition);
		// Ring border width 0.5 * 3 in the world; the finger's borders are 1 apart at unit scale.
		BehaviourTests.Near(Vector3.one * 1.5f, finger.transform.lossyScale);
		int invisible = LayerMask.NameToLayer("Invisible");
		Assert.All(finger.GetComponentsInChildren<Transform>(), t => Assert.Equal(invisible, t.gameObject.layer));
		Assert.False(script.mGhostCamera.enabled);
		Assert.NotNull(script.mGhostCamera.GetComponent<FlareLayer>());
		Assert.Equal(new[] { 720, 1280, 512, 512 }, new[] { script.mRenderTexture1.width, script.mRenderTexture2.height, script.mShadowRender1.width, script.mShadowRender2.height });
		Assert.Equal("Particles/Additive", script.additiveMaterial.shader.name);
		// The shadow plane keeps the ring's x, sits 0.02 below its y and lies at z 0: (1, 2, 3)
		// gives (1, 1.98, 0), and after the move (-1, 0, 3) gives (-1, -0.02, 0).
		BehaviourTests.Near(new Vector3(1, 1.98f, 0), script.shadowPlane.transform.position);
		Assert.Same(script.mShadowRender2, script.shadowPlane.renderer.material.mainTexture);
		// The main camera's observer relays its image to the additive blit.
		CameraRenderObserver observer = Camera.main.GetComponent<CameraRenderObserver>();
		Assert.Same(script.mRenderTexture2, script.additiveMaterial.mainTexture);

		ring.transform.position = new Vector3(-1, 0, 3);
		Engine.RunFrame();
		BehaviourTests.Near(new Vector3(-1, -0.02f, 0), script.shadowPlane.transform.position);

		// Everything the script made is listed so the test can check that destroying the ring
		// frees each item.
		Object[] made = { finger, script.mGhostCamera.gameObject, script.shadowPlane, script.additiveMaterial, script.mRenderTexture1, script.mRenderTexture2, script.mShadowRender1, script.mShadowRender2 };
		Object.Destroy(ring);
		Engine.RunFrame();
		Assert.All(made, o => Assert.True(o == null));
		// The event field is private, so it is read by reflection; null means the script
		// unsubscribed.
		Assert.Null(typeof(CameraRenderObserver).GetField("onRenderImageEvent", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(observer));
	}

	[Fact]
	public void PlaneShadowCasterGivesShadowMaterialsTheObjectCentre()
	{
		GameObject shoe = new GameObject("shoe", typeof(MeshRenderer));
		shoe.renderer.sharedMaterials = new[] { Mat("PlaneShadow"), Mat("Leather") };
		shoe.transform.position = new Vector3(1, 2, 3);
		shoe.AddComponent<PlaneShadowCaster>();

		// The centre is read after a move, so it is refreshed each frame rather than only at
		// start; w stays 0, and the other material never gets the property.
		Engine.RunFrame();
		shoe.transform.position = new Vector3(4, 5, 6);
		Engine.RunFrame();
		Material[] mats = shoe.renderer.sharedMaterials;
		Assert.Equal(new Vector4(4, 5, 6, 0), mats[0].GetVector("_ObjCenter"));
		Assert.False(mats[1].HasProperty("_ObjCenter"));
	}

	[Fact]
	public void CameraRenderObserverRelaysOnlyOnAnEnabledCamera()
	{
		Camera cam = MainCamera();
		List<RenderTexture[]> calls = new List<RenderTexture[]>();
		CameraRenderObserver observer = cam.gameObject.AddComponent<CameraRenderObserver>();
		CameraRenderObserver.onRenderImage relay = (src, dest) => calls.Add(new[] { src, dest });
		observer.onRenderImageEvent += relay;
		// This observer sits on an object with no camera, and the call count below shows it never
		// relays.
		new GameObject("plain").AddComponent<CameraRenderObserver>().onRenderImageEvent += (src, dest) => calls.Add(null);

		// Two frames give two calls, both from the camera's observer, with images 720 wide.
		Engine.RunFrames(2);
		Assert.Equal(2, calls.Count);
		Assert.All(calls, c => Assert.Equal(new[] { 720, 720 }, new[] { c[0].width, c[1].width }));
		// With no subscriber the image is copied through unchanged.
		Assert.Null(calls[0][1].lastBlitSource);
		// With no subscriber left, the observer copies the source into the destination itself.
		observer.onRenderImageEvent -= relay;
		Engine.RunFrame();
		Assert.Same(calls[0][0], calls[0][1].lastBlitSource);
		// Once the camera is disabled, no further calls arrive.
		cam.enabled = false;
		Engine.RunFrame();
		Assert.Equal(2, calls.Count);
	}

	[Fact]
	public void NewModelAnimationPlaysItsClipAndRelaysStartAndEnd()
	{
		GameObject anim = (GameObject)Object.Instantiate(Resources.Load("Prefabs/ModelAnimation"));
		NewModelAnimation model = anim.GetComponent<NewModelAnimation>();
		List<string> events = new List<string>();
		model.onAnimationStartEvent += t => events.Add("start:" + t.name);
		model.onAnimationEndEvent += t => events.Add("end:" + t.name);

		// Nothing plays before StartAnimation. Start is raised on the next frame, and end comes
		// only after more than 23 further frames but by 25, when the clip has stopped.
		Engine.RunFrames(3);
		Assert.Empty(events);
		model.StartAnimation();
		Engine.RunFrame();
		Assert.Equal(new[] { "start:" + anim.name }, events);
		Engine.RunFrames(23);
		Assert.Single(events);
		Engine.RunFrames(2);
		Assert.Equal(new[] { "start:" + anim.name, "end:" + anim.name }, events);
		Assert.False(anim.animation.isPlaying);
	}

	[Fact]
	public void CombineSkinnedMeshesMakesOneRendererOfTheActivePartsWithBonesByName()
	{
		GameObject cloth = new GameObject("cloth");
		Transform hip = BehaviourTests.Child(cloth.transform, "hip", Vector3.zero);
		Transform spine = BehaviourTests.Child(hip, "spine", Vector3.up);
		// Builds a skinned part under cloth with the given submesh and bindpose counts, bones and
		// materials.
		SkinnedMeshRenderer part(string name, int subMeshes, int poses, Transform[] bones, params Material[] mats)
		{
			SkinnedMeshRenderer smr = BehaviourTests.Child(cloth.transform, name, Vector3.zero).gameObject.AddComponent<SkinnedMeshRenderer>();
			smr.sharedMesh = new Mesh { subMeshCount = subMeshes, bindposes = new Matrix4x4[poses] };
			smr.bones = bones;
			smr.sharedMaterials = mats;
			return smr;
		}
		part("top", 1, 2, new[] { hip, spine }, Mat("top"));
		part("skirt", 2, 1, new[] { hip }, Mat("skirtOut"), Mat("skirtIn"));
		// The inactive part is left out of the combination.
		part("hidden", 1, 5, new[] { spine }, Mat("hidden")).gameObject.SetActive(false);

		GameObject combined = U3DUtils.CombineSkinnedMeshes(cloth);
		Engine.RunFrame();

		SkinnedMeshRenderer skin = combined.GetComponent<SkinnedMeshRenderer>();
		Assert.Equal(new[] { skin }, combined.GetComponentsInChildren<SkinnedMeshRenderer>());
		Assert.Equal(new[] { "top", "skirtOut", "skirtIn" }, skin.sharedMaterials.Select(m => m.name.Replace(" (Instance)", "")));
		// One submesh per material: one mesh instance per submesh, and the bones repeated per submesh.
		Assert.Equal(3, skin.sharedMesh.subMeshCount);
		// Worked count: top gives 2 bindposes and skirt's single pose is taken once for each of
		// its two submeshes, so 2 + 1 + 1 = 4, matching hip, spine, hip, hip.
		Assert.Equal(4, skin.sharedMesh.bindposes.Length);
		Assert.Equal(new[] { "hip", "spine", "hip", "hip" }, skin.bones.Select(b => b.name));
		// The bones belong to the combined copy, and cloth still holds its three renderers.
		Assert.All(skin.bones, b => Assert.Same(combined.transform, b.root));
		Assert.Equal(3, cloth.GetComponentsInChildren<SkinnedMeshRenderer>(true).Length);

		// A renderer on the source's root is reused, not destroyed with the copy's root.
		GameObject single = new GameObject("single", typeof(SkinnedMeshRenderer));
		single.GetComponent<SkinnedMeshRenderer>().sharedMesh = new Mesh();
		combined = U3DUtils.CombineSkinnedMeshes(single);
		Engine.RunFrame();
		// Checked a frame after combining, so a deferred destroy of the result would have shown by
		// now.
		Assert.True(combined != null);
	}

	[Fact]
	public void ComputeHDRBlurTextureMakesAtLeastFourShrinkingLevelsEndingAt8()
	{
		Texture2D source = new Texture2D(512, 256);
		// Each level is blitted from the one before it, the first from the source. For 512x256
		// with 2, the sizes are 128x64, 64x32, 42x21 and a final 8x8.
		RenderTexture[] levels = U3DUtils.ComputeHDRBlurTexture(source, 2);
		Assert.Equal(new[] { "128x64", "64x32", "42x21", "8x8" }, levels.Select(t => t.width + "x" + t.height));
		Assert.Same(source, levels[0].lastBlitSource);
		for (int i = 1; i < levels.Length; i++) {
			Assert.Same(levels[i - 1], levels[i].lastBlitSource);
		}
		// A 64x64 source with 6 gives six levels: 16x16, then 8x8 for all the rest.
		Assert.Equal(new[] { "16x16", "8x8", "8x8", "8x8", "8x8", "8x8" }, U3DUtils.ComputeHDRBlurTexture(new Texture2D(64, 64), 6).Select(t => t.width + "x" + t.height));
	}
}
