/*
 * Exercises the helper libraries: the Ensure helpers and name parsing on Tools, the transform
 * searches, recursive setters and camera size conversions of U3DUtils, and the load coroutines of
 * LoadManager. Load tests start a coroutine on a throwaway Runner, settle the engine, and then
 * read the callbacks a Listener recorded, in order. HTTP loads go to Server, an HttpListener on a
 * free loopback port that either echoes each request or returns given bytes; ImageAndRecordTests
 * uses it too.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// Tools, U3DUtils and LoadManager in the stand-in engine, each test from an empty world.
/// </summary>
public class LibraryTests
{
	/// <summary>
	/// xUnit creates a new instance for each test, so this reset gives every test an empty world.
	/// </summary>
	public LibraryTests()
	{
		Engine.Reset();
	}

	[Fact]
	public void EnsureHelpersAddOnceAndGiveNullForNoTarget()
	{
		GameObject go = new GameObject("garment");
		// Each Ensure call on the same object returns the same component, so the second call adds
		// nothing.
		Assert.Same(Tools.EnsureBindToTargetComponent(go), Tools.EnsureBindToTargetComponent(go));
		Assert.Same(Tools.EnsureSetRenderQueueComponent(go), Tools.EnsureSetRenderQueueComponent(go));
		Assert.Same(Tools.EnsureImageChangeBSC(go), Tools.EnsureImageChangeBSC(go));
		Assert.Null(Tools.EnsureBindAroundToTargetComponent(null));
		Assert.Null(Tools.EnsureTryonObjectManagerComponent(null));

		GameObject part = new GameObject("part", typeof(Renderer));
		part.transform.parent = go.transform;
		part.renderer.material = new Material(Shader.Find("Diffuse"));
		new GameObject("bare").transform.parent = go.transform;
		// Called twice to show the second call adds nothing: the tree ends up with exactly one of
		// each component.
		Tools.EnsureTryonObjectComponents(go);
		Tools.EnsureTryonObjectComponents(go);
		Assert.Single(go.GetComponentsInChildren<FingerGestureEvent>());
		Assert.Single(go.GetComponentsInChildren<LensFlareRandom>());
		Assert.Single(go.GetComponentsInChildren<CubeRandom>());
		Assert.Single(go.GetComponentsInChildren<TryonObjectManager>());
		// PlaneShadowCaster is added only to children that have a renderer, so the bare child gets
		// none.
		Assert.Single(part.GetComponentsInChildren<PlaneShadowCaster>());
		Assert.Null(go.transform.FindChild("bare").GetComponent<PlaneShadowCaster>());
	}

	[Fact]
	public void FileAndBaseNamesComeFromTheAddress()
	{
		// findFileName keeps the text after the last slash, or the whole text when there is no
		// slash.
		Assert.Equal("shoe_android.unity3d", Tools.findFileName("a/b/shoe_android.unity3d"));
		Assert.Equal("plain", Tools.findFileName("plain"));
		// findBaseName drops the folders, the extension and an _android or _iPhone suffix. Other
		// suffixes such as _ios stay, and dots in folder names do not cut the name short.
		Assert.Equal("shoe", Tools.findBaseName("a/b/shoe_android.unity3d"));
		Assert.Equal("shoe", Tools.findBaseName("a.v2/b/shoe_iPhone.unity3d"));
		Assert.Equal("shirt", Tools.findBaseName("file:///data/shirt"));
		Assert.Equal("coat_ios", Tools.findBaseName("x/coat_ios.unity3d"));
		Assert.Equal("shoe", Tools.findBaseName("shoe_android.unity3d"));
	}

	[Fact]
	public void FindHelpersLookByNameTagAndContainedName()
	{
		GameObject root = new GameObject("Root");
		Transform a = child(root.transform, "Arm", "Untagged");
		Transform b = child(a, "hand-L", "Mark");
		Transform c = child(root.transform, "Leg", "Mark");
		Transform d = child(c, "foot-L", "Mark");

		// The non-recursive finds look only at direct children, so hand-L, which sits under Arm,
		// is not found.
		Assert.Same(a, U3DUtils.FindChildEqualsName(root.transform, "Arm"));
		Assert.Null(U3DUtils.FindChildEqualsName(root.transform, "hand-L"));
		Assert.Same(c, U3DUtils.FindChildEqualsIgnoreCaseName(root.transform, "LEG"));
		// By tag, the direct search returns Leg because Arm is untagged, while the recursive
		// search reaches hand-L through Arm before it reaches Leg.
		Assert.Same(c, U3DUtils.FindChildEqualsTag(root.transform, "Mark"));
		Assert.Same(b, U3DUtils.FindChildRecursivelyEqualsName(root.transform, "hand-L"));
		Assert.Same(b, U3DUtils.FindChildRecursivelyEqualsTag(root.transform, "Mark"));
		// The list holds hand-L and Leg but not foot-L, which sits under the matching Leg.
		Assert.Equal(new Transform[] { b, c }, U3DUtils.FindChildsRecursivelyEqualsTag(root.transform, "Mark"));
		Assert.Same(c, U3DUtils.FindChildContainsName(root.transform, "eg"));
		Assert.Same(a, U3DUtils.FindChildContainsIgnoreCaseName(root.transform, "ARM"));
		// Searching from Leg finds foot-L only; hand-L lies outside that subtree.
		Assert.Equal(new Transform[] { d }, U3DUtils.FindChildsContainsName(c, "-L"));
		Assert.Same(root, U3DUtils.FindGameObjectOfName("Root"));
		Assert.Null(U3DUtils.FindGameObjectOfName("Nothing"));
	}

	[Fact]
	public void RecursiveSettersAndDestroyersReachTheWholeTree()
	{
		GameObject root = new GameObject("Root");
		Transform a = child(root.transform, "a", "Untagged");
		Transform b = child(a, "b", "Untagged");

		U3DUtils.SetLayerRecursively(root.transform, "ModelClothes");
		int layer = LayerMask.NameToLayer("ModelClothes");
		Assert.True(layer >= 8);
		Assert.Equal(layer, b.gameObject.layer);
		U3DUtils.SetActiveRecursively(root.transform, false);
		Assert.False(b.gameObject.activeSelf);

		// DestroyAllChilds detaches the children at once, so the count is 0 straight away, but the
		// objects are gone only after the next frame.
		U3DUtils.DestroyAllChilds(root.transform);
		Assert.Equal(0, root.transform.childCount);
		Engine.RunFrame();
		Assert.True(a == null);
		Assert.True(b == null);

		Transform leaf = child(child(root.transform, "x", "Untagged"), "y", "Untagged");
		// DestroyInRoot destroys from the topmost ancestor, so the whole Root tree goes, not just
		// the leaf.
		U3DUtils.DestroyInRoot(leaf);
		Engine.RunFrame();
		Assert.True(root == null);
		Assert.True(leaf == null);
	}

	[Fact]
	public void IdentifiersAreAddedOnce()
	{
		Assert.Equal("file:///a/b.png", U3DUtils.EnsureFileIdentifier("/a/b.png"));
		Assert.Equal("file:///a/b.png", U3DUtils.EnsureFileIdentifier("file:///a/b.png"));
		Assert.Equal("http://host/x", U3DUtils.EnsureHttpIdentifier("host/x"));
		Assert.Equal("http://host/x", U3DUtils.EnsureHttpIdentifier("http://host/x"));
		// The scheme may be passed with or without ://, and an address that already carries it is
		// left unchanged.
		Assert.Equal("file:///m.unity3d", U3DUtils.EnsureUrlIdentifier("/m.unity3d", "file"));
		Assert.Equal("file:///m.unity3d", U3DUtils.EnsureUrlIdentifier("file:///m.unity3d", "file://"));
	}

	[Fact]
	public void SizesConvertThroughAnOrthographicCamera()
	{
		// Worked numbers: orthographic size 1 spans 2 units over the 1280-pixel height, so one
		// unit is 640 pixels and 640x320 pixels is 1x0.5 units. The camera's position plays no
		// part.
		Engine.SetScreenSize(720, 1280);
		GameObject go = new GameObject("Camera", typeof(Camera));
		go.transform.position = new Vector3(3f, -2f, -10f);
		Camera camera = go.camera;
		camera.orthographic = true;
		camera.orthographicSize = 1f;

		Vector2 world = U3DUtils.ScreenToWorldSize(camera, new Vector2(640f, 320f), 0f);
		Assert.Equal(1f, world.x, 4);
		Assert.Equal(0.5f, world.y, 4);
		// Sizes come back as magnitudes: -0.5 units gives 320 pixels, not -320.
		Vector3 screen = U3DUtils.WorldToScreenSize(camera, new Vector3(-0.5f, 2f, 0f));
		Assert.Equal(320f, screen.x, 3);
		Assert.Equal(1280f, screen.y, 3);
		Assert.Equal(640f, U3DUtils.WorldToScreenDistance(camera, 1f), 3);

		// The sign follows argument order: right then up gives -90, up then right gives +90.
		Assert.Equal(-90f, U3DUtils.ComputeCrossAngle(Vector3.right, Vector3.up), 3);
		Assert.Equal(90f, U3DUtils.ComputeCrossAngle(Vector3.up, Vector3.right), 3);
		Assert.Equal(3f, U3DUtils.GetVector3MaxValue(new Vector3(1f, 3f, -2f)));
		Assert.Equal(-2f, U3DUtils.GetVector3MinValue(new Vector3(1f, 3f, -2f)));

		GameObject empty = U3DUtils.MakeEmptyGameObject("Empty");
		Assert.Equal("Empty", empty.name);
		Assert.Equal(Vector3.zero, empty.transform.position);
		Assert.Equal(Vector3.one, empty.transform.localScale);
	}

	[Fact]
	public void FileLoadReportsStartThenFinishAndAMissingFileAnError()
	{
		string path = Path.Combine(Path.GetTempPath(), "tryon-load-" + Guid.NewGuid().ToString("N") + ".txt");
		File.WriteAllText(path, "hello");
		try {
			// The number of progress callbacks varies, so those calls are dropped before
			// comparing.
			Listener listener = load("file://" + path, null);
			Assert.Equal(new[] { "started", "finished:hello" }, listener.calls.FindAll(c => !c.StartsWith("progress")));
			// A missing file still reports started first, then ends with an error and never
			// reports finished.
			listener = load("file://" + path + ".missing", null);
			Assert.Equal("started", listener.calls[0]);
			Assert.StartsWith("error:", listener.calls[listener.calls.Count - 1]);
			Assert.DoesNotContain(listener.calls, c => c.StartsWith("finished"));
		}
		finally {
			File.Delete(path);
		}
	}

	[Fact]
	public void HttpLoadSendsGetAndPostAndReportsServerErrors()
	{
		using (Server server = new Server()) {
			Listener listener = load(server.url + "hello", null);
			// The echoed reply shows the method and path; passing a form makes the request a POST
			// that carries its fields.
			Assert.Equal("finished:GET /hello", listener.calls[listener.calls.Count - 1]);
			Assert.Equal("started", listener.calls[0]);

			WWWForm form = new WWWForm();
			form.AddField("name", "shirt");
			listener = load(server.url + "form", form);
			Assert.Equal("finished:POST /form name=shirt", listener.calls[listener.calls.Count - 1]);

			// /missing returns 404, which the load reports as an error.
			listener = load(server.url + "missing", null);
			Assert.StartsWith("error:", listener.calls[listener.calls.Count - 1]);
		}
	}

	[Fact]
	public void CacheOrDownloadReusesTheCachedVersion()
	{
		string path = Path.Combine(Path.GetTempPath(), "tryon-bundle-" + Guid.NewGuid().ToString("N") + ".unity3d");
		// The bundle file is read as a JSON list of object names, so rewriting it shows which copy
		// a load returned.
		File.WriteAllText(path, "[{\"name\": \"first\"}]");
		try {
			Assert.NotNull(loadBundle("file://" + path, 1).Load("first", typeof(GameObject)));
			File.WriteAllText(path, "[{\"name\": \"second\"}]");
			// Same address and version 1: the cached copy is used, so first is found even though
			// the file now names second. Version 2 reads the file again.
			AssetBundle cached = loadBundle("file://" + path, 1);
			Assert.NotNull(cached.Load("first", typeof(GameObject)));
			Assert.Null(cached.Load("second", typeof(GameObject)));
			Assert.NotNull(loadBundle("file://" + path, 2).Load("second", typeof(GameObject)));
		}
		finally {
			File.Delete(path);
		}
	}

	#region helpers
	private static Transform child(Transform parent, string name, string tag)
	{
		GameObject go = new GameObject(name);
		go.tag = tag;
		go.transform.parent = parent;
		return go.transform;
	}

	/// <summary>
	/// Exists only to host StartCoroutine.
	/// </summary>
	private class Runner : MonoBehaviour
	{
	}

	/// <summary>
	/// Logs each callback as text, in order. With wantBundle set, a finished load keeps the asset
	/// bundle and logs finished:bundle instead of the response text.
	/// </summary>
	private class Listener : LoadManager.IWWWLoadListener
	{
		public List<string> calls = new List<string>();
		public bool wantBundle;
		public AssetBundle bundle;

		public void onWWWLoadStarted(string tag, string url) { calls.Add("started"); }
		public void onWWWLoadProgress(string tag, string url, float progress) { calls.Add("progress"); }
		public void onWWWLoadFinished(string tag, string url, WWW www) { bundle = wantBundle ? www.assetBundle : null; calls.Add("finished:" + (wantBundle ? "bundle" : www.text)); }
		public void onWWWLoadError(string tag, string url, WWW www) { calls.Add("error:" + www.error); }
	}

	private static Listener load(string url, WWWForm form)
	{
		Listener listener = new Listener();
		// A fresh runner per load; settling the engine runs the coroutine to its end before the
		// calls are read.
		new GameObject("runner", typeof(Runner)).GetComponent<Runner>().StartCoroutine(LoadManager.DoWWWLoad("T", url, form, listener));
		Engine.RunUntilSettled();
		return listener;
	}

	private static AssetBundle loadBundle(string url, int version)
	{
		Listener listener = new Listener { wantBundle = true };
		new GameObject("runner", typeof(Runner)).GetComponent<Runner>().StartCoroutine(LoadManager.DoWWWLoadFromCacheOrDownload("T", url, version, listener));
		Engine.RunUntilSettled();
		// Fails the test unless the load ended with a bundle.
		Assert.Equal("finished:bundle", listener.calls[listener.calls.Count - 1]);
		return listener.bundle;
	}

	/// <summary>
	/// A small HTTP server on 127.0.0.1 that answers "METHOD /path body", and 404 for /missing.
	/// </summary>
	public sealed class Server : IDisposable
	{
		private readonly HttpListener listener = new HttpListener();
		public readonly string url;

		public Server(Func<HttpListenerRequest, byte[]> answer = null)
		{
			// Binding to port 0 lets the system choose a free port, which is read and then
			// released so HttpListener can take it.
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			url = "http://127.0.0.1:" + port + "/";
			listener.Prefixes.Add(url);
			listener.Start();
			// A background thread cannot keep the test process alive after the tests end.
			new Thread(() => serve(answer)) { IsBackground = true }.Start();
		}

		private void serve(Func<HttpListenerRequest, byte[]> answer)
		{
			while (listener.IsListening) {
				HttpListenerContext context;
				try {
					// GetContext throws once Dispose closes the listener, which ends the loop and
					// the thread.
					context = listener.GetContext();
				}
				catch {
					return;
				}
				string body = new StreamReader(context.Request.InputStream).ReadToEnd();
				// Without a custom answer, the reply echoes the method, path and body, trimmed so
				// that a GET with no body reads GET /hello.
				byte[] bytes = answer != null ? answer(context.Request) : Encoding.UTF8.GetBytes((context.Request.HttpMethod + " " + context.Request.Url.AbsolutePath + " " + body).Trim());
				// Only /missing gets a 404, and its body is still written.
				if (context.Request.Url.AbsolutePath == "/missing") {
					context.Response.StatusCode = 404;
				}
				context.Response.OutputStream.Write(bytes, 0, bytes.Length);
				context.Response.Close();
			}
		}

		public void Dispose()
		{
			// Closing the listener also wakes the serving thread blocked in GetContext.
			listener.Close();
		}
	}
	#endregion
}
