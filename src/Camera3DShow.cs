/*
 * Orbits a camera around a target once Start3DShow is called. Start3DShow places the camera at the
 * target plus an offset, faces the target, and records the distance and the starting yaw and
 * pitch. FixedUpdate then turns a first-touch drag or a held left mouse button into more yaw
 * (xRotated) and pitch (yRotated), clamps these if asked, and puts the camera at the fixed
 * distance behind the resulting rotation. With no input, it spins the target itself when
 * targetAutoRotate is set.
 */
using UnityEngine;

public class Camera3DShow : MonoBehaviour 
{
	#region publi field
	public Transform target;

	public Vector3 cameraPositionOffsetFromTarget = new Vector3(0, 1, -1);
	
	public float xRotateSpeed = 10.0f;
	
	public float yRotateSpeed = 10.0f;
	
	public bool targetAutoRotate = true;

	public float autoRotateSpeed = 10.0f;

	public float xMinLimit = -90f;
	
	public float xMaxLimit = 90f;
	
	public bool xRotateLimited = false;
	
	public bool yRotateLimited = true;

	public float yMinLimit = -20f;

	public float yMaxLimit = 80f;
	#endregion publi field
	
	#region private field
	/// <summary>
	/// FixedUpdate does nothing until Start3DShow has run with a target.
	/// </summary>
	bool showStarted = false;
	float distance;
	float xRotated = 0.0f;
	float yRotated = 0.0f;
	#endregion private field
	
	#region public property
	/// <summary>
	/// Runtime type name, so a subclass logs under its own name.
	/// </summary>
	public string LogTag
	{
		get 
		{
			return this.GetType().Name;
		}
	}
	#endregion
    
    public void Start3DShow()
    {
    	if (this.target == null)
		{
			return;
		}
		
    	LogUtil.Log(this.LogTag, "Start3DShow...");
    	
    	showStarted = true;

		//init camera position
		this.transform.position = this.target.position + this.cameraPositionOffsetFromTarget;
		this.transform.LookAt(this.target);

		// Orbit radius stays fixed from here; the default offset (0,1,-1) gives about 1.414.
		this.distance = Vector3.Distance(this.transform.position, this.target.position);	
		// Converting to Vector2 drops z; x is pitch, y is yaw.
		Vector2 angles = this.transform.eulerAngles;
		xRotated = angles.y;
		yRotated = angles.x;
		
		// Make the rigid body not change rotation
		if (this.rigidbody)
		{
			this.rigidbody.freezeRotation = true;
		}
    }

	void FixedUpdate() 
	{
		if (this.target == null || !this.showStarted)
		{
			return;
		}
		
		// Touch takes priority over the mouse; any touch phase other than Moved returns at once,
		// so there is also no auto-rotate while a finger rests.
		if (Input.touchCount > 0)
		{
			Touch touch = Input.GetTouch(0);

			switch (touch.phase)
			{
				case TouchPhase.Moved:
					break;
				default:
					return;
			}

			// Touch pixel deltas are scaled by half the speed; mouse axes below use the full
			// speed.
			xRotated += touch.deltaPosition.x * this.xRotateSpeed * 0.5f;
			yRotated -= touch.deltaPosition.y * this.yRotateSpeed * 0.5f;
			
			//limit angle
			if (this.xRotateLimited)
			{
				xRotated = ClampAngle(xRotated, this.xMinLimit, this.xMaxLimit);
			}

			if (this.yRotateLimited)
			{
				yRotated = ClampAngle(yRotated, this.yMinLimit, this.yMaxLimit);
			}
			
			Quaternion rotation = Quaternion.Euler(yRotated, xRotated, 0);
			// Rotating (0,0,-distance) puts the camera behind the target along the camera's own
			// forward, so it keeps facing the target.
			Vector3 position = rotation * new Vector3(0.0f, 0.0f, -distance) + this.target.position;

			this.transform.rotation = rotation;
			this.transform.position = position;
		}
		else if (Input.GetMouseButton(0))
		{
			float x = Input.GetAxis("Mouse X");
			float y = Input.GetAxis("Mouse Y");

			xRotated += x * this.xRotateSpeed;
			yRotated -= y * this.yRotateSpeed;
			
			//limit angle
			if (this.xRotateLimited)
			{
				xRotated = ClampAngle(xRotated, this.xMinLimit, this.xMaxLimit);
			}
			
			if (this.yRotateLimited)
			{
				yRotated = ClampAngle(yRotated, this.yMinLimit, this.yMaxLimit);
			}
			
			Quaternion rotation = Quaternion.Euler(yRotated, xRotated, 0);
			Vector3 position = rotation * new Vector3(0.0f, 0.0f, -distance) + this.target.position;
			
			this.transform.rotation = rotation;
			this.transform.position = position;
		}
		else if (this.targetAutoRotate)
		{
			// Turns the target, not the camera, by autoRotateSpeed degrees per second about world
			// up.
			target.Rotate(Vector3.up, this.autoRotateSpeed * Time.fixedDeltaTime);
		}
	}


	void LateUpdate()
	{
	}

	/// <summary>
	/// Shifts the angle by 360 once if it is outside -360..360, then clamps it, for example 370
	/// with limits -20..80 gives 10, and -400 gives -40, then -20.
	/// </summary>
	float ClampAngle(float angle, float min, float max)
	{
		if (angle < -360F)
		{
			angle += 360F;
		}

		if (angle > 360F)
		{
			angle -= 360F;
		}

		return Mathf.Clamp(angle, min, max);
	}
}
