// Stand-in for the Unity engine (UnityEngine): Input (touches and mouse as the device reports them
// through Engine.SetTouches / Engine.SetMouse), Touch, TouchPhase, Screen and the simulated Time.
// Not the real engine.
using System;

namespace UnityEngine
{
	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
		Canceled = 4
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		/// <summary>"Mouse X"/"Mouse Y" report the mouse delta of this frame in pixels times this factor.</summary>
		public const float MouseAxisScale = 0.1f;

		static Touch[] s_Touches = new Touch[0];
		internal static Touch[] s_PendingTouches = new Touch[0];
		static Vector3 s_MousePosition;
		static Vector3 s_MouseDelta;
		static bool s_MouseButton;
		internal static Vector3 s_PendingMousePosition;
		internal static bool s_PendingMouseButton;

		public static int touchCount { get { return s_Touches.Length; } }

		public static Touch GetTouch(int index)
		{
			if (index < 0 || index >= s_Touches.Length) {
				throw new ArgumentException("Index out of bounds.");
			}
			return s_Touches[index];
		}

		public static Vector3 mousePosition { get { return s_MousePosition; } }

		public static bool GetMouseButton(int button) { return button == 0 && s_MouseButton; }

		public static float GetAxis(string axisName)
		{
			switch (axisName) {
				case "Mouse X": return s_MouseDelta.x * MouseAxisScale;
				case "Mouse Y": return s_MouseDelta.y * MouseAxisScale;
				case "Horizontal":
				case "Vertical":
				case "Mouse ScrollWheel":
					return 0f;
				default:
					throw new ArgumentException("Input Axis " + axisName + " is not setup.");
			}
		}

		/// <summary>Start of a frame: what the device set becomes what Input reports.</summary>
		internal static void NextFrame()
		{
			s_Touches = s_PendingTouches;
			s_MouseDelta = s_PendingMousePosition - s_MousePosition;
			s_MousePosition = s_PendingMousePosition;
			s_MouseButton = s_PendingMouseButton;
		}

		internal static void Reset()
		{
			s_Touches = new Touch[0];
			s_PendingTouches = new Touch[0];
			s_MousePosition = s_MouseDelta = s_PendingMousePosition = Vector3.zero;
			s_MouseButton = s_PendingMouseButton = false;
		}
	}

	public static class Screen
	{
		internal static int s_Width = 720;
		internal static int s_Height = 1280;

		public static int width { get { return s_Width; } }
		public static int height { get { return s_Height; } }
	}

	/// <summary>A simulated clock: every frame lasts Engine.FrameTime (0.02 s).</summary>
	public static class Time
	{
		static int s_FrameCount;

		public static float deltaTime { get { return Engine.FrameTime; } }
		public static float fixedDeltaTime { get { return Engine.FrameTime; } }
		public static float time { get { return (float)(s_FrameCount * 0.02); } }
		public static float realtimeSinceStartup { get { return time; } }
		public static int frameCount { get { return s_FrameCount; } }

		internal static void Advance()
		{
			s_FrameCount++;
		}

		internal static void Reset()
		{
			s_FrameCount = 0;
		}
	}
}
