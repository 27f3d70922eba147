/*
 * Hands the camera's OnRenderImage image-effect step to subscribers of onRenderImageEvent, so
 * other code can post-process the frame without its own camera script; Unity only calls it on a
 * camera's game object.
 */
using UnityEngine;

public class CameraRenderObserver : MonoBehaviour 
{
	#region public field
	#endregion public field
	
	#region private field
	#endregion private field
    
	#region public property
	public string LogTag 
    {
    get 
    {
      return this.GetType().Name;
    }
  }
	#endregion public property

	/// <summary>
	/// Matches OnRenderImage's signature, source image first and destination second.
	/// </summary>
	public delegate void onRenderImage(RenderTexture src, RenderTexture dest);
	public event onRenderImage onRenderImageEvent;

	#region public method
	#endregion public method
	
	#region unity method	
	void Start () 
	{
	}
	
	void Update () 
	{
	}
	
	void OnRenderImage(RenderTexture src, RenderTexture dest)
	{
		// Subscribers are responsible for writing src into dest; with none, src is copied as it is.
		if (onRenderImageEvent != null)
		{
			// A multicast call: every subscriber gets the same src and dest, in subscription
			// order.
			onRenderImageEvent(src, dest);
		}
		else
		{
			Graphics.Blit(src, dest);
		}
	}
	#endregion unity method
	
	#region private method
	#endregion private method
}
