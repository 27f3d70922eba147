// Replacement for the FingerGestures library's gesture types: only the members this scene uses.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The step a continuous gesture is at.
/// </summary>
public enum ContinuousGesturePhase
{
	None,
	Started,
	Updated,
	Ended
}

/// <summary>
/// A recognised gesture, sent to the listening object as a message. Positions are in screen
/// pixels (y grows upward).
/// </summary>
public class Gesture
{
	/// <summary>
	/// The fingers taking part; never null.
	/// </summary>
	public List<FingerGestures.Finger> Fingers { get; set; } = new List<FingerGestures.Finger>();

	/// <summary>
	/// The current position of the gesture (the centre of its fingers).
	/// </summary>
	public Vector2 Position { get; set; }

	/// <summary>
	/// The position where the gesture began.
	/// </summary>
	public Vector2 StartPosition { get; set; }

	/// <summary>
	/// The object under the gesture, or null.
	/// </summary>
	public GameObject Selection { get; set; }
}

/// <summary>
/// A gesture that lasts over several frames, reported at each phase.
/// </summary>
public class ContinuousGesture : Gesture
{
	public ContinuousGesturePhase Phase { get; set; } = ContinuousGesturePhase.None;
}

/// <summary>
/// A short touch and release (messages OnGestureTap and OnGestureDoubleTap).
/// </summary>
public class TapGesture : Gesture
{
}

/// <summary>
/// A touch held in place (message OnGestureLongPress).
/// </summary>
public class LongPressGesture : Gesture
{
}

/// <summary>
/// A quick stroke in one direction (message OnGestureSwipe).
/// </summary>
public class SwipeGesture : Gesture
{
}

/// <summary>
/// Fingers moving together (message OnGestureDrag).
/// </summary>
public class DragGesture : ContinuousGesture
{
	/// <summary>
	/// The screen move since the last update.
	/// </summary>
	public Vector2 DeltaMove { get; set; }
}

/// <summary>
/// Two fingers moving apart or together (message OnGesturePinch).
/// </summary>
public class PinchGesture : ContinuousGesture
{
	/// <summary>
	/// The change of the gap since the last update, in pixels; positive when the fingers part.
	/// </summary>
	public float Delta { get; set; }
}

/// <summary>
/// Two fingers turning around their centre (message OnGestureTwist).
/// </summary>
public class TwistGesture : ContinuousGesture
{
	/// <summary>
	/// The turn since the last update, in degrees.
	/// </summary>
	public float DeltaRotation { get; set; }
}
