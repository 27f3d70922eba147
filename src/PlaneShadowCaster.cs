using UnityEngine;

public class PlaneShadowCaster : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		// Accessing renderer.materials creates per-object material copies, and it does so on every
		// call.
		if(renderer!=null && renderer.materials!=null){
			foreach(Material mat in renderer.materials)
			{
				if(mat.name.Contains("Shadow")){
					// Only materials whose name contains "Shadow" receive the object centre each
					// frame.
					mat.SetVector("_ObjCenter",gameObject.transform.position);
				}
			}
		}
	}
}
