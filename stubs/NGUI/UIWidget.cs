// Replacement for the NGUI widget UIWidget: only the members this scene uses.
using UnityEngine;

/// <summary>
/// A rectangle of width x height widget units placed around its pivot in the local space of its
/// transform.
/// </summary>
public class UIWidget : MonoBehaviour
{
	/// <summary>
	/// Where the transform's origin sits on the rectangle.
	/// </summary>
	public enum Pivot
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight
	}

	private int mWidth = 100;
	private int mHeight = 100;
	private Pivot mPivot = Pivot.Center;

	/// <summary>
	/// Width in widget units, never negative.
	/// </summary>
	public int width
	{
		get { return mWidth; }
		set { mWidth = value < 0 ? 0 : value; }
	}

	/// <summary>
	/// Height in widget units, never negative.
	/// </summary>
	public int height
	{
		get { return mHeight; }
		set { mHeight = value < 0 ? 0 : value; }
	}

	public Pivot pivot
	{
		get { return mPivot; }
		set { mPivot = value; }
	}

	/// <summary>
	/// The pivot as a fraction of the rectangle from its bottom-left corner: (0, 0) bottom-left,
	/// (0.5, 0.5) centre, (1, 1) top-right.
	/// </summary>
	public Vector2 pivotOffset
	{
		get
		{
			float x;
			float y;
			switch (mPivot)
			{
			case Pivot.TopLeft:
			case Pivot.Left:
			case Pivot.BottomLeft:
				x = 0f;
				break;
			case Pivot.TopRight:
			case Pivot.Right:
			case Pivot.BottomRight:
				x = 1f;
				break;
			default:
				x = 0.5f;
				break;
			}
			switch (mPivot)
			{
			case Pivot.BottomLeft:
			case Pivot.Bottom:
			case Pivot.BottomRight:
				y = 0f;
				break;
			case Pivot.TopLeft:
			case Pivot.Top:
			case Pivot.TopRight:
				y = 1f;
				break;
			default:
				y = 0.5f;
				break;
			}
			return new Vector2(x, y);
		}
	}

	/// <summary>
	/// Sets width and height together.
	/// </summary>
	public void SetDimensions(int w, int h)
	{
		width = w;
		height = h;
	}

	/// <summary>
	/// The four corners in the transform's local space, in the order bottom-left, top-left,
	/// top-right, bottom-right.
	/// </summary>
	public Vector3[] localCorners
	{
		get
		{
			Vector2 offset = pivotOffset;
			float x0 = -offset.x * mWidth;
			float y0 = -offset.y * mHeight;
			float x1 = x0 + mWidth;
			float y1 = y0 + mHeight;
			return new Vector3[]
			{
				new Vector3(x0, y0, 0f),
				new Vector3(x0, y1, 0f),
				new Vector3(x1, y1, 0f),
				new Vector3(x1, y0, 0f)
			};
		}
	}

	/// <summary>
	/// The four local corners taken to world space through the transform, in the same order.
	/// </summary>
	public Vector3[] worldCorners
	{
		get
		{
			Vector3[] corners = localCorners;
			Transform t = transform;
			for (int i = 0; i < corners.Length; i++)
			{
				corners[i] = t.TransformPoint(corners[i]);
			}
			return corners;
		}
	}
}
