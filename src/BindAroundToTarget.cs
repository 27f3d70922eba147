/*
 * Each LateUpdate, this places the object at the target's position plus a 2D offset in the chosen
 * plane and keeps its own coordinate on the plane's third axis. It then orbits the object around
 * the target by how far the target has turned about that axis since a stored starting rotation.
 * Reset stores the target's current Euler angles as that starting rotation.
 */
using UnityEngine;

public class BindAroundToTarget : MonoBehaviour 
{
	#region public enum delcaration
	public enum Plane2D { XY, XZ, YZ }
	#endregion public enum delcaration

	#region public field
	public const string TAG = "BindAroundToTarget";
	
	public Transform bindTarget;

	/// <summary>
	/// Baseline Euler angles; the orbit angle is the target's current angle minus this value.
	/// </summary>
	public Vector3 bindTargetInitRotation = Vector3.zero;

	public bool bindAround;
	
	public float aroundAngle;
	
	public bool followRotate;

	public Vector2 positionOffset = Vector2.zero;

	public Plane2D plane2D;
	#endregion public field
	
	#region private field
	#endregion private field
	
	#region public method
	#endregion public method
	
	#region unity method
	void Start () 
	{
	}
	
	public void Reset()
	{
		if (this.bindTarget != null)
		{
			this.bindTargetInitRotation = this.bindTarget.rotation.eulerAngles;
		}
	}
	
	void Update() 
	{
	}
	
	void LateUpdate()
	{
		if (this.bindTarget == null)
		{
			return ;
		}
		
		if (!this.bindAround)
		{
			return;
		}
		
		// Per-axis Euler difference, for example target z 30 with baseline 10 gives a 20 degree
		// orbit; a result such as 340 orbits the same as -20.
		Vector3 rotateDiff = this.bindTarget.rotation.eulerAngles - this.bindTargetInitRotation;
		
		// Rotation starts from identity so RotateAround below applies the whole difference from
		// zero each frame instead of adding to last frame's turn.
		transform.rotation = Quaternion.Euler(Vector3.zero);
		
		//change ngui to up vector
		switch (this.plane2D)
		{
		case Plane2D.XY:
			transform.position = new Vector3(bindTarget.position.x + this.positionOffset.x, 
				bindTarget.position.y + this.positionOffset.y, transform.position.z);
			// RotateAround moves the object around the target's pivot and also turns it by the
			// same angle.
			transform.RotateAround(bindTarget.position, Vector3.forward, rotateDiff.z);
			break;
		case Plane2D.XZ:
			transform.position = new Vector3(bindTarget.position.x + this.positionOffset.x, 
				transform.position.y, bindTarget.position.z + this.positionOffset.y);
			transform.RotateAround(bindTarget.position, Vector3.up, rotateDiff.y);
			break;
		case Plane2D.YZ:
			transform.position = new Vector3(transform.position.x, 
				bindTarget.position.y + this.positionOffset.x, bindTarget.position.z + this.positionOffset.y);
			transform.RotateAround(bindTarget.position, Vector3.right, rotateDiff.x);
			break;
		}

		// Keeps the orbited position but removes the turn RotateAround gave the object.
		if (!followRotate)
		{
			transform.rotation = Quaternion.Euler(Vector3.zero);
		}
	}
	#endregion unity method
	
	#region private method
	#endregion private method
}
