using UnityEngine;

/// <summary>
/// Moves and scales its object by touch gestures. Tools.EnsureFingerGestureComponent adds it; the
/// controller forwards the drags and pinches it receives to it (the person photo is panned and
/// zoomed this way) and calls DragMove for garments dragged in ACTION. The position and scale the
/// object had at Start are kept, so ResetMove and ResetScale can return to them.
/// </summary>
public class FingerGestureEvent : MonoBehaviour {

	/// <summary>
	/// What a finger drag does to the selected object.
	/// </summary>
	public enum Action {
		None,
		DragMove,
		DragScale,
		DragXYRotate,
		DragZRotate
	}

	/// <summary>
	/// The dominant axis of a move.
	/// </summary>
	public enum Direction {
		None,
		Left,
		Right,
		Up,
		Down
	}

	/// <summary>
	/// What a drag gesture does: OnlyMove moves the object.
	/// </summary>
	public enum DragMode {
		OnlyMove
	}

	/// <summary>
	/// Whether a value may change freely or stays within its limits.
	/// </summary>
	public enum Motion {
		Free,
		Limited
	}

	public string LogTag
	{
		get { return GetType().Name; }
	}

	public bool useDragGesture = false;
	public DragMode dragMode = DragMode.OnlyMove;

	public bool usePinchScale = false;
	public Motion scaleMotion = Motion.Free;
	// Min and max scale, as multiples of the scale at Start, used when scaleMotion is Limited.
	public Vector2 scaleLimit = new Vector2(0.5f, 2);

	private Vector3 mOriginPosition = Vector3.zero;
	private Vector3 mOriginScale = Vector3.one;
	private bool mOriginSaved = false;

	#region life cycle
	void Start () {
		saveOrigin();
	}

	/// <summary>
	/// Keeps the first position and scale once: at Start, or at the first gesture or reset when
	/// that comes before Start (an object that is still hidden has not started).
	/// </summary>
	private void saveOrigin()
	{
		if(mOriginSaved){
			return;
		}
		mOriginSaved = true;
		mOriginPosition = transform.localPosition;
		mOriginScale = transform.localScale;
		LogUtil.Log(LogTag, "saveOrigin: "+gameObject.name+"; position="+LogUtil.GetVector3Text(mOriginPosition)+"; scale="+LogUtil.GetVector3Text(mOriginScale));
	}
	#endregion

	#region gestures
	public void OnGestureDrag(DragGesture gesture)
	{
		if(!useDragGesture){
			return;
		}
		if(gesture.Phase == ContinuousGesturePhase.Ended || gesture.Phase == ContinuousGesturePhase.None){
			return;
		}
		DragMove(gesture.DeltaMove);
	}

	/// <summary>
	/// Changes the scale by the change of the fingers' gap relative to the shorter screen side: a
	/// pinch that opens by that side adds the scale it had at Start once more.
	/// </summary>
	public void OnGesturePinch(PinchGesture gesture)
	{
		if(!usePinchScale){
			return;
		}
		if(gesture.Phase != ContinuousGesturePhase.Updated || gesture.Delta == 0){
			return;
		}
		float len = Mathf.Min(Screen.width, Screen.height);
		saveOrigin();
		float ratio = currentScaleRatio() + gesture.Delta / len;
		if(scaleMotion == Motion.Limited){
			ratio = Mathf.Clamp(ratio, scaleLimit.x, scaleLimit.y);
		}
		transform.localScale = mOriginScale * ratio;
	}
	#endregion

	#region move, scale and reset
	/// <summary>
	/// Moves the object in world x/y by a screen move, measured through the main camera at the
	/// object's depth, so it follows the finger.
	/// </summary>
	public void DragMove(Vector2 screenDelta)
	{
		Camera camera = Camera.main;
		if(camera == null || screenDelta == Vector2.zero){
			return;
		}
		saveOrigin();
		float z = camera.WorldToScreenPoint(transform.position).z;
		Vector2 worldDelta = U3DUtils.ScreenToWorldSize(camera, screenDelta, z);
		transform.position += new Vector3(worldDelta.x, worldDelta.y, 0f);
	}

	public void ResetMove()
	{
		saveOrigin();
		transform.localPosition = mOriginPosition;
	}

	public void ResetScale()
	{
		saveOrigin();
		transform.localScale = mOriginScale;
	}

	private float currentScaleRatio()
	{
		if(mOriginScale.x != 0){
			return transform.localScale.x / mOriginScale.x;
		}
		return mOriginScale.y != 0 ? transform.localScale.y / mOriginScale.y : 1f;
	}
	#endregion

	#region direction
	/// <summary>
	/// The dominant axis of a move (a tie counts as horizontal); None for no move. screenYUp tells
	/// whether positive y points up, as in screen pixels; false for coordinates whose y grows
	/// downward.
	/// </summary>
	public static Direction ComputeMoveDirection(Vector2 move, bool screenYUp)
	{
		if(move.x == 0 && move.y == 0){
			return Direction.None;
		}
		if(Mathf.Abs(move.x) >= Mathf.Abs(move.y)){
			return move.x > 0 ? Direction.Right : Direction.Left;
		}
		bool up = screenYUp ? move.y > 0 : move.y < 0;
		return up ? Direction.Up : Direction.Down;
	}
	#endregion
}
