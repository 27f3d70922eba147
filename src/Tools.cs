/*
 * Static helpers that attach behaviours to GameObjects and extract names from URL-like paths. Each
 * Ensure method looks for an existing component and adds one only when it is missing, so repeated
 * calls return the same instance. EnsureTryonObjectComponents combines several of them and walks
 * the object's hierarchy to add shadow casters. The name helpers cut the path after its last
 * slash.
 */
using UnityEngine;

public class Tools{
	
	public Tools() {
	}
	
	public static TryonObjectManager EnsureTryonObjectManagerComponent(GameObject target) {
		// A null target returns null instead of throwing, so callers must check the result.
		if (target == null) {
			return null;
		}
		TryonObjectManager manager = target.GetComponent<TryonObjectManager>();
		if (manager == null) {
			manager = target.AddComponent<TryonObjectManager>();
		}
		return manager;
	}
	
	public static FingerGestureEvent EnsureFingerGestureComponent(GameObject target) {
		if (target == null) {
			return null;
		}
		FingerGestureEvent fingerGesture = target.GetComponent<FingerGestureEvent>();
		if (fingerGesture == null) {
			fingerGesture = target.AddComponent<FingerGestureEvent>();
		}
		return fingerGesture;
	}
	
	public static BindToTarget EnsureBindToTargetComponent(GameObject target) {
		if (target == null) {
			return null;
		}
		BindToTarget script = target.GetComponent<BindToTarget>();
		if (script == null) {
			script = target.AddComponent<BindToTarget>();
		}
		return script;
	}

	public static BindAroundToTarget EnsureBindAroundToTargetComponent(GameObject target) {
		if (target == null) {
			return null;
		}
		BindAroundToTarget script = target.GetComponent<BindAroundToTarget>();
		if (script == null) {
			script = target.AddComponent<BindAroundToTarget>();
		}
		return script;
	}
	
	public static SetRenderQueue EnsureSetRenderQueueComponent(GameObject target) {
		if (target == null) {
			return null;
		}
		SetRenderQueue setRenderQueue = target.GetComponent<SetRenderQueue>();
		if (setRenderQueue == null) {
			setRenderQueue = target.AddComponent<SetRenderQueue>();
		}
		return setRenderQueue;
	}
	
	public static void EnsureTryonObjectShadow(Transform transform) {
		// Only transforms with a renderer that has at least one material get a PlaneShadowCaster.
		// The recursion then visits every child at every depth, whether or not the parent
		// qualified.
		if (transform.renderer != null && transform.renderer.materials.Length > 0) {
			PlaneShadowCaster castShadow = transform.gameObject.GetComponent<PlaneShadowCaster>();
			if (castShadow == null) {
				castShadow = transform.gameObject.AddComponent<PlaneShadowCaster>();
			}
		}
		foreach(Transform childTransform in transform) {
			EnsureTryonObjectShadow(childTransform);
		}
	}
	
	public static ChangeBSC EnsureImageChangeBSC(GameObject target) {
		if (target == null) {
			return null;
		}
		ChangeBSC script = target.GetComponent<ChangeBSC>();
		if (script == null) {
			script = target.AddComponent<ChangeBSC>();
		}
		return script;
	}
	
	public static NewModelAnimation EnsureNewModelAnimation(GameObject target) {
		if (target == null) {
			return null;
		}
		NewModelAnimation script = target.GetComponent<NewModelAnimation>();
		if (script == null) {
			script = target.AddComponent<NewModelAnimation>();
		}
		return script;
	}
	
	/// <summary>
	/// Unlike the single-component helpers, this method has no null check: a null tryonObject
	/// throws at the first GetComponent call. Every step adds a component only when it is missing,
	/// so calling this twice adds nothing new.
	/// </summary>
	public static void EnsureTryonObjectComponents(GameObject tryonObject) {
		EnsureFingerGestureComponent(tryonObject);
		EnsureBindToTargetComponent(tryonObject);
		
		if (tryonObject.GetComponent<LensFlareRandom>() == null) {
			tryonObject.AddComponent<LensFlareRandom>();
		}
		
		if (tryonObject.GetComponent<CubeRandom>() == null) {
			tryonObject.AddComponent<CubeRandom>();
		}
		
		EnsureTryonObjectShadow(tryonObject.transform);
		EnsureTryonObjectManagerComponent(tryonObject);
	}
	
	public static string findFileName(string url) {
		// With no slash, LastIndexOf returns -1 and Substring(0) keeps the whole string. For
		// example, "a/b/shoe.png" gives "shoe.png".
		int positionOfSlash = url.LastIndexOf('/'); 
        string file = url.Substring(positionOfSlash + 1); 
        LogUtil.Log("findFileName", file); 
		return file;
	}

	public static string findBaseName(string url) { 
		int positionOfSlash = url.LastIndexOf('/'); 
        // The dot search starts after the last slash, so dots in folder names are ignored;
        // "a/b/shoe_iPhone.unity3d" gives "shoe_iPhone" before the suffix is cut, then "shoe".
        int positionOfDot = url.IndexOf(".", positionOfSlash + 1);
		if (positionOfDot < 0) {
			// Without a dot, everything after the last slash is kept.
			positionOfDot = url.Length;
		}
        string file = url.Substring(positionOfSlash + 1, positionOfDot - positionOfSlash - 1); 
		// The suffix check ignores case, so "Shoe_ANDROID" becomes "Shoe". At most one of the two
		// suffixes is removed.
		if (file.ToLower().EndsWith("_android")) {
			int position = file.ToLower().LastIndexOf("_android");
			file = file.Substring(0, position);
		} else if (file.ToLower().EndsWith("_iphone")) {
			int position = file.ToLower().LastIndexOf("_iphone");
			file = file.Substring(0, position);
		}
        LogUtil.Log("findBaseName", file); 
        return file;
	}
	
	
}
