// Replacement for the NGUI widget UIRoot: only the members this scene uses.
using UnityEngine;

/// <summary>
/// The root of an NGUI hierarchy. The scene sets the height, in widget units, that the screen
/// height stands for. This replacement only keeps that value; it does not rescale its transform.
/// </summary>
public class UIRoot : MonoBehaviour
{
	/// <summary>
	/// The screen height in widget units.
	/// </summary>
	public int manualHeight = 720;
}
