/*
 * Each LateUpdate, this copies scale, then position, then rotation from target transforms onto
 * this object, one axis at a time. Each of the three channels has its own target field and falls
 * back to bindTarget when that field is empty. An axis is copied when its own flag, its channel's
 * all-axes flag or bindAsParent is set. Each channel writes only when some bound axis differs from
 * the current value by more than Mathf.Approximately allows, and axes that are not bound keep
 * their current values. Reset returns every field to its default.
 */
using UnityEngine;

public class BindToTarget : MonoBehaviour 
{
	#region public field
	public const string TAG = "BindToTarget";
	
	public Transform bindTarget;

	public Transform bindScaleTarget;

	/// <summary>
	/// Per-axis multiplier on the target's scale, for example target lossy x 2 with scaleRadio.x
	/// 0.5 gives x 1.
	/// </summary>
	public Vector3 scaleRadio = Vector3.one;

	/// <summary>
	/// Target lossy scale at which positionOffset applies unchanged; the offset grows or shrinks by
	/// the target's current scale divided by this value.
	/// </summary>
	public Vector3 targetInitLossyScale = Vector3.one;

	/// <summary>
	/// When true, the two localScale values are compared; when false, world (lossy) scales are
	/// used.
	/// </summary>
	public bool bindToLocalScale = false;
	
	public bool bindXScale = false;
	
	public bool bindYScale = false;
	
	public bool bindZScale = false;
	
	public bool bindScale = false;



	public Transform bindPositionTarget;

	public bool bindXPosition = false;
	
	public bool bindYPosition = false;
	
	public bool bindZPosition = false;
	
	public bool bindPosition = false;

	public Vector3 positionOffset = Vector3.zero;



	public Transform bindRotationTarget;

	public bool bindXRotation = false;

	public bool bindYRotation = false;

	public bool bindZRotation = false;

	public bool bindRotation = false;

	public Vector3 rotateOffset = Vector3.zero;

	/// <summary>
	/// Turns on all nine axes of scale, position and rotation at once.
	/// </summary>
	public bool bindAsParent = false;
	#endregion public field
	
	#region private field
	#endregion private field
	
	#region public method
	#endregion public method
	
	#region unity method
	void Start () 
	{
	}

	void LateUpdate()
	{
		bool scaleChanged;
		float x;
		float y;
		float z;
		
		// Scale target falls back to bindTarget; if both are null, scale is left alone.
		Transform scaleTarget = this.bindScaleTarget;
		if (scaleTarget == null)
		{
			scaleTarget = this.bindTarget;
		}
		
		if (scaleTarget != null)
		{
			if (!this.bindToLocalScale)
			{
				// Starts from this object's current world scale so that unbound axes keep it.
				x = this.transform.lossyScale.x;
				y = this.transform.lossyScale.y;
				z = this.transform.lossyScale.z;
				scaleChanged = false;

				if (this.bindXScale || this.bindScale || this.bindAsParent)
				{
					float newX = scaleTarget.lossyScale.x * this.scaleRadio.x;
					if (!Mathf.Approximately(x, newX))
					{
						x = newX;
						scaleChanged = true;
					}
				}

				if (this.bindYScale || this.bindScale || this.bindAsParent)
				{
					float newY = scaleTarget.lossyScale.y * this.scaleRadio.y;
					if (!Mathf.Approximately(y, newY))
					{
						y = newY;
						scaleChanged = true;
					}
				}

				if (this.bindZScale || this.bindScale || this.bindAsParent)
				{
					float newZ = scaleTarget.lossyScale.z * this.scaleRadio.z;
					if (!Mathf.Approximately(z, newZ))
					{
						z = newZ;
						scaleChanged = true;
					}
				}

				if (scaleChanged)
				{
					Transform parent = this.transform.parent;
					
					// With no parent, localScale equals world scale, so the computed lossy values
					// are set directly; assigning the parent back through the property keeps
					// world-space values and recomputes localScale under the parent.
					this.transform.parent = null;
					
					this.transform.localScale = new Vector3(x, y, z);
					this.transform.parent = parent;
				}
			}
			else
			{
				// Local mode copies localScale as it is, so the result is relative to each
				// object's own parent.
				x = this.transform.localScale.x;
				y = this.transform.localScale.y;
				z = this.transform.localScale.z;
				scaleChanged = false;

				if (this.bindXScale || this.bindScale || this.bindAsParent)
				{
					float newX = scaleTarget.localScale.x * this.scaleRadio.x;
					if (!Mathf.Approximately(x, newX))
					{
						x = newX;
						scaleChanged = true;
					}
				}

				if (this.bindYScale || this.bindScale || this.bindAsParent)
				{
					float newY = scaleTarget.localScale.y * this.scaleRadio.y;
					if (!Mathf.Approximately(y, newY))
					{
						y = newY;
						scaleChanged = true;
					}
				}

				if (this.bindZScale || this.bindScale || this.bindAsParent)
				{
					float newZ = scaleTarget.localScale.z * this.scaleRadio.z;
					if (!Mathf.Approximately(z, newZ))
					{
						z = newZ;
						scaleChanged = true;
					}
				}

				if (scaleChanged)
				{
					this.transform.localScale = new Vector3(x, y, z);
				}
			}
		}
		
		
		Transform positionTarget = this.bindPositionTarget;
		if (positionTarget == null)
		{
			positionTarget = this.bindTarget;
		}
		
		if (positionTarget != null)
		{
			x = this.transform.position.x;
			y = this.transform.position.y;
			z = this.transform.position.z;
			
			bool changed = false;
			if (this.bindXPosition || this.bindPosition || this.bindAsParent)
			{
				// Offset scaled by the target's growth, for example offset.x 2, initial lossy x 1,
				// current lossy x 3 gives the target x plus 6.
				float newX = positionTarget.transform.position.x 
					+ (this.positionOffset.x * positionTarget.lossyScale.x / this.targetInitLossyScale.x);

				if (!Mathf.Approximately(x, newX))
				{
					x = newX;
					changed = true;
				}
			}
			
			if (this.bindYPosition || this.bindPosition || this.bindAsParent)
			{
				float newY = positionTarget.transform.position.y 
					+ (this.positionOffset.y * positionTarget.lossyScale.y / this.targetInitLossyScale.y);

				if (!Mathf.Approximately(y, newY))
				{
					y = newY;
					changed = true;
				}
			}
			
			if (this.bindZPosition || this.bindPosition || this.bindAsParent)
			{
				float newZ = positionTarget.transform.position.z 
					+ (this.positionOffset.z * positionTarget.lossyScale.z / this.targetInitLossyScale.z);

				if (!Mathf.Approximately(z, newZ))
				{
					z = newZ;
					changed = true;
				}
			}
			
			if (changed)
			{
				this.transform.position = new Vector3(x, y, z);
			}
		}
		
		
		Transform rotationTarget = this.bindRotationTarget;
		if (rotationTarget == null)
		{
			rotationTarget = this.bindTarget;
		}
		
		if (rotationTarget != null)
		{
			// Current Euler angles, each 0 to 360, are kept for unbound axes; the rotation is
			// rebuilt from all three when any bound axis changes.
			x = this.transform.rotation.eulerAngles.x;
			y = this.transform.rotation.eulerAngles.y;
			z = this.transform.rotation.eulerAngles.z;
			
			bool changed = false;
			if (this.bindXRotation || this.bindRotation || this.bindAsParent)
			{
				// Rotation offsets are added in degrees to the target's world Euler angles.
				float newX = rotationTarget.transform.eulerAngles.x + this.rotateOffset.x;
				if (!Mathf.Approximately(x, newX))
				{
					x = newX;
					changed = true;
				}
			}
			
			if (this.bindYRotation || this.bindRotation || this.bindAsParent)
			{
				float newY = rotationTarget.transform.eulerAngles.y + this.rotateOffset.y;
				if (!Mathf.Approximately(y, newY))
				{
					y = newY;
					changed = true;
				}
			}
			
			if (this.bindZRotation || this.bindRotation || this.bindAsParent)
			{
				float newZ = rotationTarget.transform.eulerAngles.z + this.rotateOffset.z;
				if (!Mathf.Approximately(z, newZ))
				{
					z = newZ;
					changed = true;
				}
			}
			
			if (changed)
			{
				this.transform.rotation = Quaternion.Euler(x, y, z);
			}
		}
	}
	
	/// <summary>
	/// Unity calls Reset in the editor when the component is added or reset; it clears all targets,
	/// flags and offsets to their declared defaults.
	/// </summary>
	public void Reset()
	{
		this.bindTarget = null;
		this.bindScaleTarget = null;
		this.bindToLocalScale = false;

		this.bindXScale = false;
		this.bindYScale = false;
		this.bindZScale = false;
		this.bindScale = false;
		this.scaleRadio = Vector3.one;
		
		this.bindPositionTarget = null;
		this.targetInitLossyScale = Vector3.one;
		this.bindXPosition = false;
		this.bindYPosition = false;
		this.bindZPosition = false;
		this.bindPosition = false;
		this.positionOffset = Vector3.zero;
		
		this.bindRotationTarget = null;
		this.bindXRotation = false;
		this.bindYRotation = false;
		this.bindZRotation = false;
		this.bindRotation = false;
		this.rotateOffset = Vector3.zero;

		this.bindAsParent = false;
	}
	#endregion unity method
	
	#region private method
	#endregion private method
}
