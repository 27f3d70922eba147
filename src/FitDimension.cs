/*
 * Each LateUpdate, this resizes an NGUI widget to the on-screen size of a target's collider. The
 * target's rotation is set to identity while its bounds are measured and then put back. The world
 * size goes to screen pixels through U3DUtils, then into the window widget's units if a window is
 * set. Width and height are each clamped to the min and max fields. Start fills in the widget from
 * this object and the camera from Camera.main when they are empty.
 */
using System;
using System.Linq;
using UnityEngine;

public class FitDimension : MonoBehaviour 
{
	#region public field
	public const string LogTag = "FitDimension";
	
	public UIWidget uiWindow;
	
	public UIWidget uiWidget;
	
	public Transform fitTarget;
	
	public Camera mainCamera;

	public int minWidth = 300;
	
	public int minHeight = 300; 

	public int maxWidth = 800;
	
	public int maxHeight = 800;
	#endregion public field
	
	#region private field
	#endregion private field
	
	#region public method
	#endregion public method
	
	#region unity method
	void Start()
	{
		if (this.uiWidget == null)
		{
			this.uiWidget = this.GetComponent<UIWidget>();
		}
		
		if (this.mainCamera == null)
		{
			this.mainCamera = Camera.main;
		}
	}
	
	void Update() 
	{
	}
	
	void LateUpdate()
	{
		if (this.fitTarget == null ||
		    this.uiWidget == null)
		{
			return;
		}

		if (this.fitTarget.collider == null)
		{
			return;
		}

		//reset transform to get the right size
		//notice coz euler angle for transform may not exist
		Quaternion rotation = this.fitTarget.rotation;
		// The bounds are taken with no rotation and the saved rotation is put back at the end of
		// this method.
		this.fitTarget.rotation = Quaternion.Euler(Vector3.zero);

		//now the size;
		Vector3 size = this.fitTarget.collider.bounds.size;

		size = U3DUtils.WorldToScreenSize(mainCamera, size);

		float width;
		float height;

		if (this.uiWindow == null)
		{
			width = size.x;
			height = size.y;
		}
		else
		{
			//从屏幕到窗口
			width = size.x * this.uiWindow.width / Screen.width;
			height = size.y * this.uiWindow.height / Screen.height;
		}
	
		// Clamped into minWidth..maxWidth, for example 250 becomes 300 and 900 becomes 800.
		width = Mathf.Max(this.minWidth, width);
		width = Mathf.Min(this.maxWidth, width);
		
		height = Mathf.Max(this.minHeight, height);
		height = Mathf.Min(this.maxHeight, height);

		// Convert.ToInt32 rounds to the nearest whole number, with halves going to the even
		// number.
		this.uiWidget.width = Convert.ToInt32(width);
		this.uiWidget.height = Convert.ToInt32(height);
		
		this.fitTarget.rotation = rotation;
	}
	#endregion unity method
	
	#region private method
	#endregion private method
}
