// Stand-in for the Unity engine (UnityEngine): the base Object with its null semantics, Destroy,
// Instantiate and the scene searches the scripts call. Not the real engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	[Flags]
	public enum HideFlags
	{
		None = 0,
		HideInHierarchy = 1,
		HideInInspector = 2,
		DontSaveInEditor = 4,
		NotEditable = 8,
		DontSaveInBuild = 16,
		DontUnloadUnusedAsset = 32,
		DontSave = 52,
		HideAndDontSave = 61
	}

	public class Object
	{
		static int s_NextInstanceID = 1;

		string m_Name = "";
		int m_InstanceID = s_NextInstanceID++;
		// Set once the engine has destroyed the object; from then on it compares equal to null.
		internal bool m_Destroyed;

		public HideFlags hideFlags { get; set; }

		public string name
		{
			get { return GetName(); }
			set { SetName(value); }
		}

		internal virtual string GetName() { return m_Name; }
		internal virtual void SetName(string value) { m_Name = value; }

		public override string ToString()
		{
			if (m_Destroyed) {
				return "null";
			}
			return name + " (" + GetType().FullName + ")";
		}

		public override int GetHashCode() { return m_InstanceID; }

		public override bool Equals(object other)
		{
			if (other != null && !(other is Object)) {
				return false;
			}
			return CompareBaseObjects(this, other as Object);
		}

		static bool CompareBaseObjects(Object a, Object b)
		{
			bool aNull = a is null || a.m_Destroyed;
			bool bNull = b is null || b.m_Destroyed;
			if (aNull || bNull) {
				return aNull && bNull;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator ==(Object a, Object b) { return CompareBaseObjects(a, b); }
		public static bool operator !=(Object a, Object b) { return !CompareBaseObjects(a, b); }
		public static implicit operator bool(Object o) { return !CompareBaseObjects(o, null); }

		/// <summary>Destroyed at the end of the current frame (the next frame when called between frames).</summary>
		public static void Destroy(Object obj)
		{
			if (obj == null) {
				return;
			}
			Engine.s_PendingDestroy.Add(obj);
		}

		public static void DestroyImmediate(Object obj)
		{
			if (obj == null) {
				return;
			}
			Engine.DestroyNow(obj);
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (Object o in Engine.FindLive(type)) {
				return o;
			}
			return null;
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			return new List<Object>(Engine.FindLive(type)).ToArray();
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> list = new List<T>();
			foreach (Object o in Engine.FindLive(typeof(T))) {
				list.Add((T)o);
			}
			return list.ToArray();
		}

		// ---- Instantiate ----

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Instantiate((Object)original);
		}

		/// <summary>
		/// A GameObject (or a component, through its object) is copied with its whole hierarchy; the
		/// copy is live and gets Awake/OnEnable once it is complete. Any other Object is a memberwise
		/// clone whose arrays and collections are copied.
		/// </summary>
		public static Object Instantiate(Object original)
		{
			if (original == null) {
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			if (original is GameObject go) {
				return CloneHierarchy(go, new Dictionary<Object, Object>());
			}
			if (original is Component component) {
				Dictionary<Object, Object> map = new Dictionary<Object, Object>();
				CloneHierarchy(component.gameObject, map);
				return map[component];
			}
			Object copy = (Object)original.MemberwiseClone();
			copy.m_InstanceID = s_NextInstanceID++;
			copy.m_Destroyed = false;
			copy.m_Name = original.m_Name + "(Clone)";
			for (Type t = copy.GetType(); t != null && t != typeof(Object); t = t.BaseType) {
				foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					object value = field.GetValue(copy);
					if (value is ICollection) {
						field.SetValue(copy, CopyValue(value, null));
					}
				}
			}
			return copy;
		}

		static GameObject CloneHierarchy(GameObject original, Dictionary<Object, Object> map)
		{
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			GameObject root = CloneObject(original, map, pairs);
			root.name = original.name + "(Clone)";
			// The copy sits at the top of the scene with the original's world pose.
			Transform t = root.transform;
			t.m_LocalPosition = original.transform.position;
			t.m_LocalRotation = original.transform.rotation;
			t.m_LocalScale = original.transform.localScale;
			foreach (KeyValuePair<Component, Component> pair in pairs) {
				CopyFields(pair.Key, pair.Value, map);
			}
			Engine.RefreshActivation(root);
			return root;
		}

		static GameObject CloneObject(GameObject src, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject dst = new GameObject(src.name, true, false);
			dst.tag = src.tag;
			dst.m_Layer = src.m_Layer;
			dst.m_ActiveSelf = src.m_ActiveSelf;
			dst.hideFlags = src.hideFlags;
			map[src] = dst;
			foreach (Component c in src.m_Components) {
				Component copy;
				if (c is Transform srcTransform) {
					Transform dstTransform = new Transform();
					dstTransform.m_LocalPosition = srcTransform.m_LocalPosition;
					dstTransform.m_LocalRotation = srcTransform.m_LocalRotation;
					dstTransform.m_LocalScale = srcTransform.m_LocalScale;
					copy = dstTransform;
				}
				else {
					copy = (Component)Activator.CreateInstance(c.GetType(), true);
					pairs.Add(new KeyValuePair<Component, Component>(c, copy));
				}
				dst.Attach(copy);
				map[c] = copy;
			}
			foreach (Transform child in src.transform.m_Children) {
				GameObject childCopy = CloneObject(child.gameObject, map, pairs);
				childCopy.transform.m_Parent = dst.transform;
				dst.transform.m_Children.Add(childCopy.transform);
			}
			return dst;
		}

		/// <summary>
		/// Copies every instance field declared on the component's type and its bases, stopping at the
		/// engine's own bases (Object, Component, Behaviour, MonoBehaviour). Engine-object references
		/// into the copied hierarchy are remapped to the copy; arrays and collections are copied;
		/// delegates are left as the new instance has them (listeners belong to the original).
		/// </summary>
		static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
		{
			dst.hideFlags = src.hideFlags;
			if (src is Behaviour b) {
				((Behaviour)dst).m_Enabled = b.m_Enabled;
			}
			for (Type t = src.GetType(); t != null && !IsEngineBase(t); t = t.BaseType) {
				foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (typeof(Delegate).IsAssignableFrom(field.FieldType)) {
						continue;
					}
					field.SetValue(dst, CopyValue(field.GetValue(src), map));
				}
			}
		}

		static bool IsEngineBase(Type t)
		{
			return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour);
		}

		static object CopyValue(object value, Dictionary<Object, Object> map)
		{
			if (value == null) {
				return null;
			}
			if (value is Object o) {
				Object mapped;
				return map != null && map.TryGetValue(o, out mapped) ? mapped : o;
			}
			if (value is Array array) {
				Array copy = (Array)array.Clone();
				if (copy.Rank == 1 && !array.GetType().GetElementType().IsValueType) {
					for (int i = 0; i < copy.Length; i++) {
						object element = copy.GetValue(i);
						if (element is Object) {
							copy.SetValue(CopyValue(element, map), i);
						}
					}
				}
				return copy;
			}
			Type type = value.GetType();
			if (value is IList list && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) {
				IList copy = (IList)Activator.CreateInstance(type);
				foreach (object element in list) {
					copy.Add(element is Object ? CopyValue(element, map) : element);
				}
				return copy;
			}
			if (value is ICollection && type.Namespace != null && type.Namespace.StartsWith("System.Collections")) {
				try {
					return Activator.CreateInstance(type, value);
				}
				catch (Exception) {
					return value;
				}
			}
			return value;
		}
	}
}
