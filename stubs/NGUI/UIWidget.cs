// Replacement for the NGUI widget UIWidget: only the members this scene uses.
using UnityEngine;

/// <summary>
/// A rectangle of width x height widget units.
/// </summary>
public class UIWidget : MonoBehaviour
{
	private int mWidth = 100;
	private int mHeight = 100;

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

	/// <summary>
	/// Sets width and height together.
	/// </summary>
	public void SetDimensions(int w, int h)
	{
		width = w;
		height = h;
	}
}
