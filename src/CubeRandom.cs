/*
 * Makes a set of child nodes flicker. Start takes the assigned nodes, or else every descendant
 * tagged "Random". Every 0.5 seconds of real time FixedUpdate deactivates them all and leaves one
 * random node active.
 */
using UnityEngine;

/// <summary>
/// 
/// 文件名：CubeRandom.cs
/// 文件描述：让Cube节点有随机性闪烁的效果
/// 
/// </summary>

public class CubeRandom : MonoBehaviour {
	/// <summary>
	/// Cube节点列表
	/// </summary>
	public Transform[] g1;

	private float[] srcBrightness;
	private int random;
	
	private float time; //随机闪烁效果控制标志, 间隔固定的时间(0.5秒)再随机，否则会引起频闪效果

	void Start () {
		if (g1 == null || g1.Length == 0) {
			g1 = U3DUtils.FindChildsRecursivelyEqualsTag(this.transform,"Random");
			LogUtil.Log("CubeRandom", "g1.Length: " + g1.Length);
		}
		if (g1 != null) {
			srcBrightness = new float[g1.Length];
		}
	}
	
	void Update () {
		
	}
	
	void FixedUpdate () {
		// Uses realtimeSinceStartup, so the interval ignores Time.timeScale. Because time starts
		// at 0, the first flicker happens once 0.5 s have passed since startup.
		if (Time.realtimeSinceStartup - time >= 0.5f) {
			randomFlare(); //随机闪烁
			time = Time.realtimeSinceStartup; //因为是FixedUpdate中，没有这条会随机设置18000次以上
		}
	}
	
	private void randomFlare() {
		if (g1 != null && g1.Length > 0) {
			for (int j = 0; j < g1.Length; j++) {
				// The integer Range excludes its maximum, so the index runs from 3 to Length-2;
				// for 10 nodes that is 3 to 8. The outer loop repeats the pick once per node, and
				// only the last pick stays active.
				random = UnityEngine.Random.Range(3,g1.Length-1);
			
				for (int i = 0; i < g1.Length; i++) {
					g1[i].active = false;
				}
				g1[random].active = true;
			}
		}
	}
}
