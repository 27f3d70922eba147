// Stand-in for the Unity engine (UnityEngine): GameObject with its component list, activation,
// tag/layer, component lookups, SendMessage and the old shortcut properties. Not the real engine.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1
	}

	public sealed class GameObject : Object
	{
		// Live objects are in the scene: they get lifecycle calls and are found by the searches.
		// Templates (prefabs held by Resources or a bundle) are not live.
		internal readonly bool m_Live;
		internal readonly List<Component> m_Components = new List<Component>();
		internal Transform m_Transform;
		internal bool m_ActiveSelf = true;
		internal int m_Layer;
		string m_Tag = "Untagged";

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, true, true) { }

		public GameObject(string name, params Type[] components) : this(name, true, true)
		{
			foreach (Type type in components) {
				AddComponent(type);
			}
		}

		internal GameObject(string name, bool live, bool addTransform)
		{
			this.name = name;
			m_Live = live;
			if (live) {
				Engine.s_Objects.Add(this);
			}
			else {
				Engine.s_Templates.Add(this);
			}
			if (addTransform) {
				Attach(new Transform());
			}
		}

		internal void Attach(Component c)
		{
			c.m_GameObject = this;
			if (c is Transform t) {
				m_Transform = t;
				m_Components.Insert(0, t);
			}
			else {
				m_Components.Add(c);
			}
			if (m_Live && c is Behaviour b) {
				Engine.s_Behaviours.Add(b);
			}
		}

		public Transform transform { get { return m_Transform; } }
		public GameObject gameObject { get { return this; } }

		public string tag
		{
			get { return m_Tag; }
			// Any string is stored here, unlike Unity, which refuses a tag that is not defined in
			// the project's tag list and reports an error instead of setting it.
			set { m_Tag = value; }
		}

		public int layer
		{
			get { return m_Layer; }
			set {
				if (value < 0 || value > 31) {
					Debug.LogError("A game object can only be in one layer. The layer needs to be in the range [0...31]");
					return;
				}
				m_Layer = value;
			}
		}

		public bool activeSelf { get { return m_ActiveSelf; } }

		public bool activeInHierarchy
		{
			get {
				for (Transform t = m_Transform; !(t is null); t = t.m_Parent) {
					if (!t.m_GameObject.m_ActiveSelf) {
						return false;
					}
				}
				return true;
			}
		}

		/// <summary>Old form: reads activeInHierarchy, writes SetActive.</summary>
		public bool active
		{
			get { return activeInHierarchy; }
			set { SetActive(value); }
		}

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value) {
				return;
			}
			m_ActiveSelf = value;
			Engine.RefreshActivation(this);
		}

		// ---- components ----

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		/// <summary>Old form: the component type by its class name.</summary>
		public Component AddComponent(string className)
		{
			Type type = Engine.FindComponentType(className);
			if (type == null) {
				Debug.LogError("AddComponent asking for invalid class name '" + className + "'");
				return null;
			}
			return AddComponent(type);
		}

		public Component AddComponent(Type componentType)
		{
			if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract) {
				Debug.LogError("AddComponent: '" + componentType + "' is not a component type");
				return null;
			}
			if (componentType == typeof(Transform)) {
				Debug.LogError("AddComponent: a GameObject has exactly one Transform");
				return null;
			}
			foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true)) {
				if (require.m_Type0 != null && GetComponent(require.m_Type0) == null) {
					AddComponent(require.m_Type0);
				}
			}
			Component c = (Component)Activator.CreateInstance(componentType, true);
			Attach(c);
			if (c is Behaviour b) {
				Engine.RefreshBehaviour(b);
			}
			return c;
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components) {
				if (type.IsInstanceOfType(c)) {
					return c;
				}
			}
			return null;
		}

		public Component GetComponent(string type)
		{
			foreach (Component c in m_Components) {
				if (c.GetType().Name == type || c.GetType().FullName == type) {
					return c;
				}
			}
			return null;
		}

		public T GetComponentInChildren<T>()
		{
			return (T)(object)GetComponentInChildren(typeof(T), false);
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
		}

		public Component GetComponentInChildren(Type type)
		{
			return GetComponentInChildren(type, false);
		}

		/// <summary>Depth first, this object first; objects inactive in the hierarchy are skipped unless asked.</summary>
		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) {
				return null;
			}
			Component c = GetComponent(type);
			if (c != null) {
				return c;
			}
			foreach (Transform child in m_Transform.m_Children.ToArray()) {
				c = child.m_GameObject.GetComponentInChildren(type, includeInactive);
				if (c != null) {
					return c;
				}
			}
			return null;
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			CollectInChildren(typeof(T), includeInactive, list);
			return list.ToArray();
		}

		void CollectInChildren<T>(Type type, bool includeInactive, List<T> list)
		{
			if (!includeInactive && !activeInHierarchy) {
				return;
			}
			foreach (Component c in m_Components) {
				if (type.IsInstanceOfType(c)) {
					list.Add((T)(object)c);
				}
			}
			foreach (Transform child in m_Transform.m_Children) {
				child.m_GameObject.CollectInChildren(type, includeInactive, list);
			}
		}

		// ---- messages ----

		public void SendMessage(string methodName)
		{
			SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value)
		{
			SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			SendMessage(methodName, null, options);
		}

		/// <summary>
		/// Calls the method of that name (any access level, the most derived declaration) taking one
		/// parameter that accepts the value, or none, on every MonoBehaviour of this object, enabled
		/// or not. Inactive objects get no messages. An exception in a receiver is logged.
		/// </summary>
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (m_Destroyed || !activeInHierarchy) {
				return;
			}
			bool received = false;
			foreach (Component c in m_Components.ToArray()) {
				if (!(c is MonoBehaviour) || c.m_Destroyed) {
					continue;
				}
				MethodInfo method = Engine.FindMessage(c.GetType(), methodName, value);
				if (method == null) {
					continue;
				}
				received = true;
				Engine.Invoke(c, method, method.GetParameters().Length == 1 ? new[] { value } : null);
			}
			if (!received && options == SendMessageOptions.RequireReceiver) {
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		// ---- old shortcuts ----

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
	}
}
