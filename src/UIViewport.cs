using UnityEngine;

/// <summary>
/// To allow for custom scaling effects within UICamera, attach this script to the camera you want to use as a viewport.
/// </summary>

[RequireComponent(typeof(Camera))]
[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
	public float fullSize = 1f;
	
	Camera mCam;

	void Start ()
	{
		mCam = camera;

		if (sourceCamera == null)
		{
			sourceCamera = Camera.main;
		}
	}
	
	void LateUpdate ()
	{
		if (topLeft != null && bottomRight != null)
		{
			Vector3 a = sourceCamera.WorldToScreenPoint(topLeft.position);
			Vector3 b = sourceCamera.WorldToScreenPoint(bottomRight.position);
			// Screen y grows upward, so the bottom-right point gives the bottom edge. On a
			// 1000x800 screen, (100,600) and (500,200) give x 0.1, y 0.25, width 0.4, height 0.5.
			Rect rect = new Rect(a.x / Screen.width, b.y / Screen.height, (b.x - a.x) / Screen.width, (a.y - b.y) / Screen.height);
			float size = fullSize * rect.height;

			if (rect != mCam.rect) mCam.rect = rect;
			if (mCam.orthographicSize != size) mCam.orthographicSize = size;
		}
	}
}
