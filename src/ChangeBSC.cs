/*
 * Renders an adjusted copy of this object's texture. Start swaps the renderer material's main
 * texture for a RenderTexture of the same size, and keeps the original texture as the source of a
 * material built from the "Custom/BSC_Effect" shader. At most about every 0.3 seconds, LateUpdate
 * clamps the three public amounts. If any amount changed, PassImage sends the amounts to the
 * shader and blits the source through it into the RenderTexture. Start disables the component when
 * image effects, the shader or a Renderer is missing.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 
/// 文件名：ChangeBSC.cs
/// 文件描述：可调节图片的亮度、对比度和饱和度的脚本
/// 
/// </summary>


public class ChangeBSC : MonoBehaviour {
	public Shader curShader;
	private Material bscMat;
	private Texture2D baseTexture;
	private Material baseMaterial;
	private RenderTexture aimTexture;

	public float   brightnessAmount  = 1.0f;
	public float   saturationAmount  = 1.0f;
	public float   contrastAmount    = 1.0f;

	/// <summary>
	/// These copies start at -1, which the clamped amounts in [0, 2] can never equal, so the first
	/// check that passes the throttle always runs PassImage.
	/// </summary>
	private float _brightnessAmount = -1;
	private float _saturationAmount = -1;
	private float _contrastAmount = -1;
    /// <summary>
    /// Starts at the 0.3 threshold so the first LateUpdate is not throttled.
    /// </summary>
    float deltaTime = 0.3f;

	void Start () {
		if (!SystemInfo.supportsImageEffects) {
			enabled = false;
			return;
		}

		if (curShader == null) {
			curShader = Shader.Find("Custom/BSC_Effect");
		}
		
		if (curShader == null || !curShader.isSupported) {
			enabled = false;
			return;
		}

		Renderer curRenderer = GetComponent<Renderer>();
		if(null == curRenderer) {
			enabled = false;
			return;
		}
		
		// Reading renderer.material gives this renderer its own material instance, which OnDestroy
		// destroys along with the RenderTexture.
		baseMaterial = curRenderer.material;
		baseTexture = (Texture2D)curRenderer.material.mainTexture;

		// From here on the renderer shows aimTexture, while baseTexture stays untouched as the
		// input for every later blit.
		aimTexture = new RenderTexture(baseTexture.width, baseTexture.height, 0);
		aimTexture.wrapMode = TextureWrapMode.Repeat;
		baseMaterial.mainTexture = aimTexture;
		
		bscMat = new Material(curShader);
		bscMat.mainTexture = baseTexture;//将bscMat的贴图设定为原始Billboard的贴图
	}

	public void Reset() {
		brightnessAmount = 1.0f;
		saturationAmount = 1.0f;
		contrastAmount   = 1.0f;
	}

	private void PassImage() {//传递值
		//将界面上的值传递到shader
		bscMat.SetFloat("_BrightnessAmount", brightnessAmount);
		bscMat.SetFloat("_SaturationAmount", saturationAmount);
		bscMat.SetFloat("_ContrastAmount", contrastAmount);
		//开始处理图片
		Graphics.Blit(baseTexture, aimTexture, bscMat);
	}

	void LateUpdate() {
        // The time is accumulated and 0.3 is subtracted rather than reset, so any leftover carries
        // over. With 0.1 s frames: 0.3+0.1=0.4 runs and leaves 0.1, then 0.2 returns, then 0.3
        // runs and leaves 0.0.
        deltaTime += Time.deltaTime;
        if (deltaTime < 0.3f)
        {
            return;
        }
        else
        {
            deltaTime -= 0.3f;
        }
	    brightnessAmount = Mathf.Clamp(brightnessAmount, 0, 2);
		saturationAmount = Mathf.Clamp(saturationAmount, 0, 2);
		contrastAmount   = Mathf.Clamp(contrastAmount, 0, 2);
		
		// Exact float comparison against the last values sent, so the blit is skipped while
		// nothing changes.
		if (brightnessAmount != _brightnessAmount ||
		    saturationAmount != _saturationAmount ||
		    contrastAmount   != _contrastAmount   ) {
			_brightnessAmount = brightnessAmount;
			_saturationAmount = saturationAmount;
			_contrastAmount   = contrastAmount;
			PassImage();
		}
	}

	void OnDestroy() {//删除实例化的材质对象
		if (bscMat != null) {
             GameObject.DestroyImmediate(bscMat);
		}
		Destroy(aimTexture);
		Destroy(baseMaterial);
	}
}
