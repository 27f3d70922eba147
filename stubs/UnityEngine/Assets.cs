// Stand-in for the Unity engine (UnityEngine): AssetBundle and Resources, which read the
// stand-in's plain asset format (JSON prefabs and materials, described in the design) with the
// reader PlainAsset. Art (meshes, textures) is a blank placeholder. Not the real engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using LitJson;

namespace UnityEngine
{
	/// <summary>Named assets read from a bundle file: a JSON array of prefab nodes (or materials).</summary>
	public sealed class AssetBundle : Object
	{
		List<Object> mAssets;

		AssetBundle(List<Object> assets) { mAssets = assets; }

		/// <summary>The bundle in the bytes; null (with an error logged) when they are not one.</summary>
		internal static AssetBundle FromBytes(byte[] bytes, string url)
		{
			try
			{
				// Unity's asset bundles are binary files read by its own loaders. Here the bytes
				// are decoded as UTF-8 JSON text, with null bytes taken as empty text. Any failure
				// to parse or read a node goes to the logged error below and gives null.
				AssetBundle bundle = new AssetBundle(PlainAsset.ReadBundle(Encoding.UTF8.GetString(bytes ?? new byte[0])));
				bundle.name = Path.GetFileNameWithoutExtension(url ?? "");
				return bundle;
			}
			catch (Exception e)
			{
				Debug.LogError("The AssetBundle '" + url + "' can't be loaded: " + e.Message);
				return null;
			}
		}

		public bool Contains(string name) { return Load(name) != null; }

		public Object Load(string name) { return Load(name, typeof(Object)); }

		/// <summary>The asset of that name and type; null when absent.</summary>
		public Object Load(string name, Type type)
		{
			Object found = null;
			foreach (Object asset in mAssets)
			{
				if (asset == null || !type.IsInstanceOfType(asset)) continue;
				if (asset.name == name) return asset;
				if (found == null && string.Equals(asset.name, name, StringComparison.OrdinalIgnoreCase)) found = asset;
			}
			return found;
		}

		public Object[] LoadAll() { return LoadAll(typeof(Object)); }

		public Object[] LoadAll(Type type)
		{
			return mAssets.FindAll(a => a != null && type.IsInstanceOfType(a)).ToArray();
		}

		/// <summary>Forgets the assets; with true the loaded prefabs are destroyed too.</summary>
		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects)
			{
				foreach (Object asset in mAssets)
				{
					if (asset != null) DestroyImmediate(asset);
				}
			}
			// The bundle stays usable after Unload here: its list is only emptied, so Load and
			// Contains simply find nothing. Unity treats an unloaded bundle as no longer able to
			// load assets.
			mAssets = new List<Object>();
		}
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> sLoaded = new Dictionary<string, Object>();

		/// <summary>Stand-in only: the folder read by Load (Resources beside the program).</summary>
		internal static string root = Path.Combine(AppContext.BaseDirectory, "Resources");

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		/// <summary>The asset in Resources/&lt;path&gt;.json (read once per path); null when missing or not of that type.</summary>
		public static Object Load(string path, Type systemTypeInstance)
		{
			Object asset;
			if (!sLoaded.TryGetValue(path, out asset) || asset == null)
			{
				string file = Path.Combine(root, path + ".json");
				if (!File.Exists(file)) return null;
				try
				{
					// The file name is used only as a Material's default name. A prefab without a
					// "name" key is named "GameObject", whereas Unity names a loaded prefab after
					// its asset file.
					asset = PlainAsset.ReadAsset(PlainAsset.Parse(File.ReadAllText(file)), Path.GetFileName(path));
				}
				catch (Exception e)
				{
					Debug.LogError("Resources.Load: " + file + ": " + e.Message);
					return null;
				}
				sLoaded[path] = asset;
			}
			return systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
		}

		/// <summary>Nothing to free in the stand-in.</summary>
		public static void UnloadUnusedAssets() { }

		/// <summary>
		/// This does nothing here, and the asset stays in the per-path cache, so a later Load of
		/// that path returns the same object. Unity frees the asset from memory and reads it again
		/// on the next Load.
		/// </summary>
		public static void UnloadAsset(Object assetToUnload) { }
	}

	/// <summary>
	/// Reader of the stand-in's plain asset format. A prefab node:
	/// {"name", "position": [x,y,z], "rotation": [x,y,z] (euler), "scale": [x,y,z], "tag", "layer" (number or name),
	///  "active", "components": {"TypeName": {"member": value}}, "children": [nodes]}; every key but name optional.
	/// A node with "shader" is a Material: {"shader", "name", "color", "mainTexture" ([w,h]), "renderQueue",
	///  "floats": {}, "colors": {}, "vectors": {}, "textures": {}}.
	/// </summary>
	internal static class PlainAsset
	{
		internal static JsonData Parse(string json)
		{
			return JsonMapper.ToObject(json);
		}

		/// <summary>A Material when the node has "shader", else a prefab template.</summary>
		internal static Object ReadAsset(JsonData node, string defaultName)
		{
			if (!node.IsObject) throw new FormatException("an asset must be a JSON object");
			if (Has(node, "shader")) return ReadMaterial(node, defaultName);
			return ReadPrefab(node);
		}

		/// <summary>The assets of a bundle file: a JSON array of nodes (a single node is also taken).</summary>
		internal static List<Object> ReadBundle(string json)
		{
			JsonData data = Parse(json);
			List<Object> assets = new List<Object>();
			if (data.IsArray)
			{
				for (int i = 0; i < data.Count; i++) assets.Add(ReadAsset(data[i], null));
			}
			else
			{
				assets.Add(ReadAsset(data, null));
			}
			return assets;
		}

		/// <summary>A template hierarchy (not in the scene); references by name are resolved once it is complete.</summary>
		internal static GameObject ReadPrefab(JsonData node)
		{
			List<Action<GameObject>> fixups = new List<Action<GameObject>>();
			GameObject root = ReadNode(node, null, fixups);
			foreach (Action<GameObject> fixup in fixups) fixup(root);
			return root;
		}

		static GameObject ReadNode(JsonData node, GameObject parent, List<Action<GameObject>> fixups)
		{
			if (!node.IsObject) throw new FormatException("a prefab node must be a JSON object");
			string name = Has(node, "name") ? Str(node["name"]) : "GameObject";
			GameObject go = Engine.NewTemplate(name);
			Transform t = go.transform;
			if (parent != null) t.parent = parent.transform;
			t.localPosition = Has(node, "position") ? (Vector3)Convert(node["position"], typeof(Vector3)) : Vector3.zero;
			t.localRotation = Has(node, "rotation") ? (Quaternion)Convert(node["rotation"], typeof(Quaternion)) : Quaternion.identity;
			t.localScale = Has(node, "scale") ? (Vector3)Convert(node["scale"], typeof(Vector3)) : Vector3.one;
			if (Has(node, "tag")) go.tag = Str(node["tag"]);
			if (Has(node, "layer"))
			{
				JsonData layer = node["layer"];
				go.layer = layer.IsString ? LayerMask.NameToLayer((string)layer) : (int)Num(layer);
			}
			if (Has(node, "components"))
			{
				JsonData components = node["components"];
				foreach (string typeName in components.Keys)
				{
					Type type = Engine.FindComponentType(typeName);
					if (type == null)
					{
						Debug.LogError("PlainAsset: no component type '" + typeName + "' (object " + name + ")");
						continue;
					}
					if (type == typeof(Transform)) continue;
					Component existing = go.GetComponent(type);
					Component c = existing != null && existing.GetType() == type ? existing : go.AddComponent(type);
					if (c != null) SetMembers(c, components[typeName], fixups);
				}
			}
			if (Has(node, "children"))
			{
				JsonData children = node["children"];
				for (int i = 0; i < children.Count; i++) ReadNode(children[i], go, fixups);
			}
			if (Has(node, "active")) go.SetActive((bool)node["active"]);
			return go;
		}

		internal static Material ReadMaterial(JsonData node, string defaultName)
		{
			Material m = new Material(Shader.Find(Has(node, "shader") ? Str(node["shader"]) : "Diffuse"));
			m.name = Has(node, "name") ? Str(node["name"]) : (defaultName ?? "");
			if (Has(node, "color")) m.color = (Color)Convert(node["color"], typeof(Color));
			if (Has(node, "mainTexture")) m.mainTexture = (Texture)Convert(node["mainTexture"], typeof(Texture));
			if (Has(node, "texture")) m.mainTexture = (Texture)Convert(node["texture"], typeof(Texture));
			if (Has(node, "renderQueue")) m.renderQueue = (int)Num(node["renderQueue"]);
			if (Has(node, "floats")) foreach (string k in node["floats"].Keys) m.SetFloat(k, (float)Num(node["floats"][k]));
			if (Has(node, "colors")) foreach (string k in node["colors"].Keys) m.SetColor(k, (Color)Convert(node["colors"][k], typeof(Color)));
			if (Has(node, "vectors")) foreach (string k in node["vectors"].Keys) m.SetVector(k, (Vector4)Convert(node["vectors"][k], typeof(Vector4)));
			if (Has(node, "textures")) foreach (string k in node["textures"].Keys) m.SetTexture(k, (Texture)Convert(node["textures"][k], typeof(Texture)));
			return m;
		}

		/// <summary>Sets public fields and settable properties of the target from the JSON object.</summary>
		static void SetMembers(object target, JsonData values, List<Action<GameObject>> fixups)
		{
			if (values == null || !values.IsObject) return;
			List<string> keys = new List<string>(values.Keys);
			// Clips before the default clip that names one of them.
			keys.Sort((a, b) => (a == "clips" ? 0 : 1).CompareTo(b == "clips" ? 0 : 1));
			foreach (string key in keys)
			{
				JsonData value = values[key];
				Animation anim = target as Animation;
				if (anim != null && key == "clips")
				{
					for (int i = 0; i < value.Count; i++)
					{
						AnimationClip clip = (AnimationClip)Convert(value[i], typeof(AnimationClip));
						anim.AddClip(clip, clip.name);
					}
					continue;
				}
				if (anim != null && key == "clip" && value != null && value.IsString)
				{
					anim.clip = anim.GetClip((string)value);
					continue;
				}
				MemberInfo member = FindMember(target.GetType(), key);
				if (member == null)
				{
					Debug.LogWarning("PlainAsset: " + target.GetType().Name + " has no member '" + key + "'");
					continue;
				}
				Type type = member is FieldInfo ? ((FieldInfo)member).FieldType : ((PropertyInfo)member).PropertyType;
				if (IsSceneReference(type) && value != null && (value.IsString || value.IsArray))
				{
					// Names of objects in the prefab, resolved once the whole prefab exists.
					fixups.Add(root => SetMember(target, member, ResolveReference(root, value, type)));
					continue;
				}
				SetMember(target, member, Convert(value, type));
			}
		}

		static MemberInfo FindMember(Type type, string key)
		{
			foreach (BindingFlags extra in new[] { BindingFlags.Default, BindingFlags.IgnoreCase })
			{
				BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | extra;
				FieldInfo field = type.GetField(key, flags);
				if (field != null && !field.IsInitOnly) return field;
				PropertyInfo prop = type.GetProperty(key, flags);
				if (prop != null && prop.GetSetMethod() != null && prop.GetIndexParameters().Length == 0) return prop;
			}
			return null;
		}

		static void SetMember(object target, MemberInfo member, object value)
		{
			if (member is FieldInfo) ((FieldInfo)member).SetValue(target, value);
			else ((PropertyInfo)member).SetValue(target, value, null);
		}

		static bool IsSceneReference(Type type)
		{
			Type element = type.IsArray ? type.GetElementType() : type;
			return element == typeof(GameObject) || typeof(Component).IsAssignableFrom(element);
		}

		static object ResolveReference(GameObject root, JsonData value, Type type)
		{
			if (type.IsArray)
			{
				Type element = type.GetElementType();
				int n = value.IsArray ? value.Count : 1;
				Array array = Array.CreateInstance(element, n);
				for (int i = 0; i < n; i++)
				{
					array.SetValue(ResolveReference(root, value.IsArray ? value[i] : value, element), i);
				}
				return array;
			}
			GameObject go = FindByName(root, Str(value));
			if (go == null) return null;
			if (type == typeof(GameObject)) return go;
			if (type == typeof(Transform)) return go.transform;
			return go.GetComponent(type);
		}

		static GameObject FindByName(GameObject go, string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			if (go.name == name) return go;
			foreach (Transform child in go.transform)
			{
				GameObject found = FindByName(child.gameObject, name);
				if (found != null) return found;
			}
			return null;
		}

		/// <summary>The JSON value as the member's type.</summary>
		internal static object Convert(JsonData j, Type t)
		{
			if (j == null) return t.IsValueType ? Activator.CreateInstance(t) : null;
			if (t == typeof(string)) return Str(j);
			if (t == typeof(bool)) return j.IsBoolean ? (bool)j : Num(j) != 0;
			if (t.IsEnum) return j.IsString ? Enum.Parse(t, (string)j, true) : Enum.ToObject(t, (int)Num(j));
			if (t.IsPrimitive || t == typeof(decimal)) return System.Convert.ChangeType(Num(j), t);
			if (t == typeof(Vector2)) { float[] f = Floats(j, 2, 0f); return new Vector2(f[0], f[1]); }
			if (t == typeof(Vector3)) { float[] f = Floats(j, 3, 0f); return new Vector3(f[0], f[1], f[2]); }
			if (t == typeof(Vector4)) { float[] f = Floats(j, 4, 0f); return new Vector4(f[0], f[1], f[2], f[3]); }
			if (t == typeof(Color)) { float[] f = Floats(j, 4, 1f); return new Color(f[0], f[1], f[2], f[3]); }
			if (t == typeof(Rect)) { float[] f = Floats(j, 4, 0f); return new Rect(f[0], f[1], f[2], f[3]); }
			if (t == typeof(Quaternion))
			{
				if (j.Count == 4) { float[] q = Floats(j, 4, 0f); return new Quaternion(q[0], q[1], q[2], q[3]); }
				float[] e = Floats(j, 3, 0f);
				return Quaternion.Euler(e[0], e[1], e[2]);
			}
			if (t == typeof(Shader)) return Shader.Find(Str(j));
			if (t == typeof(Material))
			{
				if (j.IsString) return Resources.Load(Str(j), typeof(Material));
				return ReadMaterial(j, null);
			}
			if (typeof(Texture).IsAssignableFrom(t)) return ReadTexture(j);
			if (t == typeof(Mesh)) return ReadMesh(j);
			if (t == typeof(AnimationClip)) return ReadClip(j);
			if (t.IsArray)
			{
				Type element = t.GetElementType();
				int n = j.IsArray ? j.Count : 0;
				Array array = Array.CreateInstance(element, n);
				for (int i = 0; i < n; i++) array.SetValue(Convert(j[i], element), i);
				return array;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				Type element = t.GetGenericArguments()[0];
				IList list = (IList)Activator.CreateInstance(t);
				for (int i = 0; j.IsArray && i < j.Count; i++) list.Add(Convert(j[i], element));
				return list;
			}
			if (j.IsObject && !typeof(Object).IsAssignableFrom(t) && (t.IsValueType || t.GetConstructor(Type.EmptyTypes) != null))
			{
				// A plain data class or struct: its members from the JSON object.
				object value = Activator.CreateInstance(t);
				SetMembers(value, j, new List<Action<GameObject>>());
				return value;
			}
			throw new FormatException("cannot read " + j.ToJson() + " as " + t.Name);
		}

		/// <summary>[w, h] or {"width", "height", "color"}: a blank texture (white unless a colour is given).</summary>
		static Texture2D ReadTexture(JsonData j)
		{
			if (j.IsArray) return Texture2D.Filled((int)Num(j[0]), (int)Num(j[1]), Color.white);
			Color color = Has(j, "color") ? (Color)Convert(j["color"], typeof(Color)) : Color.white;
			Texture2D tex = Texture2D.Filled((int)Num(j["width"]), (int)Num(j["height"]), color);
			if (Has(j, "name")) tex.name = Str(j["name"]);
			return tex;
		}

		/// <summary>{"name", "subMeshCount", "bindposes": count (identity poses) }.</summary>
		static Mesh ReadMesh(JsonData j)
		{
			Mesh mesh = new Mesh();
			if (Has(j, "name")) mesh.name = Str(j["name"]);
			if (Has(j, "subMeshCount")) mesh.subMeshCount = (int)Num(j["subMeshCount"]);
			if (Has(j, "bindposes"))
			{
				Matrix4x4[] poses = new Matrix4x4[(int)Num(j["bindposes"])];
				for (int i = 0; i < poses.Length; i++) poses[i] = Matrix4x4.identity;
				mesh.bindposes = poses;
			}
			return mesh;
		}

		/// <summary>{"name", "length", "events": [{"time", "functionName", "stringParameter", "floatParameter", "intParameter"}]}.</summary>
		static AnimationClip ReadClip(JsonData j)
		{
			AnimationClip clip = new AnimationClip();
			clip.name = Has(j, "name") ? Str(j["name"]) : "";
			if (Has(j, "length")) clip.length = (float)Num(j["length"]);
			if (Has(j, "frameRate")) clip.frameRate = (float)Num(j["frameRate"]);
			if (Has(j, "events"))
			{
				JsonData events = j["events"];
				for (int i = 0; i < events.Count; i++)
				{
					AnimationEvent evt = new AnimationEvent();
					SetMembers(evt, events[i], new List<Action<GameObject>>());
					clip.AddEvent(evt);
				}
			}
			return clip;
		}

		static bool Has(JsonData node, string key)
		{
			return node != null && node.IsObject && node.ContainsKey(key) && node[key] != null;
		}

		static string Str(JsonData j)
		{
			if (j == null) return null;
			return j.IsString ? (string)j : j.ToJson();
		}

		static double Num(JsonData j)
		{
			if (j.IsInt) return (int)j;
			if (j.IsLong) return (long)j;
			if (j.IsDouble) return (double)j;
			if (j.IsBoolean) return (bool)j ? 1 : 0;
			if (j.IsString) return double.Parse((string)j, System.Globalization.CultureInfo.InvariantCulture);
			throw new FormatException("not a number: " + j.ToJson());
		}

		static float[] Floats(JsonData j, int n, float missing)
		{
			if (!j.IsArray) throw new FormatException("expected an array of numbers: " + j.ToJson());
			float[] f = new float[n];
			for (int i = 0; i < n; i++) f[i] = i < j.Count ? (float)Num(j[i]) : (i == 3 ? missing : 0f);
			return f;
		}
	}
}
