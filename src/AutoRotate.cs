/*
 * Spins the target, which defaults to this object's own transform, 0.2 degrees per frame about its
 * local Z axis.
 */
using UnityEngine;

/// <summary>
/// 
/// 文件名：AutoRotate.cs
/// 文件描述：让物体一直旋转的脚本。
/// 
/// </summary>

public class AutoRotate : MonoBehaviour {
	public Transform target;//设置需要旋转的物体，默认为本物体

	void Start () {
		if (target == null) {
			target = transform;	
		}
	}
	

	void Update () {
		if (target != null) {
			target.Rotate(Vector3.forward,0.2f,Space.Self);
		}
	}
}
