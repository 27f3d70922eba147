/*
 * Draws a ring so that a hidden finger model hides the part of the ring behind it. Start fits a
 * finger prefab to the ring's width and parents it to the ring. It also creates a disabled ghost
 * camera, two screen-sized and two 512x512 render textures and a shadow plane, and hooks the main
 * camera's CameraRenderObserver. Each Update renders the finger's depth and then the ring against
 * that depth, once from the main camera's view and once from the ring's position into the shadow
 * textures, and moves the shadow plane under the ring. The observer callback blits the
 * screen-sized result with an additive material. OnDestroy destroys what Start created and unhooks
 * the callback.
 */
using UnityEngine;

///<summary>
///用来发光戒指的渲染器脚本
///框架要求必须挂在ring上，且其children含有finger，当然finger的其中的材质要符合使用
///</summary>
public class RingRenderScript : MonoBehaviour {
	public const string LogTag = "RingRenderScript";
	public string defaultLayerName = "Default";
	public string fingerLayerName = "Invisible";
	public string ringLayerName = "Model";
	public GameObject ring;
	public GameObject finger;
	public Material additiveMaterial;
	public GameObject shadowPlane;
	public Camera mGhostCamera;
    public RenderTexture mRenderTexture1;
	public RenderTexture mRenderTexture2;
	public RenderTexture mShadowRender1;
	public RenderTexture mShadowRender2;

	// Use this for initialization
	void Start () {
		// Defaults to this object. The ring must have descendants named leftBorder and
		// rightBorder, and so must the finger prefab.
		if(null == ring)ring = this.gameObject;

		//scale finger with ring
		Transform lb = U3DUtils.FindChildRecursivelyEqualsName(ring.transform, "leftBorder");
		Transform rb = U3DUtils.FindChildRecursivelyEqualsName(ring.transform, "rightBorder");
		float ringWidth = Vector3.Distance(lb.position,rb.position);
		
		
		finger = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/finger"));
		U3DUtils.SetLayerRecursively(finger.transform, fingerLayerName);
		// Reset to unit scale before measuring, so fingerWidth is the prefab's width at scale 1.
		finger.transform.localScale = Vector3.one;
		lb = U3DUtils.FindChildRecursivelyEqualsName(finger.transform, "leftBorder");
		rb = U3DUtils.FindChildRecursivelyEqualsName(finger.transform, "rightBorder");
		float fingerWidth = Vector3.Distance(lb.position,rb.position);
		// Example: a ring width of 0.02 and a finger width of 0.04 give 0.5, so the finger is
		// shrunk to the ring's width.
		float scaleRate = ringWidth/fingerWidth;
		finger.transform.localScale = Vector3.one*scaleRate;
		// Parented after scaling, then the local position and rotation are zeroed to center it on
		// the ring.
		finger.transform.parent = ring.transform;
		finger.transform.localPosition = Vector3.zero;//reset finger's potion to ring's center
		finger.transform.localRotation = Quaternion.Euler(Vector3.zero);
		
		if(null==additiveMaterial)additiveMaterial = (Material)GameObject.Instantiate(Resources.Load("Materials/AdditiveMaterial"));

		//创建一个相机copy主相机的各值，用于重新渲染ring及它的贴图
		GameObject cameraObj = new GameObject("GhostCamera", typeof(Camera));
		mGhostCamera = cameraObj.camera;
		// Hidden and not saved with the scene, so OnDestroy destroys it explicitly.
		mGhostCamera.hideFlags = HideFlags.HideAndDontSave;
		mGhostCamera.enabled = false;
		// The FlareLayer lets flares on the finger's lights show in the ghost camera's renders.
		mGhostCamera.gameObject.AddComponent("FlareLayer");//为了让finger上而带有镜头光晕效果的灯光能渲染出来

		//创建rendertexture，用于储存图像
		mRenderTexture1 = new RenderTexture(Screen.width, Screen.height, 32);
		mRenderTexture2 = new RenderTexture(Screen.width, Screen.height, 32);
		// The shadow textures have a fixed size of 512, unlike the screen-sized pair.
		mShadowRender1 = new RenderTexture(512, 512, 32);
		mShadowRender2 = new RenderTexture(512, 512, 32);


		//如果编辑界面有CameraRenderObserver组件，就使用编辑界面的，否则自己创建并添加一个
		CameraRenderObserver camRenderObserver = Camera.main.GetComponent<CameraRenderObserver>();
		if(null == camRenderObserver){
			camRenderObserver = Camera.main.gameObject.AddComponent<CameraRenderObserver>();
		}
		// OnDestroy removes this handler, but only while a main camera still exists.
		camRenderObserver.onRenderImageEvent += onRenderImage;

		shadowPlane = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/shadowPlane"));
	}
	void OnDestroy(){
		Destroy(finger); finger = null;
		if(null != mGhostCamera)Destroy(mGhostCamera.gameObject); mGhostCamera = null;
		Destroy(shadowPlane); shadowPlane = null;
		Destroy(additiveMaterial); additiveMaterial = null;
		Destroy(mRenderTexture1); mRenderTexture1 = null;
		Destroy(mRenderTexture2); mRenderTexture2 = null;
		Destroy(mShadowRender1); mShadowRender1 = null;
		Destroy(mShadowRender2); mShadowRender2 = null;
		if(null == Camera.main)return;
		CameraRenderObserver camRenderObserver = Camera.main.GetComponent<CameraRenderObserver>();
		if(null != camRenderObserver){
			camRenderObserver.onRenderImageEvent -= onRenderImage;
		}
	}

	// Update is called once per frame
	void Update () {
		// Skips all passes when there is no main camera or the ghost camera has been destroyed.
		if(null==Camera.main || null==mGhostCamera)return;
		int fingerLayer = LayerMask.NameToLayer(fingerLayerName);
		int ringLayer = LayerMask.NameToLayer(ringLayerName);
		/*copy some values of current camera*/
		mGhostCamera.CopyFrom(Camera.main);
		// Copies the main camera's view, then draws one depth step above it.
		mGhostCamera.depth = Camera.main.depth+1;

		//提取fingerLayerName层的深度
		mGhostCamera.targetTexture = mRenderTexture1;
		// Pass 1 draws only the finger layer into texture 1, on a transparent clear, to obtain its
		// depth buffer.
		mGhostCamera.cullingMask = 1<<fingerLayer;
		mGhostCamera.clearFlags = CameraClearFlags.SolidColor;
		mGhostCamera.backgroundColor = Color.clear;
		mGhostCamera.Render();

		//提取ringLayerName层的效果
		mGhostCamera.targetTexture = mRenderTexture2;
		// Pass 2 uses an empty culling mask, so it only clears texture 2's colour and depth to
		// transparent.
		mGhostCamera.cullingMask = 0;
		mGhostCamera.SetTargetBuffers(mRenderTexture2.colorBuffer,mRenderTexture2.depthBuffer);
		mGhostCamera.clearFlags = CameraClearFlags.SolidColor;
		mGhostCamera.backgroundColor = Color.clear;
		mGhostCamera.Render();

		mGhostCamera.targetTexture = mRenderTexture2;
		mGhostCamera.cullingMask = 1<<ringLayer;
		// Pass 3 draws the ring layer into texture 2's colour against texture 1's depth, with no
		// clear. Under the usual depth test, ring pixels behind the finger are dropped.
		mGhostCamera.SetTargetBuffers(mRenderTexture2.colorBuffer,mRenderTexture1.depthBuffer);
		mGhostCamera.clearFlags = CameraClearFlags.Nothing;
		mGhostCamera.Render();
		//提取Shadow的效果

		this.mGhostCamera.transform.position = this.ring.transform.position;
		mGhostCamera.targetTexture = mShadowRender1;
		mGhostCamera.cullingMask = 1<<fingerLayer;
		mGhostCamera.clearFlags = CameraClearFlags.SolidColor;
		mGhostCamera.backgroundColor = Color.clear;
		mGhostCamera.Render();


		mGhostCamera.targetTexture = mShadowRender2;
		mGhostCamera.cullingMask = 0;
		mGhostCamera.SetTargetBuffers(mShadowRender2.colorBuffer,mShadowRender2.depthBuffer);
		mGhostCamera.clearFlags = CameraClearFlags.SolidColor;
		mGhostCamera.backgroundColor = Color.clear;
		mGhostCamera.Render();

		// Same three-pass order as above, using the 512 shadow textures.
		mGhostCamera.targetTexture = mShadowRender2;
		mGhostCamera.cullingMask = 1<<ringLayer;
		mGhostCamera.SetTargetBuffers(mShadowRender2.colorBuffer,mShadowRender1.depthBuffer);
		mGhostCamera.clearFlags = CameraClearFlags.Nothing;
		mGhostCamera.Render();
		//渲染阴影贴图

		if(null!=shadowPlane){
			// The plane shows the latest shadow render.
			shadowPlane.renderer.material.mainTexture = mShadowRender2;
			float newX = this.ring.transform.position.x;
			// Placed 0.02 below the ring on Y, keeping the plane's own Z.
			float newY = this.ring.transform.position.y-0.02f;
			float newZ = shadowPlane.transform.position.z;
			shadowPlane.transform.position = new Vector3(newX,newY,newZ);
		}
	}

	//combine finger with ring texture
	//invoked by camera renderhook: onImageRender
	void onRenderImage(RenderTexture src,RenderTexture dest)
    {
        // Returns without writing dest once these have been destroyed. Otherwise only texture 2 is
        // blitted to dest; src is not read here.
        if (null == mRenderTexture2 || null == additiveMaterial) return;
		additiveMaterial.mainTexture = mRenderTexture2;
        Graphics.Blit(mRenderTexture2, dest, additiveMaterial);
    }
}
