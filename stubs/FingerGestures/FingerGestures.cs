// Replacement for the FingerGestures library's FingerGestures class: only the nested Finger this scene uses.
using UnityEngine;

/// <summary>
/// Holds the Finger type. No input is read here: the device side fills fingers in and hands them
/// over inside events and gestures.
/// </summary>
public static class FingerGestures
{
	/// <summary>
	/// One finger on the screen, in screen pixels (y grows upward).
	/// </summary>
	public class Finger
	{
		/// <summary>
		/// Which finger this is, 0 for the first on the screen.
		/// </summary>
		public int Index { get; set; }

		/// <summary>
		/// Whether the finger touches the screen.
		/// </summary>
		public bool IsDown { get; set; }

		/// <summary>
		/// Where the finger is now.
		/// </summary>
		public Vector2 Position { get; set; }

		/// <summary>
		/// Where the finger was on the frame before.
		/// </summary>
		public Vector2 PreviousPosition { get; set; }

		/// <summary>
		/// Where the finger first touched.
		/// </summary>
		public Vector2 StartPosition { get; set; }

		/// <summary>
		/// The move since the frame before: Position - PreviousPosition when set by the device.
		/// </summary>
		public Vector2 DeltaPosition { get; set; }
	}
}
