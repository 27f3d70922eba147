// Stand-in for the Unity engine (UnityEngine): the frame loop, the scene registry, lifecycle
// messages, coroutine scheduling and destruction. Not the real engine.
//
// stand-in only: the engine's and the device's part, used by the example and tests. Engine has no
// counterpart in Unity; its public members drive the simulated frames, screen and input.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
	public static class Engine
	{
		public const float FrameTime = 0.02f;

		// ---- scene registry ----
		internal static readonly List<GameObject> s_Objects = new List<GameObject>();
		internal static readonly List<GameObject> s_Templates = new List<GameObject>();
		internal static readonly List<Behaviour> s_Behaviours = new List<Behaviour>();
		internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		internal static readonly List<Object> s_PendingDestroy = new List<Object>();
		static readonly Dictionary<Behaviour, RenderTexture[]> s_CameraTargets = new Dictionary<Behaviour, RenderTexture[]>();

		internal static bool s_InFrame;
		internal static bool s_PastEndOfFrame;

		// ---- stand-in entry points ----

		/// <summary>A prefab object outside the scene: it, its components and its NewTemplate children get no lifecycle calls and are never found.</summary>
		internal static GameObject NewTemplate(string name)
		{
			return new GameObject(name, false, true);
		}

		/// <summary>
		/// One frame in Unity's order: Start (pending), FixedUpdate, Update, coroutines waiting on null
		/// (or a WWW / Coroutine), LateUpdate, OnRenderImage on enabled cameras, coroutines waiting on
		/// WaitForEndOfFrame, deferred destroys.
		/// </summary>
		public static void RunFrame()
		{
			Time.Advance();
			Input.NextFrame();
			s_InFrame = true;
			s_PastEndOfFrame = false;
			try {
				RunStarts();
				Broadcast("FixedUpdate");
				Broadcast("Update");
				ResumeCoroutines(false);
				Broadcast("LateUpdate");
				Render();
				s_PastEndOfFrame = true;
				ResumeCoroutines(true);
				RunPendingDestroys();
			}
			finally {
				s_InFrame = false;
				s_PastEndOfFrame = false;
			}
		}

		public static void RunFrames(int n)
		{
			for (int i = 0; i < n; i++) {
				RunFrame();
			}
		}

		/// <summary>
		/// Runs frames until no coroutine runs, no load, Start or destroy is pending and no animation
		/// plays; returns the number of frames run. Before each frame it waits (real time, up to 30 s)
		/// for the WWW loads in flight, so a load ends within one frame whatever its real duration.
		/// </summary>
		public static int RunUntilSettled(int maxFrames = 600)
		{
			int frames = 0;
			while (frames < maxFrames && !IsSettled()) {
				DateTime deadline = DateTime.UtcNow.AddSeconds(30);
				while (WWW.AnyLoading && DateTime.UtcNow < deadline) {
					Thread.Sleep(1);
				}
				RunFrame();
				frames++;
			}
			return frames;
		}

		static bool IsSettled()
		{
			if (s_PendingDestroy.Count > 0 || Animation.AnyPlaying || WWW.AnyLoading) {
				return false;
			}
			foreach (Coroutine c in s_Coroutines) {
				if (!c.m_Done && IsAlive(c.m_Owner) && c.m_Owner.gameObject.activeInHierarchy) {
					return false;
				}
			}
			foreach (Behaviour b in s_Behaviours) {
				if (b.m_Awake && !b.m_Started && IsAlive(b) && b.isActiveAndEnabled) {
					return false;
				}
			}
			return true;
		}

		public static void SetScreenSize(int width, int height)
		{
			Screen.s_Width = width;
			Screen.s_Height = height;
		}

		/// <summary>The touches Input reports from the next frame on (deltaPosition as given).</summary>
		public static void SetTouches(params Touch[] touches)
		{
			Input.s_PendingTouches = touches == null ? new Touch[0] : (Touch[])touches.Clone();
		}

		/// <summary>The mouse from the next frame on: position, button 0, and the axis delta from the previous position.</summary>
		public static void SetMouse(Vector2 position, bool buttonDown)
		{
			Input.s_PendingMousePosition = new Vector3(position.x, position.y, 0f);
			Input.s_PendingMouseButton = buttonDown;
		}

		/// <summary>Calls OnApplicationPause(paused) on the enabled behaviours of active scene objects.</summary>
		public static void SendApplicationPause(bool paused)
		{
			foreach (Behaviour b in s_Behaviours.ToArray()) {
				if (b.m_Awake && IsAlive(b) && b.isActiveAndEnabled) {
					Call(b, "OnApplicationPause", paused);
				}
			}
		}

		/// <summary>
		/// An empty scene: every scene object is destroyed at once (OnDisable/OnDestroy are called),
		/// templates are dropped, and time, screen, input and layer names start over.
		/// </summary>
		public static void Reset()
		{
			for (int pass = 0; pass < 10 && (s_Objects.Count > 0 || s_PendingDestroy.Count > 0); pass++) {
				foreach (GameObject go in s_Objects.ToArray()) {
					DestroyNow(go);
				}
				foreach (Object o in s_PendingDestroy.ToArray()) {
					DestroyNow(o);
				}
				s_PendingDestroy.Clear();
			}
			foreach (GameObject go in s_Templates.ToArray()) {
				DestroyNow(go);
			}
			s_Objects.Clear();
			s_Templates.Clear();
			s_Behaviours.Clear();
			s_Coroutines.Clear();
			s_PendingDestroy.Clear();
			s_CameraTargets.Clear();
			s_InFrame = false;
			s_PastEndOfFrame = false;
			Time.Reset();
			SetScreenSize(720, 1280);
			Input.Reset();
			LayerMask.Reset();
		}

		// ---- lifecycle ----

		internal static bool IsAlive(Component c)
		{
			return !c.m_Destroyed && c.m_GameObject != null && c.m_GameObject.m_Live && !c.m_GameObject.m_Destroyed;
		}

		/// <summary>Brings a behaviour in line with its object's activation: Awake once active, OnEnable/OnDisable as its state changes.</summary>
		internal static void RefreshBehaviour(Behaviour b)
		{
			if (b.m_Destroyed || b.m_GameObject == null || !b.m_GameObject.m_Live) {
				return;
			}
			bool active = !b.m_GameObject.m_Destroyed && b.m_GameObject.activeInHierarchy;
			if (active) {
				if (!b.m_Awake) {
					b.m_Awake = true;
					Call(b, "Awake");
				}
				if (b.m_Destroyed || !b.m_GameObject.activeInHierarchy) {
					return;
				}
				if (b.m_Enabled && !b.m_EnabledState) {
					b.m_EnabledState = true;
					Call(b, "OnEnable");
				}
				else if (!b.m_Enabled && b.m_EnabledState) {
					b.m_EnabledState = false;
					Call(b, "OnDisable");
				}
			}
			else {
				if (b.m_EnabledState) {
					b.m_EnabledState = false;
					Call(b, "OnDisable");
				}
				// Deactivating the object stops its coroutines (disabling the behaviour does not).
				StopCoroutinesOf(b);
			}
		}

		/// <summary>Refreshes every behaviour in the hierarchy under go (after activation or parent changes).</summary>
		internal static void RefreshActivation(GameObject go)
		{
			if (go == null || !go.m_Live) {
				return;
			}
			foreach (GameObject g in Subtree(go)) {
				foreach (Component c in g.m_Components.ToArray()) {
					if (c is Behaviour b) {
						RefreshBehaviour(b);
					}
				}
			}
		}

		static List<GameObject> Subtree(GameObject go)
		{
			List<GameObject> list = new List<GameObject>();
			Collect(go.m_Transform, list);
			return list;
		}

		static void Collect(Transform t, List<GameObject> list)
		{
			list.Add(t.m_GameObject);
			foreach (Transform child in t.m_Children) {
				Collect(child, list);
			}
		}

		static void StopCoroutinesOf(Behaviour b)
		{
			foreach (Coroutine c in s_Coroutines) {
				if (ReferenceEquals(c.m_Owner, b)) {
					c.m_Done = true;
				}
			}
		}

		static void RunStarts()
		{
			for (int pass = 0; pass < 100; pass++) {
				bool any = false;
				foreach (Behaviour b in s_Behaviours.ToArray()) {
					if (!b.m_Started && b.m_Awake && IsAlive(b) && b.isActiveAndEnabled) {
						b.m_Started = true;
						any = true;
						Call(b, "Start");
					}
				}
				if (!any) {
					return;
				}
			}
		}

		static void Broadcast(string message)
		{
			foreach (Behaviour b in s_Behaviours.ToArray()) {
				if (b.m_Started && IsAlive(b) && b.isActiveAndEnabled) {
					Call(b, message);
				}
			}
		}

		static void ResumeCoroutines(bool endOfFrame)
		{
			s_Coroutines.RemoveAll(c => c.m_Done);
			// Later passes resume coroutines whose awaited coroutine ended during this phase, so the
			// waiting one goes on in the same frame.
			HashSet<Coroutine> stepped = new HashSet<Coroutine>();
			for (int pass = 0; pass < 100; pass++) {
				bool any = false;
				foreach (Coroutine c in s_Coroutines.ToArray()) {
					if (c.m_Done || stepped.Contains(c) || (pass > 0 && !(c.m_Wait is Coroutine))) {
						continue;
					}
					if (!IsAlive(c.m_Owner) || !c.m_Owner.gameObject.activeInHierarchy) {
						c.m_Done = true;
						continue;
					}
					if (c.IsReady(endOfFrame)) {
						stepped.Add(c);
						any = true;
						c.Step();
					}
				}
				if (!any) {
					return;
				}
			}
		}

		/// <summary>
		/// For each enabled camera on an active object, OnRenderImage(src, dest) on the enabled
		/// behaviours of its object; src and dest are screen-size render textures kept per camera.
		/// </summary>
		static void Render()
		{
			foreach (Behaviour b in s_Behaviours.ToArray()) {
				Camera camera = b as Camera;
				if (camera == null || !IsAlive(camera) || !camera.isActiveAndEnabled) {
					continue;
				}
				RenderImage(camera, null);
			}
		}

		/// <summary>OnRenderImage on the camera's object (also for Camera.Render); dest is the target texture, else the camera's own.</summary>
		internal static void RenderImage(Camera camera, RenderTexture dest)
		{
			foreach (Component c in camera.m_GameObject.m_Components.ToArray()) {
				Behaviour receiver = c as Behaviour;
				if (receiver == null || !receiver.m_Started || !IsAlive(receiver) || !receiver.isActiveAndEnabled) {
					continue;
				}
				MethodInfo method = FindMethod(receiver.GetType(), "OnRenderImage", 2);
				if (method == null) {
					continue;
				}
				RenderTexture[] targets = CameraTargets(camera);
				Invoke(receiver, method, new object[] { targets[0], dest ?? targets[1] });
			}
		}

		static RenderTexture[] CameraTargets(Camera camera)
		{
			RenderTexture[] targets;
			if (!s_CameraTargets.TryGetValue(camera, out targets) || targets[0].width != Screen.width || targets[0].height != Screen.height) {
				if (targets != null) {
					DestroyNow(targets[0]);
					DestroyNow(targets[1]);
				}
				targets = new RenderTexture[] {
					new RenderTexture(Screen.width, Screen.height, 24),
					new RenderTexture(Screen.width, Screen.height, 24)
				};
				s_CameraTargets[camera] = targets;
			}
			return targets;
		}

		// ---- destruction ----

		static void RunPendingDestroys()
		{
			for (int pass = 0; pass < 100 && s_PendingDestroy.Count > 0; pass++) {
				Object[] pending = s_PendingDestroy.ToArray();
				s_PendingDestroy.Clear();
				foreach (Object o in pending) {
					DestroyNow(o);
				}
			}
		}

		/// <summary>
		/// A GameObject goes with its children and components (OnDisable, then OnDestroy on those that
		/// had Awake); a component is removed from its object; any other Object is only marked
		/// destroyed.
		/// </summary>
		internal static void DestroyNow(Object obj)
		{
			if (obj is null || obj.m_Destroyed) {
				return;
			}
			if (obj is GameObject go) {
				List<GameObject> all = Subtree(go);
				foreach (GameObject g in all) {
					foreach (Component c in g.m_Components.ToArray()) {
						if (c is Behaviour b && b.m_EnabledState && !b.m_Destroyed) {
							b.m_EnabledState = false;
							Call(b, "OnDisable");
						}
					}
				}
				foreach (GameObject g in all) {
					foreach (Component c in g.m_Components.ToArray()) {
						if (c is Behaviour b && b.m_Awake && !b.m_Destroyed) {
							Call(b, "OnDestroy");
						}
					}
				}
				foreach (GameObject g in all) {
					foreach (Component c in g.m_Components.ToArray()) {
						MarkComponentDestroyed(c);
					}
					g.m_Destroyed = true;
					s_Objects.Remove(g);
					s_Templates.Remove(g);
				}
				go.m_Transform.DetachRaw();
			}
			else if (obj is Component component) {
				if (component is Transform) {
					Debug.LogError("Can't destroy Transform component of '" + component.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
					return;
				}
				if (component is Behaviour b) {
					if (b.m_EnabledState) {
						b.m_EnabledState = false;
						Call(b, "OnDisable");
					}
					if (b.m_Awake && !b.m_Destroyed) {
						Call(b, "OnDestroy");
					}
				}
				if (component.m_GameObject != null) {
					component.m_GameObject.m_Components.Remove(component);
				}
				MarkComponentDestroyed(component);
			}
			else {
				obj.m_Destroyed = true;
			}
		}

		static void MarkComponentDestroyed(Component c)
		{
			c.m_Destroyed = true;
			if (c is Behaviour b) {
				s_Behaviours.Remove(b);
				StopCoroutinesOf(b);
				RenderTexture[] targets;
				if (s_CameraTargets.TryGetValue(b, out targets)) {
					s_CameraTargets.Remove(b);
					targets[0].m_Destroyed = true;
					targets[1].m_Destroyed = true;
				}
			}
		}

		// ---- searches ----

		/// <summary>Live, active scene objects of the type (GameObject or a component type), in creation order.</summary>
		internal static IEnumerable<Object> FindLive(Type type)
		{
			foreach (GameObject go in s_Objects.ToArray()) {
				if (go.m_Destroyed || !go.activeInHierarchy) {
					continue;
				}
				if (type.IsInstanceOfType(go)) {
					yield return go;
				}
				foreach (Component c in go.m_Components.ToArray()) {
					if (type.IsInstanceOfType(c)) {
						yield return c;
					}
				}
			}
		}

		static readonly Dictionary<string, Type> s_ComponentTypes = new Dictionary<string, Type>();

		internal static Type FindComponentType(string name)
		{
			Type found;
			if (s_ComponentTypes.TryGetValue(name, out found)) {
				return found;
			}
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies()) {
				Type[] types;
				try {
					types = assembly.GetTypes();
				}
				catch (ReflectionTypeLoadException e) {
					types = e.Types;
				}
				foreach (Type t in types) {
					if (t != null && (t.Name == name || t.FullName == name) && typeof(Component).IsAssignableFrom(t)) {
						found = t;
						break;
					}
				}
				if (found != null) {
					break;
				}
			}
			s_ComponentTypes[name] = found;
			return found;
		}

		// ---- reflection calls ----

		static readonly Dictionary<string, MethodInfo> s_Methods = new Dictionary<string, MethodInfo>();

		/// <summary>The most derived method of that name and parameter count, at any access level.</summary>
		internal static MethodInfo FindMethod(Type type, string name, int parameterCount)
		{
			string key = type.AssemblyQualifiedName + ":" + name + ":" + parameterCount;
			MethodInfo found;
			if (s_Methods.TryGetValue(key, out found)) {
				return found;
			}
			for (Type t = type; t != null && t != typeof(Object); t = t.BaseType) {
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (m.Name == name && m.GetParameters().Length == parameterCount && !m.IsGenericMethodDefinition) {
						found = m;
						break;
					}
				}
				if (found != null) {
					break;
				}
			}
			s_Methods[key] = found;
			return found;
		}

		/// <summary>SendMessage's receiver: one parameter accepting the value, else none; the most derived level that has either wins.</summary>
		internal static MethodInfo FindMessage(Type type, string name, object value)
		{
			for (Type t = type; t != null && t != typeof(Object); t = t.BaseType) {
				MethodInfo none = null;
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (m.Name != name || m.IsGenericMethodDefinition) {
						continue;
					}
					ParameterInfo[] parameters = m.GetParameters();
					if (parameters.Length == 1) {
						Type p = parameters[0].ParameterType;
						if (value == null ? !p.IsValueType : p.IsInstanceOfType(value)) {
							return m;
						}
					}
					else if (parameters.Length == 0) {
						none = m;
					}
				}
				if (none != null) {
					return none;
				}
			}
			return null;
		}

		static void Call(Behaviour b, string message)
		{
			MethodInfo method = FindMethod(b.GetType(), message, 0);
			if (method != null) {
				Invoke(b, method, null);
			}
		}

		static void Call(Behaviour b, string message, object arg)
		{
			MethodInfo method = FindMethod(b.GetType(), message, 1);
			if (method != null) {
				Invoke(b, method, new[] { arg });
			}
		}

		/// <summary>Invokes a message; an exception it throws is logged and the caller goes on.</summary>
		internal static void Invoke(object target, MethodInfo method, object[] args)
		{
			try {
				object result = method.Invoke(target, args);
				// A lifecycle method written as a coroutine (IEnumerator Start) runs as one.
				if (result is System.Collections.IEnumerator routine && target is MonoBehaviour mb) {
					mb.StartCoroutine(routine);
				}
			}
			catch (TargetInvocationException e) {
				Debug.LogException(e.InnerException ?? e);
			}
		}
	}
}
