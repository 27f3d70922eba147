// Replacement for the NGUI widget UITexture: only the members this scene uses.
using UnityEngine;

/// <summary>
/// A widget that shows one texture over its rectangle.
/// </summary>
public class UITexture : UIWidget
{
	private Texture mTexture;

	/// <summary>
	/// The texture shown; null shows nothing.
	/// </summary>
	public Texture mainTexture
	{
		get { return mTexture; }
		set { mTexture = value; }
	}
}
