// Replacement for the NGUI widget UIButton: only the members this scene uses.
using UnityEngine;

/// <summary>
/// A button. The scene only reads whether it is enabled; taps reach it as gestures.
/// </summary>
public class UIButton : MonoBehaviour
{
	private bool mIsEnabled = true;

	/// <summary>
	/// Whether the button accepts taps. True by default.
	/// </summary>
	public bool isEnabled
	{
		get { return mIsEnabled; }
		set { mIsEnabled = value; }
	}
}
