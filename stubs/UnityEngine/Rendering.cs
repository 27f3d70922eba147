// Stand-in for the Unity engine (UnityEngine): the rendering parts as plain holders of their
// values (Renderer and its kinds, Material, Shader, Texture, Texture2D with real pixels and PNG/JPEG
// coding, RenderTexture, Graphics.Blit, LensFlare, Mesh, Collider, Rigidbody, Bounds, SystemInfo).
// Nothing is drawn. Not the real engine.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum TextureFormat
	{
		Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7,
		DXT1 = 10, DXT5 = 12, RGBA4444 = 13, BGRA32 = 14,
	}

	public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, RGB565 = 4, ARGB4444 = 5, ARGB1555 = 6, Default = 7 }

	public enum TextureWrapMode { Repeat = 0, Clamp = 1 }

	public static class SystemInfo
	{
		public static bool supportsImageEffects { get { return true; } }
	}

	public sealed class Shader : Object
	{
		static readonly Dictionary<string, Shader> sShaders = new Dictionary<string, Shader>();

		Shader(string shaderName) { name = shaderName; }

		/// <summary>A shader of that name (one per name); null for an empty name.</summary>
		public static Shader Find(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			Shader shader;
			if (!sShaders.TryGetValue(name, out shader) || shader == null)
			{
				shader = new Shader(name);
				sShaders[name] = shader;
			}
			return shader;
		}

		public bool isSupported { get { return true; } }

		/// <summary>Transparent and particle shaders draw in the transparent queue (3000), others in geometry (2000).</summary>
		public int renderQueue
		{
			get { return name.Contains("Transparent") || name.StartsWith("Particles/") ? 3000 : 2000; }
		}
	}

	public class Material : Object
	{
		Shader mShader;
		int mRenderQueue = -1;
		readonly Dictionary<string, float> mFloats = new Dictionary<string, float>();
		readonly Dictionary<string, Vector4> mVectors = new Dictionary<string, Vector4>();
		readonly Dictionary<string, Color> mColors = new Dictionary<string, Color>();
		readonly Dictionary<string, Texture> mTextures = new Dictionary<string, Texture>();

		/// <summary>The renderer that made this material as its own instance (Renderer.material).</summary>
		internal Renderer instanceOwner;

		public Material(Shader shader)
		{
			name = "";
			mShader = shader;
			mColors["_Color"] = Color.white;
		}

		/// <summary>A copy of the source's shader, name and property values.</summary>
		public Material(Material source)
		{
			name = source.name;
			mShader = source.mShader;
			mRenderQueue = source.mRenderQueue;
			foreach (var kv in source.mFloats) mFloats[kv.Key] = kv.Value;
			foreach (var kv in source.mVectors) mVectors[kv.Key] = kv.Value;
			foreach (var kv in source.mColors) mColors[kv.Key] = kv.Value;
			foreach (var kv in source.mTextures) mTextures[kv.Key] = kv.Value;
		}

		public Shader shader { get { return mShader; } set { mShader = value; } }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

		/// <summary>The queue set on the material, or the shader's own (-1 sets it back).</summary>
		public int renderQueue
		{
			get { return mRenderQueue >= 0 ? mRenderQueue : (mShader != null ? mShader.renderQueue : 2000); }
			set { mRenderQueue = value; }
		}

		public bool HasProperty(string propertyName)
		{
			return mFloats.ContainsKey(propertyName) || mVectors.ContainsKey(propertyName)
				|| mColors.ContainsKey(propertyName) || mTextures.ContainsKey(propertyName);
		}

		public void SetFloat(string propertyName, float value) { mFloats[propertyName] = value; }
		public float GetFloat(string propertyName) { float v; return mFloats.TryGetValue(propertyName, out v) ? v : 0f; }
		public void SetVector(string propertyName, Vector4 value) { mVectors[propertyName] = value; }
		public Vector4 GetVector(string propertyName)
		{
			Vector4 v;
			if (mVectors.TryGetValue(propertyName, out v)) return v;
			Color c;
			return mColors.TryGetValue(propertyName, out c) ? (Vector4)c : new Vector4(0f, 0f, 0f, 0f);
		}
		public void SetColor(string propertyName, Color value) { mColors[propertyName] = value; }
		public Color GetColor(string propertyName)
		{
			Color c;
			if (mColors.TryGetValue(propertyName, out c)) return c;
			Vector4 v;
			return mVectors.TryGetValue(propertyName, out v) ? (Color)v : Color.clear;
		}
		public void SetTexture(string propertyName, Texture value) { mTextures[propertyName] = value; }
		public Texture GetTexture(string propertyName) { Texture t; return mTextures.TryGetValue(propertyName, out t) ? t : null; }
	}

	public class Texture : Object
	{
		protected int mWidth, mHeight;
		public int width { get { return mWidth; } }
		public int height { get { return mHeight; } }
		public TextureWrapMode wrapMode = TextureWrapMode.Repeat;
	}

	/// <summary>A texture that keeps its pixels; row 0 is the bottom row, as in Unity.</summary>
	public sealed class Texture2D : Texture
	{
		Color[] mPixels;
		TextureFormat mFormat;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			if (width < 0 || height < 0) throw new ArgumentException("Texture size must not be negative");
			mWidth = width;
			mHeight = height;
			mFormat = format;
			mPixels = new Color[width * height];
		}

		public TextureFormat format { get { return mFormat; } }

		bool hasAlpha { get { return mFormat != TextureFormat.RGB24 && mFormat != TextureFormat.RGB565 && mFormat != TextureFormat.DXT1; } }

		Color Stored(Color c)
		{
			if (!hasAlpha) c.a = 1f;
			return c;
		}

		// Index of a pixel after the wrap mode (Unity clamps or repeats out-of-range coordinates).
		int Index(int x, int y)
		{
			if (wrapMode == TextureWrapMode.Repeat)
			{
				x = ((x % mWidth) + mWidth) % mWidth;
				y = ((y % mHeight) + mHeight) % mHeight;
			}
			else
			{
				x = Math.Max(0, Math.Min(mWidth - 1, x));
				y = Math.Max(0, Math.Min(mHeight - 1, y));
			}
			return y * mWidth + x;
		}

		public Color GetPixel(int x, int y)
		{
			if (mPixels.Length == 0) return Color.clear;
			return mPixels[Index(x, y)];
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (mPixels.Length == 0) return;
			mPixels[Index(x, y)] = Stored(color);
		}

		public Color[] GetPixels() { return (Color[])mPixels.Clone(); }
		public Color[] GetPixels(int miplevel) { return GetPixels(); }

		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			CheckBlock(x, y, blockWidth, blockHeight);
			Color[] block = new Color[blockWidth * blockHeight];
			for (int j = 0; j < blockHeight; j++)
			{
				Array.Copy(mPixels, (y + j) * mWidth + x, block, j * blockWidth, blockWidth);
			}
			return block;
		}

		public void SetPixels(Color[] colors) { SetPixels(0, 0, mWidth, mHeight, colors); }
		public void SetPixels(Color[] colors, int miplevel) { SetPixels(colors); }

		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
		{
			CheckBlock(x, y, blockWidth, blockHeight);
			if (colors == null || colors.Length < blockWidth * blockHeight)
			{
				throw new ArgumentException("Array size must be at least width*height");
			}
			for (int j = 0; j < blockHeight; j++)
			{
				for (int i = 0; i < blockWidth; i++)
				{
					mPixels[(y + j) * mWidth + x + i] = Stored(colors[j * blockWidth + i]);
				}
			}
		}

		void CheckBlock(int x, int y, int w, int h)
		{
			if (x < 0 || y < 0 || w < 0 || h < 0 || x + w > mWidth || y + h > mHeight)
			{
				throw new ArgumentException("Block (" + x + "," + y + "," + w + "," + h + ") is outside the " + mWidth + "x" + mHeight + " texture");
			}
		}

		/// <summary>The pixels are kept as set; there is no GPU copy to upload.</summary>
		public void Apply() { }
		public void Apply(bool updateMipmaps) { }
		public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }

		/// <summary>Copies from the stand-in screen, which is blank (opaque black, nothing is rendered).</summary>
		public void ReadPixels(Rect source, int destX, int destY)
		{
			int w = (int)source.width, h = (int)source.height;
			for (int j = 0; j < h; j++)
			{
				for (int i = 0; i < w; i++)
				{
					int x = destX + i, y = destY + j;
					if (x >= 0 && y >= 0 && x < mWidth && y < mHeight)
					{
						mPixels[y * mWidth + x] = Color.black;
					}
				}
			}
		}

		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { ReadPixels(source, destX, destY); }

		// Top row first, as image files store them.
		byte[] ToBytes(int components)
		{
			byte[] data = new byte[mWidth * mHeight * components];
			int k = 0;
			for (int y = mHeight - 1; y >= 0; y--)
			{
				for (int x = 0; x < mWidth; x++)
				{
					Color c = mPixels[y * mWidth + x];
					data[k++] = ToByte(c.r);
					data[k++] = ToByte(c.g);
					data[k++] = ToByte(c.b);
					if (components == 4) data[k++] = ToByte(c.a);
				}
			}
			return data;
		}

		static byte ToByte(float v) { return (byte)Math.Round(Math.Max(0f, Math.Min(1f, v)) * 255f); }

		public byte[] EncodeToPNG()
		{
			int comp = hasAlpha ? 4 : 3;
			using (MemoryStream stream = new MemoryStream())
			{
				new StbImageWriteSharp.ImageWriter().WritePng(ToBytes(comp), mWidth, mHeight,
					comp == 4 ? StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha : StbImageWriteSharp.ColorComponents.RedGreenBlue, stream);
				return stream.ToArray();
			}
		}

		public byte[] EncodeToJPG() { return EncodeToJPG(75); }

		public byte[] EncodeToJPG(int quality)
		{
			using (MemoryStream stream = new MemoryStream())
			{
				new StbImageWriteSharp.ImageWriter().WriteJpg(ToBytes(3), mWidth, mHeight,
					StbImageWriteSharp.ColorComponents.RedGreenBlue, stream, quality);
				return stream.ToArray();
			}
		}

		/// <summary>Replaces size and pixels with a decoded PNG or JPEG; false when the data is not an image.</summary>
		public bool LoadImage(byte[] data)
		{
			Texture2D decoded = Decode(data);
			if (decoded == null) return false;
			mWidth = decoded.mWidth;
			mHeight = decoded.mHeight;
			mPixels = decoded.mPixels;
			mFormat = decoded.mFormat;
			return true;
		}

		/// <summary>A new texture from PNG or JPEG bytes, rows flipped so that y grows upward; null when not an image.</summary>
		internal static Texture2D Decode(byte[] data)
		{
			if (data == null || data.Length == 0) return null;
			StbImageSharp.ImageResult image;
			try
			{
				image = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
			}
			catch (Exception)
			{
				return null;
			}
			if (image == null || image.Data == null) return null;
			bool alpha = image.SourceComp == StbImageSharp.ColorComponents.RedGreenBlueAlpha || image.SourceComp == StbImageSharp.ColorComponents.GreyAlpha;
			Texture2D tex = new Texture2D(image.Width, image.Height, alpha ? TextureFormat.ARGB32 : TextureFormat.RGB24, false);
			byte[] d = image.Data;
			for (int row = 0; row < image.Height; row++)
			{
				int y = image.Height - 1 - row;
				for (int x = 0; x < image.Width; x++)
				{
					int k = (row * image.Width + x) * 4;
					tex.mPixels[y * image.Width + x] = new Color(d[k] / 255f, d[k + 1] / 255f, d[k + 2] / 255f, d[k + 3] / 255f);
				}
			}
			return tex;
		}

		/// <summary>A texture of one colour, used for placeholder art.</summary>
		internal static Texture2D Filled(int width, int height, Color color)
		{
			Texture2D tex = new Texture2D(width, height);
			for (int i = 0; i < tex.mPixels.Length; i++) tex.mPixels[i] = color;
			return tex;
		}
	}

	public struct RenderBuffer
	{
		internal RenderTexture texture;
		internal bool isDepth;
	}

	/// <summary>A render target; it holds no pixels in the stand-in, only its size and what was last blitted to it.</summary>
	public sealed class RenderTexture : Texture
	{
		public int depth;
		public RenderTextureFormat format;

		public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }

		public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
		{
			mWidth = width;
			mHeight = height;
			this.depth = depth;
			this.format = format;
		}

		public new int width { get { return mWidth; } set { mWidth = value; } }
		public new int height { get { return mHeight; } set { mHeight = value; } }

		public static RenderTexture active;

		public RenderBuffer colorBuffer { get { return new RenderBuffer { texture = this, isDepth = false }; } }
		public RenderBuffer depthBuffer { get { return new RenderBuffer { texture = this, isDepth = true }; } }

		/// <summary>Stand-in only: the source and material of the last Graphics.Blit into this texture.</summary>
		internal Texture lastBlitSource;
		internal Material lastBlitMaterial;
	}

	public static class Graphics
	{
		/// <summary>Stand-in only: how many blits were made.</summary>
		internal static int blitCount;

		public static void Blit(Texture source, RenderTexture dest) { Blit(source, dest, null, -1); }
		public static void Blit(Texture source, RenderTexture dest, Material mat) { Blit(source, dest, mat, -1); }

		/// <summary>Nothing is drawn: the material gets the source as its main texture, as in Unity, and dest remembers it.</summary>
		public static void Blit(Texture source, RenderTexture dest, Material mat, int pass)
		{
			blitCount++;
			if (mat != null) mat.mainTexture = source;
			if (dest != null)
			{
				dest.lastBlitSource = source;
				dest.lastBlitMaterial = mat;
			}
		}
	}

	public class Renderer : Component
	{
		bool mEnabled = true;
		Material[] mMaterials = new Material[0];

		public bool enabled { get { return mEnabled; } set { mEnabled = value; } }

		public Material sharedMaterial
		{
			get { return mMaterials.Length > 0 ? mMaterials[0] : null; }
			set
			{
				// A new array each time: a copied renderer may share the old one.
				Material[] mats = mMaterials.Length > 0 ? (Material[])mMaterials.Clone() : new Material[1];
				mats[0] = value;
				mMaterials = mats;
			}
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])mMaterials.Clone(); }
			set { mMaterials = value != null ? (Material[])value.Clone() : new Material[0]; }
		}

		/// <summary>This renderer's own copy of its first material, made on first use (a default one when it has none).</summary>
		public Material material
		{
			get
			{
				if (mMaterials.Length == 0 || mMaterials[0] == null)
				{
					Material created = new Material(Shader.Find("Diffuse"));
					created.name = "Default-Diffuse (Instance)";
					created.instanceOwner = this;
					sharedMaterial = created;
					return created;
				}
				return Instance(0);
			}
			set
			{
				sharedMaterial = value;
				if (value != null) value.instanceOwner = this;
			}
		}

		/// <summary>This renderer's own copies of all its materials, made on first use.</summary>
		public Material[] materials
		{
			get
			{
				for (int i = 0; i < mMaterials.Length; i++)
				{
					if (mMaterials[i] != null) Instance(i);
				}
				return (Material[])mMaterials.Clone();
			}
			set
			{
				sharedMaterials = value;
				foreach (Material m in mMaterials)
				{
					if (m != null) m.instanceOwner = this;
				}
			}
		}

		Material Instance(int i)
		{
			Material m = mMaterials[i];
			if (m.instanceOwner == this) return m;
			Material copy = new Material(m);
			copy.name = m.name + " (Instance)";
			copy.instanceOwner = this;
			Material[] mats = (Material[])mMaterials.Clone();
			mats[i] = copy;
			mMaterials = mats;
			return copy;
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh;
		public Transform[] bones = new Transform[0];
	}

	public sealed class LineRenderer : Renderer
	{
		Vector3[] mPositions = new Vector3[0];
		public bool useWorldSpace = true;
		public float startWidth = 1f;
		public float endWidth = 1f;
		public Color startColor = Color.white;
		public Color endColor = Color.white;

		public void SetVertexCount(int count)
		{
			Vector3[] positions = new Vector3[Math.Max(0, count)];
			Array.Copy(mPositions, positions, Math.Min(mPositions.Length, positions.Length));
			mPositions = positions;
		}

		public void SetPosition(int index, Vector3 position)
		{
			if (index < 0 || index >= mPositions.Length)
			{
				Debug.LogError("LineRenderer.SetPosition index out of bounds: " + index);
				return;
			}
			// A new array each time: a copied line may share the old one.
			Vector3[] positions = (Vector3[])mPositions.Clone();
			positions[index] = position;
			mPositions = positions;
		}
	}

	public sealed class LensFlare : Behaviour
	{
		public float brightness = 1f;
		public Color color = Color.white;
	}

	public struct CombineInstance
	{
		public Mesh mesh;
		public int subMeshIndex;
	}

	/// <summary>A mesh as a plain holder: no geometry, only its submesh count and bind poses.</summary>
	public sealed class Mesh : Object
	{
		Matrix4x4[] mBindposes = new Matrix4x4[0];
		public int subMeshCount = 1;

		public Mesh() { name = ""; }

		public Matrix4x4[] bindposes
		{
			get { return (Matrix4x4[])mBindposes.Clone(); }
			set { mBindposes = value != null ? (Matrix4x4[])value.Clone() : new Matrix4x4[0]; }
		}

		/// <summary>One submesh when merging, else one per instance; bind poses are those of each instance in turn.</summary>
		public void CombineMeshes(CombineInstance[] combine) { CombineMeshes(combine, true, true); }
		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes) { CombineMeshes(combine, mergeSubMeshes, true); }

		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
		{
			List<Matrix4x4> poses = new List<Matrix4x4>();
			foreach (CombineInstance ci in combine)
			{
				if (ci.mesh != null) poses.AddRange(ci.mesh.mBindposes);
			}
			mBindposes = poses.ToArray();
			subMeshCount = mergeSubMeshes ? 1 : combine.Length;
		}
	}

	public struct Bounds
	{
		public Vector3 center;
		public Vector3 extents;

		public Bounds(Vector3 center, Vector3 size)
		{
			this.center = center;
			this.extents = size * 0.5f;
		}

		public Vector3 size { get { return extents * 2f; } set { extents = value * 0.5f; } }

		public override string ToString() { return "Center: " + center + ", Extents: " + extents; }
	}

	/// <summary>A box collider shape: size and center in the object's local space.</summary>
	public class Collider : Component
	{
		bool mEnabled = true;
		public Vector3 size = Vector3.one;
		public Vector3 center = Vector3.zero;

		public bool enabled { get { return mEnabled; } set { mEnabled = value; } }

		/// <summary>The world axis-aligned box around the collider; empty while disabled or inactive, as in Unity.</summary>
		public Bounds bounds
		{
			get
			{
				if (!mEnabled || !gameObject.activeInHierarchy) return new Bounds(Vector3.zero, Vector3.zero);
				Transform t = transform;
				Vector3 s = t.lossyScale;
				Vector3 half = new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)) * 0.5f;
				Quaternion r = t.rotation;
				Vector3 wc = t.position + r * new Vector3(center.x * s.x, center.y * s.y, center.z * s.z);
				Vector3 ax = r * Vector3.right, ay = r * Vector3.up, az = r * Vector3.forward;
				Vector3 ext = new Vector3(
					Math.Abs(ax.x) * half.x + Math.Abs(ay.x) * half.y + Math.Abs(az.x) * half.z,
					Math.Abs(ax.y) * half.x + Math.Abs(ay.y) * half.y + Math.Abs(az.y) * half.z,
					Math.Abs(ax.z) * half.x + Math.Abs(ay.z) * half.y + Math.Abs(az.z) * half.z);
				return new Bounds(wc, ext * 2f);
			}
		}
	}

	public class BoxCollider : Collider
	{
	}

	public sealed class Rigidbody : Component
	{
		public bool freezeRotation;
	}
}
