// Replacement for the FingerGestures library's finger events: only the members this scene uses.
using UnityEngine;

/// <summary>
/// What happened to one finger, sent to the listening object as a message.
/// </summary>
public class FingerEvent
{
	/// <summary>
	/// The finger concerned.
	/// </summary>
	public FingerGestures.Finger Finger { get; set; }

	/// <summary>
	/// The screen position of the event.
	/// </summary>
	public Vector2 Position { get; set; }

	/// <summary>
	/// The object under the finger, or null.
	/// </summary>
	public GameObject Selection { get; set; }
}

/// <summary>
/// A finger touched the screen (message OnFingerDown).
/// </summary>
public class FingerDownEvent : FingerEvent
{
}

/// <summary>
/// A finger left the screen (message OnFingerUp).
/// </summary>
public class FingerUpEvent : FingerEvent
{
}

/// <summary>
/// A finger entered or left an object without touching it (message OnFingerHover).
/// </summary>
public class FingerHoverEvent : FingerEvent
{
}

/// <summary>
/// A finger moved or stayed still while down (messages OnFingerMove and OnFingerStationary).
/// </summary>
public class FingerMotionEvent : FingerEvent
{
}
