/*
 * Each LateUpdate, this pins a target transform to one of nine anchor points of an NGUI widget.
 * The offset is worked out in widget units from half the width or height plus margins. It is then
 * scaled by the widget's lossy scale into world units and added to the widget's position, keeping
 * the target's own z. Finally the point is turned with the widget about its z axis. Start uses
 * this object's transform when no target is set.
 */
using UnityEngine;

public class GravityInNGUIWidget : MonoBehaviour 
{
	#region public const field
	public enum Gravity
	{
		TopLeft,
		TopCenter,
		TopRight,
		LeftCenter,
		Center,
		RightCenter,
		BottomLeft,
		BottomCenter,
		BottomRight
	}
	#endregion public const field
	
	#region public field
	public const string LogTag = "GravityInNGUIWidget";
	
	public Gravity gravity = Gravity.Center;
	
	public Transform gravityTarget;

	public UIWidget uiWidget;
	
	/// <summary>
	/// Each margin is added as it is to the edge coordinate it belongs to; TopCenter and Center use
	/// none.
	/// </summary>
	public int marginLeft = 0;
	
	public int marginTop = 0;
	
	public int marginRight = 0;
	
	public int marginBottom = 0;
	#endregion public field
	
	#region private field
	#endregion private field
	
	#region public method
	#endregion public method
	
	#region unity method
	void Start()
	{
		if (this.gravityTarget == null)
		{
			this.gravityTarget = this.transform;
		}
	}
	
	void Update() 
	{
	}
	
	void LateUpdate()
	{
		if (this.uiWidget == null)
		{
			return;
		}	
		
		Vector2 offset;
		switch (this.gravity)
		{
		case Gravity.TopLeft:
			// Integer division, so a width of 101 gives a half width of 50.
			offset = new Vector2(-this.uiWidget.width / 2 + this.marginLeft, this.uiWidget.height / 2 + this.marginTop);
			break;
		case Gravity.TopCenter:
			offset = new Vector2(0, this.uiWidget.height / 2);
			break;
		case Gravity.TopRight:
			offset = new Vector2(this.uiWidget.width / 2 + this.marginRight, this.uiWidget.height / 2 + this.marginTop);
			break;
		case Gravity.LeftCenter:
			offset = new Vector2(-this.uiWidget.width / 2 + this.marginLeft, 0);
			break;
		case Gravity.RightCenter:
			offset = new Vector2(this.uiWidget.width / 2 + this.marginRight, 0);
			break;
		case Gravity.BottomLeft:
			offset = new Vector2(-this.uiWidget.width / 2 + this.marginLeft, -this.uiWidget.height / 2 + this.marginBottom);
			break;
		case Gravity.BottomCenter:
			offset = new Vector2(0, -this.uiWidget.height / 2 + this.marginBottom);
			break;
		case Gravity.BottomRight:
			offset = new Vector2(this.uiWidget.width / 2 + this.marginRight, -this.uiWidget.height / 2 + this.marginBottom);
			break;
		default:
			offset = Vector2.zero;
			break;
		}

		// Widget units to world units, for example 50 with lossy scale 0.002 gives 0.1.
		offset = new Vector2(offset.x * this.uiWidget.transform.lossyScale.x, offset.y * this.uiWidget.transform.lossyScale.y);

		this.gravityTarget.position = new Vector3(this.uiWidget.transform.position.x + offset.x, this.uiWidget.transform.position.y + offset.y, this.gravityTarget.position.z);
		// Orbits the anchor about the widget's pivot by the widget's z angle so the point follows
		// a rotated widget; this is skipped when the angle is near zero.
		if (!Mathf.Approximately(this.uiWidget.transform.eulerAngles.z, 0))
		{
			this.gravityTarget.RotateAround(this.uiWidget.transform.position, Vector3.forward, this.uiWidget.transform.eulerAngles.z);
		}
		// Overwrites the turn RotateAround gave the target, so only the moved position from it
		// remains and the target matches the widget's rotation.
		this.gravityTarget.rotation = this.uiWidget.transform.rotation; 
	}
	#endregion unity method
	
	#region private method
	#endregion private method
}
