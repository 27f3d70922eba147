using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The device's part of a touch: builds the FingerGestures event or gesture that the scene's
/// recognizers would send to the controller. The first word after the message names the selected
/// object ("-" for none; "parent/child" picks a child), the numbers follow:
///   OnFingerDown|OnFingerUp|OnGestureTap|OnGestureDoubleTap|OnGestureLongPress selection x y
///   OnFingerMove selection x y dx dy
///   OnGestureDrag selection phase x y dx dy [fingers]
///   OnGesturePinch selection phase delta
///   OnGestureTwist selection phase degrees
/// The device's own touch, which the scene reads through Input (the erasure brush), is a stroke
/// of screen points, one frame each (Began, Moved..., Ended), then no touch:
///   TouchStroke x1 y1 x2 y2 [x3 y3 ...]
/// </summary>
public static class Touches
{
	/// <summary>
	/// The event for a touch line, or null when the command is not a touch.
	/// </summary>
	public static object Parse(string command, string argument)
	{
		string[] words = argument.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		switch (command) {
		case "OnFingerDown":
			return finger(new FingerDownEvent(), words);
		case "OnFingerUp":
			return finger(new FingerUpEvent(), words);
		case "OnFingerMove":
			return finger(new FingerMotionEvent(), words);
		case "OnGestureTap":
		case "OnGestureDoubleTap":
			return gesture(new TapGesture(), words, 1);
		case "OnGestureLongPress":
			return gesture(new LongPressGesture(), words, 1);
		case "OnGestureDrag":
			DragGesture drag = gesture(new DragGesture(), words, 2);
			drag.Phase = phase(words[1]);
			drag.DeltaMove = vector(words, 4);
			int fingers = words.Length > 6 ? int.Parse(words[6]) : 1;
			for (int i = 1; i < fingers; i++) {
				drag.Fingers.Add(drag.Fingers[0]);
			}
			return drag;
		case "OnGesturePinch":
			PinchGesture pinch = new PinchGesture { Selection = selection(words[0]), Phase = phase(words[1]), Delta = number(words[2]) };
			return pinch;
		case "OnGestureTwist":
			TwistGesture twist = new TwistGesture { Selection = selection(words[0]), Phase = phase(words[1]), DeltaRotation = number(words[2]) };
			return twist;
		}
		return null;
	}

	/// <summary>
	/// Runs a TouchStroke line through the device's touches; false when the command is not one.
	/// </summary>
	public static bool Stroke(string command, string argument)
	{
		if (command != "TouchStroke") {
			return false;
		}
		string[] words = argument.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		Vector2 last = vector(words, 0);
		for (int i = 0; i + 1 < words.Length; i += 2) {
			Vector2 point = vector(words, i);
			TouchPhase touchPhase = i == 0 ? TouchPhase.Began : (i + 3 >= words.Length ? TouchPhase.Ended : TouchPhase.Moved);
			Engine.SetTouches(new Touch { fingerId = 0, position = point, deltaPosition = point - last, deltaTime = Engine.FrameTime, phase = touchPhase });
			Engine.RunFrame();
			last = point;
		}
		Engine.SetTouches();
		return true;
	}

	private static T finger<T>(T e, string[] words) where T : FingerEvent
	{
		e.Selection = selection(words[0]);
		e.Position = vector(words, 1);
		Vector2 delta = words.Length > 4 ? vector(words, 3) : Vector2.zero;
		e.Finger = new FingerGestures.Finger { Position = e.Position, PreviousPosition = e.Position - delta, DeltaPosition = delta, IsDown = true };
		return e;
	}

	private static T gesture<T>(T g, string[] words, int positionAt) where T : Gesture
	{
		g.Selection = selection(words[0]);
		g.Position = vector(words, positionAt);
		g.StartPosition = g.Position;
		g.Fingers.Add(new FingerGestures.Finger { Position = g.Position, PreviousPosition = g.Position, IsDown = true });
		return g;
	}

	private static GameObject selection(string name)
	{
		if (name == "-") {
			return null;
		}
		// The first object of the first name that holds the rest of the path: a garment and its
		// animation parent share one name, so "shirt/shirt" is the garment under its parent.
		string[] path = name.Split('/');
		foreach (GameObject first in UnityEngine.Object.FindObjectsOfType<GameObject>()) {
			GameObject go = first.name == path[0] ? first : null;
			for (int i = 1; go != null && i < path.Length; i++) {
				Transform child = U3DUtils.FindChildRecursivelyEqualsName(go.transform, path[i]);
				go = child == null ? null : child.gameObject;
			}
			if (go != null) {
				return go;
			}
		}
		throw new ArgumentException("no object named " + name);
	}

	private static ContinuousGesturePhase phase(string word)
	{
		return (ContinuousGesturePhase)Enum.Parse(typeof(ContinuousGesturePhase), word, true);
	}

	private static Vector2 vector(string[] words, int at)
	{
		return new Vector2(number(words[at]), number(words[at + 1]));
	}

	private static float number(string word)
	{
		return float.Parse(word, CultureInfo.InvariantCulture);
	}
}
