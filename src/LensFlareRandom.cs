/*
 * Randomly lights some of a set of lens flares and scales their brightness. Start takes the
 * assigned flares, or else every LensFlare in the children, and records each one's starting
 * brightness. Once per second of real time, FixedUpdate disables all flares and enables up to
 * three random ones. On every FixedUpdate, each flare's brightness is set from its starting value
 * times the object's X scale, capped at maxBrightness, or to fixBrightness when fixedBrightness is
 * set.
 */
using UnityEngine;

/// <summary>
/// 
/// 文件名：LensFlareRandom.cs
/// 文件描述：让指定的镜头光晕效果随机刷新亮度大小
/// 
/// </summary>

public class LensFlareRandom : MonoBehaviour {
	/// <summary>
	/// 镜头光晕列表
	/// </summary>
	public LensFlare[] flares;

	public float minIntervalTime = 1.0f;
	public float maxIntervalTime = 5.0f;
	public float maxBrightness = 0.2f;
	public float fixBrightness = 0.4f;
	public bool  fixedBrightness = false;
	private float[] srcBrightness; //保存原来每个光晕效果的亮度值
	/// <summary>
	/// Fixed at (1,1,1), so the scale factor below equals lossyScale.x.
	/// </summary>
	private Vector3 srcScale; //保存原来节点的缩放, 之后发生变化时，镜头光晕效果的亮度值等比例变化

	private float time; //随机闪烁效果控制标志, 间隔固定的时间(1秒)再随机闪烁，否则会引起频闪效果

	void Start () {
		if (flares == null || flares.Length == 0) {
			flares = base.GetComponentsInChildren<LensFlare>();
			LogUtil.Log("LensFlareRandom", "flares.Length=" + flares.Length);
		}
		if (flares != null) {
			srcBrightness = new float[flares.Length];
			for (int i = 0; i < flares.Length; i++) {
				srcBrightness[i] = flares[i].brightness;
			}
		}
		srcScale = new Vector3(1f,1f,1f);
	}
	
	void Update () {
		
	}
	
	void FixedUpdate () {
		// Real time, so the one-second interval ignores Time.timeScale.
		if (Time.realtimeSinceStartup - time >= 1.0f) {
            randomFlare();//随机闪烁
			time = Time.realtimeSinceStartup; //因为是FixedUpdate中，没有这条会随机设置18000次以上
		}
		// Runs every FixedUpdate, not only when the flares are re-picked.
		updateFlareBrightness(); //更新光晕亮度值
	}
	
	private void randomFlare() {
		if (flares != null && flares.Length > 0) {
            foreach (LensFlare flare in flares)//先全部不亮
			{
				flare.enabled = false;
			}
			int count = flares.Length;
			// Three draws with replacement, so between one and three flares end up lit.
			int drawCount = 3;
			for (int i = 0; i < drawCount; i++) {//再随机亮几个
				// The integer Range excludes its maximum, giving an index from 0 to count-1.
				int offset = Random.Range(0,count);
				flares[offset].enabled = true;
			}
		}
	}
	
	private void updateFlareBrightness() {//根据前景缩放系数改变镜头光晕效果的亮度
		if (flares != null && flares.Length > 0) {
			Vector3 curScale = transform.lossyScale;
			float scaleFactor = curScale.x/srcScale.x;
			for (int i = 0; i < flares.Length; i++) {
				// This flag overrides the scale-based value for all flares.
				if (fixedBrightness) {
					flares[i].brightness = fixBrightness;
				} else {
					// Example: starting brightness 0.1 at X scale 3 gives 0.3, which the cap
					// lowers to the default 0.2.
					float curBrightness = Mathf.Min(maxBrightness, srcBrightness[i]*scaleFactor);
					flares[i].brightness = curBrightness;
				}
			}
		}
	}
}
