/*
 * Applies a render queue value to the materials of this object's renderer, and of its children's
 * renderers if asked. It checks each LateUpdate and acts only when renderQueue has changed to a
 * positive value, with mRenderQueue remembering the last value applied.
 */
using UnityEngine;

public class SetRenderQueue : MonoBehaviour 
{
	#region public field
	public const int DefaultRenderQueue = 3000;

	/// <summary>
	/// Values of zero or less are ignored, so -1 leaves materials as they are.
	/// </summary>
	public int renderQueue = -1;

	public bool includeChildrens;
	#endregion public field
	
	#region private field
	/// <summary>
	/// Last applied value; a change in renderQueue triggers one pass.
	/// </summary>
	int mRenderQueue = -1;
	#endregion private field
	
	#region unity method
	void Start()
	{
	}
	
	void LateUpdate()
	{
		if (this.mRenderQueue != this.renderQueue && this.renderQueue > 0)
		{
			this.mRenderQueue = this.renderQueue;

			setRenderQueueImpl(this.renderer, this.renderQueue);

			if (this.includeChildrens)
			{
				// This includes the object's own renderer; renderers added later are updated only
				// at the next change of value.
				Renderer[] renderers = this.GetComponentsInChildren<Renderer>();
				foreach (Renderer childRenderer in renderers)
				{
					setRenderQueueImpl(childRenderer, this.renderQueue);
				}
			}
		}
	}

	void OnDestroy()
	{
	}
	#endregion unity method
	
	#region private method
	void setRenderQueueImpl(Renderer renderer, int renderQueue)
	{
		if (renderer == null)
		{
			return;
		}

		// Reading material or materials gives this renderer its own material instances, so shared
		// materials on other objects keep their queue.
		if (renderer.material != null)
		{
			renderer.material.renderQueue = renderQueue;
		}

		if (renderer.materials != null)
		{
			foreach (Material material in renderer.materials)
			{
				if (material != null)
				{
					material.renderQueue = renderQueue;
				}
			}
		}
	}
	#endregion private method
}
