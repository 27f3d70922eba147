using UnityEngine;

/// <summary>
/// Paints the erasure mask that lies over the person photo. The mask is a texture of its own,
/// made at Start and put on the renderer of this object, which covers a unit quad scaled by its
/// lossyScale around its position. While the state is not NORMAL, a touch (or a mouse drag) paints
/// the mask along its stroke with a round brush: EDITOR marks the mask (the garment is erased
/// there), REMOVE clears the marks. NORMAL ignores touches.
/// </summary>
public class ErasureController : MonoBehaviour
{
	public enum State
	{
		NORMAL,
		EDITOR,
		REMOVE
	}

	#region public field
	public State state = State.NORMAL;

	/// <summary>
	/// The brush's diameter as a fraction of the mask's width, so 0.1 on a mask 180 pixels wide
	/// paints a disc 18 pixels across.
	/// </summary>
	public float brushSize = 0.1f;

	public int maskWidth = 180;

	public int maskHeight = 320;

	public static readonly Color MarkColor = Color.white;

	public static readonly Color ClearColor = Color.clear;
	#endregion public field

	#region private field
	private Texture2D mMask = null;

	private bool mPainting = false;

	private Vector2 mLastMaskPoint = Vector2.zero;
	#endregion private field

	#region public property
	public string LogTag
	{
		get { return GetType().Name; }
	}

	public Texture2D mask
	{
		get { return mMask; }
	}
	#endregion public property

	#region unity method
	void Start()
	{
		createMask();
	}

	void Update()
	{
		Vector2 screenPoint;
		bool lastPoint;
		if (state == State.NORMAL || mMask == null || !readPointer(out screenPoint, out lastPoint)) {
			endStroke();
			return;
		}

		Vector2 maskPoint = screenToMask(screenPoint);
		Color color = state == State.EDITOR ? MarkColor : ClearColor;
		if (mPainting) {
			paintStroke(mLastMaskPoint, maskPoint, color);
		}
		else {
			paintBrush(maskPoint, color);
		}
		mMask.Apply();

		mLastMaskPoint = maskPoint;
		mPainting = true;
		if (lastPoint) {
			endStroke();
		}
	}
	#endregion unity method

	#region private method
	/// <summary>
	/// A new clear mask for this object only (the prefab's placeholder texture is never painted).
	/// </summary>
	private void createMask()
	{
		mMask = new Texture2D(maskWidth, maskHeight, TextureFormat.ARGB32, false);
		mMask.name = name + "Mask";
		mMask.wrapMode = TextureWrapMode.Clamp;
		Color[] pixels = new Color[maskWidth * maskHeight];
		for (int i = 0; i < pixels.Length; i++) {
			pixels[i] = ClearColor;
		}
		mMask.SetPixels(pixels);
		mMask.Apply();

		renderer.material.mainTexture = mMask;
		LogUtil.Log(LogTag, "createMask: "+maskWidth+"x"+maskHeight);
	}

	private void endStroke()
	{
		if (!mPainting) {
			return;
		}
		mPainting = false;

		int marked = 0;
		foreach (Color pixel in mMask.GetPixels()) {
			if (pixel.a > 0f) {
				marked++;
			}
		}
		LogUtil.Log(LogTag, "stroke ended: "+state+"; brushSize="+brushSize+"; marked pixels="+marked);
	}

	/// <summary>
	/// The first touch, else the mouse while its button is held; lastPoint is true when the touch
	/// ends with this point.
	/// </summary>
	private bool readPointer(out Vector2 screenPoint, out bool lastPoint)
	{
		if (Input.touchCount > 0) {
			Touch touch = Input.GetTouch(0);
			screenPoint = touch.position;
			lastPoint = touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled;
			return true;
		}
		if (Input.GetMouseButton(0)) {
			screenPoint = Input.mousePosition;
			lastPoint = false;
			return true;
		}
		screenPoint = Vector2.zero;
		lastPoint = false;
		return false;
	}

	/// <summary>
	/// A screen point in mask pixels: seen through the main camera, the object's quad spans its
	/// lossyScale around its position, and pixel (0, 0) is its bottom left corner.
	/// </summary>
	private Vector2 screenToMask(Vector2 screenPoint)
	{
		Camera camera = Camera.main;
		Vector3 world = camera.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, transform.position.z - camera.transform.position.z));
		Vector3 size = transform.lossyScale;
		float u = (world.x - transform.position.x) / size.x + 0.5f;
		float v = (world.y - transform.position.y) / size.y + 0.5f;
		return new Vector2(u * mMask.width, v * mMask.height);
	}

	private float brushRadius()
	{
		return Mathf.Max(0.5f, brushSize * mMask.width * 0.5f);
	}

	/// <summary>
	/// Brushes from one point to the next in steps of half the radius, so a fast stroke leaves no
	/// gaps. The start point was painted with the previous step.
	/// </summary>
	private void paintStroke(Vector2 from, Vector2 to, Color color)
	{
		float step = Mathf.Max(0.5f, brushRadius() * 0.5f);
		int steps = Mathf.CeilToInt(Vector2.Distance(from, to) / step);
		for (int i = 1; i <= steps; i++) {
			paintBrush(Vector2.Lerp(from, to, (float)i / steps), color);
		}
		if (steps == 0) {
			paintBrush(to, color);
		}
	}

	/// <summary>
	/// Sets every mask pixel whose centre lies within the brush's radius of the point; pixels
	/// outside the mask are left out.
	/// </summary>
	private void paintBrush(Vector2 center, Color color)
	{
		float radius = brushRadius();
		int xMin = Mathf.Max(0, Mathf.FloorToInt(center.x - radius));
		int xMax = Mathf.Min(mMask.width - 1, Mathf.CeilToInt(center.x + radius));
		int yMin = Mathf.Max(0, Mathf.FloorToInt(center.y - radius));
		int yMax = Mathf.Min(mMask.height - 1, Mathf.CeilToInt(center.y + radius));
		for (int y = yMin; y <= yMax; y++) {
			for (int x = xMin; x <= xMax; x++) {
				float dx = x + 0.5f - center.x;
				float dy = y + 0.5f - center.y;
				if (dx * dx + dy * dy <= radius * radius) {
					mMask.SetPixel(x, y, color);
				}
			}
		}
	}
	#endregion private method
}
