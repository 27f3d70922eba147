// Stand-in for the Unity engine (UnityEngine): Camera with its view settings and its
// projection between world and screen (orthographic from orthographicSize, or perspective from
// fieldOfView). The renderer is not rebuilt: Render draws nothing. Not the real engine.
using System;

namespace UnityEngine
{
	public enum CameraClearFlags
	{
		Skybox = 1,
		Color = 2,
		SolidColor = 2,
		Depth = 3,
		Nothing = 4,
	}

	public sealed class Camera : Behaviour
	{
		public bool orthographic = false;
		public float orthographicSize = 5f;
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public float depth = 0f;
		public int cullingMask = -1;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public Color backgroundColor = new Color(0.192f, 0.302f, 0.475f, 0.02f);
		public RenderTexture targetTexture;

		Rect mRect = new Rect(0f, 0f, 1f, 1f);
		float mAspect = -1f;
		int mRenderCount;

		/// <summary>The first enabled camera tagged "MainCamera" on an active object in the scene.</summary>
		public static Camera main
		{
			get
			{
				foreach (Camera cam in Object.FindObjectsOfType<Camera>())
				{
					if (cam != null && cam.enabled && cam.gameObject.activeInHierarchy && cam.gameObject.tag == "MainCamera")
					{
						return cam;
					}
				}
				return null;
			}
		}

		/// <summary>Normalized viewport rectangle, kept within 0..1 like Unity.</summary>
		public Rect rect
		{
			get { return mRect; }
			set
			{
				float xMin = Mathf.Clamp01(value.x), yMin = Mathf.Clamp01(value.y);
				float xMax = Mathf.Clamp01(value.x + value.width), yMax = Mathf.Clamp01(value.y + value.height);
				mRect = new Rect(xMin, yMin, Mathf.Max(0f, xMax - xMin), Mathf.Max(0f, yMax - yMin));
			}
		}

		public Rect pixelRect
		{
			get
			{
				float w = targetTexture != null ? targetTexture.width : Screen.width;
				float h = targetTexture != null ? targetTexture.height : Screen.height;
				return new Rect(mRect.x * w, mRect.y * h, mRect.width * w, mRect.height * h);
			}
			set
			{
				float w = targetTexture != null ? targetTexture.width : Screen.width;
				float h = targetTexture != null ? targetTexture.height : Screen.height;
				rect = new Rect(value.x / w, value.y / h, value.width / w, value.height / h);
			}
		}

		/// <summary>Width over height of the viewport, unless set explicitly (until ResetAspect).</summary>
		public float aspect
		{
			get
			{
				if (mAspect > 0f) return mAspect;
				Rect r = pixelRect;
				return r.height > 0f ? r.width / r.height : 1f;
			}
			set { mAspect = value; }
		}

		public void ResetAspect() { mAspect = -1f; }

		/// <summary>Stand-in only: how many times Render was called on this camera.</summary>
		internal int renderCount { get { return mRenderCount; } }

		/// <summary>Copies the other camera's settings, its transform pose and its layer.</summary>
		public void CopyFrom(Camera other)
		{
			if (other == null) return;
			orthographic = other.orthographic;
			orthographicSize = other.orthographicSize;
			fieldOfView = other.fieldOfView;
			nearClipPlane = other.nearClipPlane;
			farClipPlane = other.farClipPlane;
			depth = other.depth;
			cullingMask = other.cullingMask;
			clearFlags = other.clearFlags;
			backgroundColor = other.backgroundColor;
			targetTexture = other.targetTexture;
			mRect = other.mRect;
			mAspect = other.mAspect;
			transform.position = other.transform.position;
			transform.rotation = other.transform.rotation;
			gameObject.layer = other.gameObject.layer;
		}

		/// <summary>Nothing is drawn in the stand-in; the call is counted and the image effects (OnRenderImage) of its object run into targetTexture.</summary>
		public void Render()
		{
			mRenderCount++;
			if (Engine.IsAlive(this)) Engine.RenderImage(this, targetTexture);
		}

		public void SetTargetBuffers(RenderBuffer colorBuffer, RenderBuffer depthBuffer)
		{
		}

		// Half extents of the view at distance z from the camera.
		void HalfExtents(float z, out float halfW, out float halfH)
		{
			if (orthographic)
			{
				halfH = orthographicSize;
			}
			else
			{
				halfH = z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			}
			halfW = halfH * aspect;
		}

		/// <summary>World point to pixels (y up from the bottom); z is the distance along the camera's forward.</summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Transform t = transform;
			Vector3 local = Quaternion.Inverse(t.rotation) * (position - t.position);
			float halfW, halfH;
			HalfExtents(local.z, out halfW, out halfH);
			Rect r = pixelRect;
			float nx = halfW != 0f ? local.x / halfW : 0f;
			float ny = halfH != 0f ? local.y / halfH : 0f;
			return new Vector3(r.x + (nx + 1f) * 0.5f * r.width, r.y + (ny + 1f) * 0.5f * r.height, local.z);
		}

		/// <summary>Pixels (y up) and a distance along the camera's forward in z, to a world point.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Rect r = pixelRect;
			float nx = r.width != 0f ? (position.x - r.x) / r.width * 2f - 1f : 0f;
			float ny = r.height != 0f ? (position.y - r.y) / r.height * 2f - 1f : 0f;
			float halfW, halfH;
			HalfExtents(position.z, out halfW, out halfH);
			Transform t = transform;
			return t.position + t.rotation * new Vector3(nx * halfW, ny * halfH, position.z);
		}
	}

	/// <summary>Lets a camera draw lens flares; a marker here.</summary>
	public sealed class FlareLayer : Behaviour
	{
	}
}
