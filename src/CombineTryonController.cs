/*
 * Runs a Unity try-on scene that stacks a background photo, a person photo, a top overlay mesh and
 * any number of loaded model objects, and turns touch gestures into moving, scaling, rotating and
 * editing them. AddModel and ReplaceModel load an asset bundle, then each texture path in turn,
 * through the base controller's loaders; both paths end in onModelLoadFinished, which instantiates
 * the parts, wraps each in an animation parent and registers them in mLayerList and
 * mLayerDictionary. mSelectTryonObject, mState and mDragAction together decide what each gesture
 * does. Every LateUpdate recomputes z depth and render queue from each model's layer number, and
 * results and state changes go out through PlatformMessageHandler when it exists.
 */
using System;
using System.Text;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scene controller; Start must run before the public API is used, because Reset and the menu and
/// image methods dereference the objects that Start looks up.
/// </summary>
public class CombineTryonController : BaseController
{
	/// <summary>
	/// Written into manualHeight of both UI roots in Start.
	/// </summary>
	public const int 	ManualHeight = 1280;
	public const float	ModelBottomDepth = 0f;
	/// <summary>
	/// Multiplied by a model's layer number to get its z position, so layer 3 sits at z = -3 and
	/// higher layers get more negative z.
	/// </summary>
	public const float	ModelDepthOffset = -1f;
	/// <summary>
	/// World z given to FloatMenu and FloatButton in Start.
	/// </summary>
	public const float	TopLayerDepth = -1750f;
	/// <summary>
	/// World z of the person photo, set in Start; it lies just in front of the background at 1750.
	/// </summary>
	public const float	PersonLayerDepth = 1700f;
	public const float	BackgroundLayerDepth = 1750f;
	/// <summary>
	/// World z of the erasure object when ensureErasureObject first creates it.
	/// </summary>
	public const float	ErasureDepth = -1500f;

	public Camera 		mainCamera;

	public UIRoot		uiRoot;
	public UIRoot		backgroundRoot;

	public UIWidget 	UIWindow;
	public UIWidget 	BackgroundWindow;

	public GameObject	FloatMenu;
	public GameObject	FloatButton;

	public GameObject	ActionMenu;
	public GameObject	MenuFrame;
	public UIButton 	BtnXYRotate;
	public UIButton 	BtnScale;
	public UIButton 	BtnZRotate;
	public UIButton 	BtnMove;
	public UIButton 	BtnReset;
	public UIButton 	BtnMidMenu;

	public GameObject	MidMenu;
	public UIButton 	BtnMidMenuClose;
	public UIButton 	BtnIK;
	public UIButton 	BtnToning;
	public UIButton 	BtnSetting;
	public UIButton 	BtnMirror;
	public UIButton 	BtnErasure;
	public UIButton 	BtnDelete;

	public GameObject	IKMenu;
	public UIButton 	BtnIKMenuClose;
	public UIButton 	BtnIKArmDepthUpL;
	public UIButton 	BtnIKArmDepthUpR;
	public UIButton 	BtnIKArmDepthDownL;
	public UIButton 	BtnIKArmDepthDownR;
	public UIButton 	BtnIKLegDepthUpL;
	public UIButton 	BtnIKLegDepthUpR;
	public UIButton 	BtnIKLegDepthDownL;
	public UIButton 	BtnIKLegDepthDownR;

	public UITexture	BackgroundImage;
	public UITexture	PersonImage;
	public GameObject	TopImage;
	public GameObject	erasureObject;

	/// <summary>
	/// Loaded scene images keyed by image tag, so each tag holds at most one entry;
	/// onTexture2DLoadFinished replaces an older entry for the same tag and frees its resource.
	/// </summary>
	private Dictionary<string, ImageInfo>	mImageDictionary = new Dictionary<string, ImageInfo>();
	/// <summary>
	/// Same LayerInfo objects as mLayerList, keyed by model id; both are added to together in
	/// onTryonObjectLoadFinished and removed together in RemoveModel, so they must stay in step.
	/// </summary>
	private Dictionary<string, LayerInfo>	mLayerDictionary = new Dictionary<string, LayerInfo>();
	/// <summary>
	/// Insertion order of loaded models; drawing order comes from layer numbers, but this order
	/// drives iteration, serialization and tap hit-testing.
	/// </summary>
	private List<LayerInfo>					mLayerList = new List<LayerInfo>();
	/// <summary>
	/// The one part that gestures and menus act on; only setSelectTryonObject assigns it, and it is
	/// highlighted with an image alpha of 0.3.
	/// </summary>
	private GameObject						mSelectTryonObject = null;
	/// <summary>
	/// Toggled by a long press in NORMAL state and reported to the platform.
	/// </summary>
	private bool							mFullScreen = false;

	/// <summary>
	/// When false, OnGestureTap returns at once; SetControlModel also clears the selection.
	/// </summary>
	public bool	ControlModel = true;
	public enum State
	{
		NORMAL, 	// 正常状态，一切正常，可以对模特进行各种操作
		ACTION, 	// 模特动态处理专属方法，可以操作模特的大小缩放旋转、按键组合、测量、试衣等
		IK,			// 模持动态处理IK专属方法，可以操作模特的IK
		TONING,		// 模持动态处理Toning专属方法，可以操作模特的提亮
		ERASURE,	// 模持动态处理Erasure专属方法，可以操作模特的擦除
		SETTING,	// 模持动态处理Setting专属方法，可以操作模特的属性调节
		XYROTATE,	// 模持动态处理XYRotate专属方法，可以操作模特的XY轴旋转
	}
	/// <summary>
	/// Changed only inside SetState, which skips repeats and notifies the platform.
	/// </summary>
	private State	mState = State.NORMAL;

	/// <summary>
	/// Set in OnFingerDown from the touched object, read by OnFingerMove and cleared on every
	/// finger up.
	/// </summary>
	private FingerGestureEvent.Action	mDragAction = FingerGestureEvent.Action.None;

	/// <summary>
	/// Set in Start and cleared in OnDestroy.
	/// </summary>
	public static CombineTryonController instance = null;
	/// <summary>
	/// Models queued before the scene starts; Start adds each one and then empties the list.
	/// </summary>
	public static List<ModelInfo>	preSelectModelList = new List<ModelInfo>();

	// Use this for initialization
	protected void Start ()
	{
		// Resolves scene references, fixes each layer's depth, resets the scene and adds queued
		// models; Reset must come after the lookups because it dereferences TopImage, PersonImage
		// and BackgroundImage.
		base.Start ();

		instance = this;

		LogUtil.Log(LogTag, "ScreenSize=" + Screen.width + "x" + Screen.height);

		if(mainCamera == null){
			mainCamera = Camera.main;
		}

		if(uiRoot == null){
			// Falls back to a scene-wide search when the inspector field is empty; the background
			// root below uses the same search.
			uiRoot = FindObjectOfType(typeof(UIRoot)) as UIRoot;
		}
		if(uiRoot != null){
			uiRoot.manualHeight = ManualHeight;
		}

		if(backgroundRoot == null){
			backgroundRoot = FindObjectOfType(typeof(UIRoot)) as UIRoot;
		}
		if(backgroundRoot != null){
			backgroundRoot.manualHeight = ManualHeight;
		}

		if (UIWindow == null) {
			// Looked up by exact child name, so the hierarchy names must match these strings.
			UIWindow = U3DUtils.FindChildRecursivelyEqualsName(uiRoot.transform, "UIWindow").GetComponent<UIWidget>();
		}

		if (BackgroundWindow == null) {
			BackgroundWindow = U3DUtils.FindChildRecursivelyEqualsName(backgroundRoot.transform, "BackgroundWindow").GetComponent<UIWidget>();
		}

		if (FloatMenu == null) {
			FloatMenu = U3DUtils.FindChildRecursivelyEqualsName(uiRoot.transform, "FloatMenu").gameObject;
		}
		FloatMenu.transform.position = new Vector3(0f, 0f, TopLayerDepth);

		if (FloatButton == null) {
			FloatButton = U3DUtils.FindChildRecursivelyEqualsName(uiRoot.transform, "FloatButton").gameObject;
		}
		FloatButton.transform.position = new Vector3(0f, 0f, TopLayerDepth);

		// These lookups run even when the fields were assigned in the inspector, so they overwrite
		// those values.
		ActionMenu = U3DUtils.FindChildRecursivelyEqualsName(FloatMenu.transform, "ActionMenu").gameObject;
		MenuFrame = U3DUtils.FindChildRecursivelyEqualsName(ActionMenu.transform, "MenuFrame").gameObject;
		BtnXYRotate = U3DUtils.FindChildRecursivelyEqualsName(ActionMenu.transform, "BtnXYRotate").GetComponent<UIButton>();
		BtnScale = U3DUtils.FindChildRecursivelyEqualsName(ActionMenu.transform, "BtnScale").GetComponent<UIButton>();
		BtnZRotate = U3DUtils.FindChildRecursivelyEqualsName(ActionMenu.transform, "BtnZRotate").GetComponent<UIButton>();
		BtnMove = U3DUtils.FindChildRecursivelyEqualsName(ActionMenu.transform, "BtnMove").GetComponent<UIButton>();
		BtnMidMenu = U3DUtils.FindChildRecursivelyEqualsName(ActionMenu.transform, "BtnMidMenu").GetComponent<UIButton>();
		BtnReset = U3DUtils.FindChildRecursivelyEqualsName(ActionMenu.transform, "BtnReset").GetComponent<UIButton>();

		MidMenu = U3DUtils.FindChildRecursivelyEqualsName(FloatMenu.transform, "MidMenu").gameObject;
		BtnMidMenuClose = U3DUtils.FindChildRecursivelyEqualsName(MidMenu.transform, "BtnMidMenuClose").GetComponent<UIButton>();
		BtnIK = U3DUtils.FindChildRecursivelyEqualsName(MidMenu.transform, "BtnIK").GetComponent<UIButton>();
		BtnToning = U3DUtils.FindChildRecursivelyEqualsName(MidMenu.transform, "BtnToning").GetComponent<UIButton>();
		BtnSetting = U3DUtils.FindChildRecursivelyEqualsName(MidMenu.transform, "BtnSetting").GetComponent<UIButton>();
		BtnMirror = U3DUtils.FindChildRecursivelyEqualsName(MidMenu.transform, "BtnMirror").GetComponent<UIButton>();
		BtnErasure = U3DUtils.FindChildRecursivelyEqualsName(MidMenu.transform, "BtnErasure").GetComponent<UIButton>();
		BtnDelete = U3DUtils.FindChildRecursivelyEqualsName(MidMenu.transform, "BtnDelete").GetComponent<UIButton>();

		IKMenu = U3DUtils.FindChildRecursivelyEqualsName(FloatMenu.transform, "IKMenu").gameObject;
		BtnIKMenuClose = U3DUtils.FindChildRecursivelyEqualsName(IKMenu.transform, "BtnIKMenuClose").GetComponent<UIButton>();
		// The IK depth buttons are looked up under FloatButton, not under IKMenu.
		BtnIKArmDepthUpL = U3DUtils.FindChildRecursivelyEqualsName(FloatButton.transform, "BtnIKArmDepthUpL").GetComponent<UIButton>();
		BtnIKArmDepthUpR = U3DUtils.FindChildRecursivelyEqualsName(FloatButton.transform, "BtnIKArmDepthUpR").GetComponent<UIButton>();
		BtnIKArmDepthDownL = U3DUtils.FindChildRecursivelyEqualsName(FloatButton.transform, "BtnIKArmDepthDownL").GetComponent<UIButton>();
		BtnIKArmDepthDownR = U3DUtils.FindChildRecursivelyEqualsName(FloatButton.transform, "BtnIKArmDepthDownR").GetComponent<UIButton>();
		BtnIKLegDepthUpL = U3DUtils.FindChildRecursivelyEqualsName(FloatButton.transform, "BtnIKLegDepthUpL").GetComponent<UIButton>();
		BtnIKLegDepthUpR = U3DUtils.FindChildRecursivelyEqualsName(FloatButton.transform, "BtnIKLegDepthUpR").GetComponent<UIButton>();
		BtnIKLegDepthDownL = U3DUtils.FindChildRecursivelyEqualsName(FloatButton.transform, "BtnIKLegDepthDownL").GetComponent<UIButton>();
		BtnIKLegDepthDownR = U3DUtils.FindChildRecursivelyEqualsName(FloatButton.transform, "BtnIKLegDepthDownR").GetComponent<UIButton>();

		BackgroundImage = U3DUtils.FindChildRecursivelyEqualsName(BackgroundWindow.transform, "BackgroundImage").GetComponent<UITexture>();
		if(BackgroundImage != null){
			// Background at 1750 and person at 1700 sit behind the models near z 0 and the float
			// menu at -1750.
			BackgroundImage.transform.position = new Vector3(0f, 0f, BackgroundLayerDepth);
			BackgroundImage.transform.localScale = Vector3.one;
		}
		PersonImage = U3DUtils.FindChildRecursivelyEqualsName(BackgroundWindow.transform, "PersonImage").GetComponent<UITexture>();
		if(PersonImage != null){
			PersonImage.transform.position = new Vector3(0f, 0f, PersonLayerDepth);
			PersonImage.transform.localScale = Vector3.one;

			// The person photo pans on a drag and zooms within limits on a pinch; OnGestureDrag,
			// OnGesturePinch and OnGestureDoubleTap forward to this component.
			FingerGestureEvent fingerGestureEvent = Tools.EnsureFingerGestureComponent(PersonImage.gameObject);
			fingerGestureEvent.useDragGesture = true;
			fingerGestureEvent.dragMode = FingerGestureEvent.DragMode.OnlyMove;
			fingerGestureEvent.usePinchScale = true;
			fingerGestureEvent.scaleMotion = FingerGestureEvent.Motion.Limited;
		}
		// Found by name across the whole scene; it is a mesh whose material texture is swapped
		// rather than a UITexture.
		TopImage = U3DUtils.FindGameObjectOfName("TopImage");
		if(TopImage != null){
			TopImage.transform.position = Vector3.zero;
			TopImage.transform.localScale = Vector3.one;
			// 不再需要contact collider
			if(TopImage.collider != null){
				TopImage.collider.enabled = false;
			}
		}

		// mState already starts as NORMAL, so this returns early and sends no state notification.
		SetState(State.NORMAL);

		Reset();

		// Clearing after the loop keeps a later Start from adding the same models again.
		if(preSelectModelList.Count > 0){
			foreach (ModelInfo model in preSelectModelList) {
				AddModel(model);
			}
			preSelectModelList.Clear();
		}
		
		if(PlatformMessageHandler.instance != null){
			// Tells the platform the scene started and what the current full-screen flag is.
			PlatformMessageHandler.instance.CallOnSceneStarted("CombineTryOn");
			PlatformMessageHandler.instance.CallOnFullScreenChanged(mFullScreen);
		}
	}

	protected void OnDestroy()
	{
		// Only the bookkeeping collections are emptied here; loaded resources are not released in
		// this method.
		base.OnDestroy ();
		instance = null;
		mImageDictionary.Clear();
		mLayerList.Clear();
		mLayerDictionary.Clear();
	}

	void Update ()
	{
	}

	void LateUpdate ()
	{
		// Runs after every Update, so any z set by other scripts during the frame is overwritten
		// and layer swaps show on the next render.
		updateTryonObjectsDepth();
	}

	public void Reset()
	{
		// Binds TopImage's parent, creating one if needed, to the person photo so the overlay
		// follows its pan and zoom; then clears selection, images and menus and shows the erasure
		// object, creating it on first use.
		bindToPersonImage(TopImage, true);

		setSelectTryonObject(null);

		HideAllImages();

		HideFloatMenu();

		showErasureObject();
	}

	public void SetControlModel(bool control)
	{
		// Turning control off deselects, which also sets NORMAL state and hides the float menu.
		ControlModel = control;
		if (!control) {
			setSelectTryonObject(null);
		}
	}

	public void StartCaptureScreenshot(string path)
	{
		// Saves a JPG screenshot to path, or to a platform-supplied path when path is empty, and
		// reports success or a failure code.
		StartCoroutine(captureScreenshotCoroutine(path));
	}
	
	private IEnumerator captureScreenshotCoroutine(string path)
    {
		// Deselecting first and waiting a frame keeps the highlight and float menu out of the
		// image; the second wait lets rendering finish before pixels are read.
		if(mSelectTryonObject != null){
			setSelectTryonObject(null);
			yield return new WaitForEndOfFrame();
		}

		yield return new WaitForEndOfFrame();

		// 捕获
		byte [] data = U3DUtils.CaptureScreenshot(TextureFormat.RGB24, U3DUtils.ImageFormat.JPG);
		if(data == null){
			// Failure code 0 means capture failed; code 1 below means the file write failed.
			PlatformMessageHandler.instance.CallOnScreenShotFailed(0);
		}
		else{
			if(string.IsNullOrEmpty(path)){
				// 客户端获取默认路径
				path = PlatformMessageHandler.instance.CallNewScreenshotFile();
			}
			// 写文件
			try{
				LogUtil.Log(LogTag, "captureScreenshot file path=" + path);
				// FileMode.Create overwrites an existing file at the same path.
				using(FileStream fs = System.IO.File.Open(path, FileMode.Create, FileAccess.ReadWrite)){
					fs.Write(data, 0, data.Length);
	            }
				if(PlatformMessageHandler.instance != null){
					PlatformMessageHandler.instance.CallOnScreenShotSucceed(path);
				}
			}
			catch{
				LogUtil.LogWarning(LogTag, "CaptureScreenshot error, save file failed!");
				if(PlatformMessageHandler.instance != null){
					PlatformMessageHandler.instance.CallOnScreenShotFailed(1);
				}
			}
		}
	}

	public void SaveTryonData(int recordId)
	{
		// Builds the scene's JSON record one frame later and hands it to the platform.
		StartCoroutine(saveTryonDataCoroutine(recordId));
	}
	
	private IEnumerator saveTryonDataCoroutine(int recordId)
	{
		// Builds JSON by hand: recordId, one entry per image tag, then modelList; each image entry
		// ends with a comma, which stays valid only because modelList always follows.
		float time = Time.realtimeSinceStartup;
		LogUtil.Log(LogTag, "saveTryonData start: "+recordId);

		yield return new WaitForEndOfFrame();

		StringBuilder sb = new StringBuilder();
		sb.Append("{").Append('\n');
		sb.Append('\"').Append("recordId").Append('\"').Append(':').Append(recordId).Append(',').Append('\n');

		//image
		foreach (ImageInfo image in mImageDictionary.Values) {	
			// needReadRecord = 1 makes onTexture2DLoadFinished restore the saved position and
			// scale when this record is loaded back.
			image.needReadRecord = 1;
			switch (image.tag) {
			case TAG_BACKGROUND_IMAGE:
				image.xPosition = BackgroundImage.transform.localPosition.x;
				image.yPosition = BackgroundImage.transform.localPosition.y;
				// Only the x scale is saved; restoring applies it to every axis, so uniform scale
				// is assumed.
				image.localScale = BackgroundImage.transform.localScale.x;
				break;
			case TAG_PERSON_IMAGE:
				image.xPosition = PersonImage.transform.localPosition.x;
				image.yPosition = PersonImage.transform.localPosition.y;
				image.localScale = PersonImage.transform.localScale.x;
				break;
			case TAG_TOP_IMAGE:
				image.xPosition = TopImage.transform.localPosition.x;
				image.yPosition = TopImage.transform.localPosition.y;
				image.localScale = TopImage.transform.localScale.x;
				break;
			}
			string json = ImageInfo.ToJson(image);
			sb.Append('\"').Append(image.tag).Append('\"').Append(':').Append(json).Append(',').Append('\n');
		}

		//model
		sb.Append('\"').Append("modelList").Append('\"').Append(":[").Append('\n');
		// Counts written models so commas go only between entries, e.g. three models give json1,
		// json2, json3.
		int count = 0;
		foreach (LayerInfo layer in mLayerList) {
			ModelInfo model = layer.model;
			model.needReadRecord = 1;
			// Sized to the part count, e.g. 2 for earrings, so WriteTo can fill slot i for part i.
			model.makeAttributesArray(layer.tryonObjects.Count);
			for(int i=0; i<layer.tryonObjects.Count; i++){
				GameObject tryonObject = layer.tryonObjects[i];
				TryonObjectManager manager = tryonObject.GetComponent<TryonObjectManager>();
				if(manager == null){
					LogUtil.LogWarning(LogTag, tryonObject + " TryonObjectManager is null.");
					// A part without a manager leaves its slot as makeAttributesArray created it.
					continue;
				}
				manager.WriteTo(model, i);
			}
			// Textures are dropped from the model while serializing so they are not written into
			// the JSON, then put back so RemoveModel still frees them.
			Texture2D[] textures = model.texture2DArray;
			model.texture2DArray = null;
			string json = ModelInfo.ToJson(model);
			model.texture2DArray = textures;
			if(count > 0){
				sb.Append(',').Append('\n');
			}
			sb.Append(json);
			count++;
		}
		sb.Append("]").Append('\n');

		sb.Append('}');

		string tryonData = sb.ToString();
		LogUtil.Log(LogTag, "TryonData: \n"+tryonData);
		LogUtil.Log(LogTag, "saveTryonData finished, time="+(Time.realtimeSinceStartup - time));
		if(PlatformMessageHandler.instance != null){
			PlatformMessageHandler.instance.CallOnSaveTryonData(tryonData);
		}
	}

	public void LoadImage(ImageInfo image)
	{
		LogUtil.Log(LogTag, "LoadImage: \n"+image.ToString());

		// 不加载已经加载资源
		LoadTask loadTask = GetLoadTask(image.path);
		if(loadTask != null){
			LogUtil.LogWarning(LogTag, "the image has loaded, return.");
			return;
		}

		// The ImageInfo rides along as load data and comes back in onTexture2DLoadFinished.
		LoadTexture2DFromFile(image.tag, image.path, image);
	}

	public void RemoveImage(string tag)
	{
		LogUtil.Log(LogTag, "RemoveImage: "+tag);

		// Clears and hides the widget for the tag; an unknown tag changes nothing here and has no
		// dictionary entry to remove.
		switch (tag) {
		case TAG_BACKGROUND_IMAGE:
			BackgroundImage.mainTexture = null;
			BackgroundImage.gameObject.SetActive(false);
			break;
		case TAG_PERSON_IMAGE:
			PersonImage.mainTexture = null;
			PersonImage.gameObject.SetActive(false);
			break;
		case TAG_TOP_IMAGE:
			TopImage.renderer.material.mainTexture = null;
			TopImage.gameObject.SetActive(false);
			break;
		}

		// The resource is freed and the platform told only when an image was registered for this
		// tag.
		if (mImageDictionary.ContainsKey(tag)) {
			ImageInfo image = mImageDictionary[tag];
			if(image != null){
				// 释放资源
				DestroyLoadedResource(image.path);
			}
			mImageDictionary.Remove(tag);
			if(PlatformMessageHandler.instance != null){
				PlatformMessageHandler.instance.CallOnImageRemoved(image.tag, image.path);
			}
		}
	}

	public void RemoveAllImages()
	{
		// Removes the three scene images one tag at a time.
		RemoveImage(TAG_BACKGROUND_IMAGE);
		RemoveImage(TAG_PERSON_IMAGE);
		RemoveImage(TAG_TOP_IMAGE);
	}

	public void ShowImage(string tag)
	{
		// Only toggles visibility; texture and dictionary entry are left as they are, and unknown
		// tags are ignored.
		switch (tag) {
		case TAG_BACKGROUND_IMAGE:
			BackgroundImage.gameObject.SetActive(true);
			break;
		case TAG_PERSON_IMAGE:
			PersonImage.gameObject.SetActive(true);
			break;
		case TAG_TOP_IMAGE:
			TopImage.gameObject.SetActive(true);
			break;
		}
	}
	public void HideImage(string tag)
	{
		switch (tag) {
		case TAG_BACKGROUND_IMAGE:
			BackgroundImage.gameObject.SetActive(false);
			break;
		case TAG_PERSON_IMAGE:
			PersonImage.gameObject.SetActive(false);
			break;
		case TAG_TOP_IMAGE:
			TopImage.gameObject.SetActive(false);
			break;
		}
	}
	public void HideAllImages()
	{
		// Hides all three images without freeing textures or dictionary entries.
		BackgroundImage.gameObject.SetActive(false);
		PersonImage.gameObject.SetActive(false);
		TopImage.gameObject.SetActive(false);
	}

	public void SetState(State state)
	{
		LogUtil.Log(LogTag, "SetState: "+state+"; "+mState);

		// Repeated states are ignored so the platform hears only real changes, as the enum name,
		// e.g. "IK".
		if(mState == state){
			return;
		}
		mState = state;

		if(PlatformMessageHandler.instance != null){
			PlatformMessageHandler.instance.CallOnUIStateChanged(state.ToString());
		}
	}

	private void bindToPersonImage(GameObject gameObject, bool attachParent)
	{
		// With attachParent the parent is bound, created empty when missing, so the object's own
		// local transform stays relative to it.
		if(attachParent){
			if(gameObject.transform.parent == null){
				GameObject go = U3DUtils.MakeEmptyGameObject(gameObject.name);
				gameObject.transform.parent = go.transform;
			}
			gameObject = gameObject.transform.parent.gameObject;
		}

		BindToTarget bindToTarget = Tools.EnsureBindToTargetComponent(gameObject);
		bindToTarget.Reset();
		// Follows the person photo's x and y position and x and y local scale at ratio 1, measured
		// against the photo's world scale captured here.
		bindToTarget.bindTarget = PersonImage.transform;
		bindToTarget.targetInitLossyScale = PersonImage.transform.lossyScale;
		bindToTarget.positionOffset = Vector3.zero;
		bindToTarget.bindXPosition = true;
		bindToTarget.bindYPosition = true;
		
		bindToTarget.scaleRadio = Vector3.one;
		bindToTarget.bindToLocalScale = true;
		bindToTarget.bindXScale = true;
		bindToTarget.bindYScale = true;
	}

	private void unbindTarget(GameObject gameObject)
	{
		// Adds the component if missing and resets it.
		BindToTarget bindToTarget = Tools.EnsureBindToTargetComponent(gameObject);
		bindToTarget.Reset();
	}

	protected void ensureErasureObject()
	{
		// Created once from the Resources prefab, placed at ErasureDepth and bound to the person
		// photo directly, without a wrapper parent.
		if (erasureObject == null) {
			erasureObject = GameObject.Instantiate(Resources.Load("Prefabs/ErasureObject")) as GameObject;
			erasureObject.transform.position = new Vector3(0f, 0f, ErasureDepth);
			bindToPersonImage(erasureObject, false);
		}
	}

	protected void showErasureObject()
	{
		ensureErasureObject();

		// The show and hide methods create the object first if needed.
		erasureObject.SetActive(true);
	}
	
	protected void hideErasureObject()
	{
		ensureErasureObject();

		erasureObject.SetActive(false);
	}
	
	public void SetErasureState(string value)
	{
		// Any value other than "EDITOR" or "REMOVE", null included, maps to NORMAL.
		ErasureController.State state = ErasureController.State.NORMAL;
		switch (value) {
		case "EDITOR":
			state = ErasureController.State.EDITOR;
			break;
		case "REMOVE":
			state = ErasureController.State.REMOVE;
			break;
		}
		SetErasureState(state);
	}
	
	public void SetErasureState(ErasureController.State state)
	{
		LogUtil.Log(LogTag, "SetErasureState: "+state);

		ensureErasureObject();
		
		// The state goes to the first ErasureController in the object or its children; the
		// platform is notified even when none is found.
		ErasureController erasureController = erasureObject.GetComponentInChildren<ErasureController>();
		if (erasureController != null) {
			erasureController.state = state;
		}

		if (PlatformMessageHandler.instance != null) {
			PlatformMessageHandler.instance.CallOnErasureStateChanged(state.ToString());
		}
	}

	public void SetErasureBrushSize(float size)
	{
		LogUtil.Log(LogTag, "SetErasureBrushSize: "+size);
		
		ensureErasureObject ();
		
		ErasureController erasureController = erasureObject.GetComponentInChildren<ErasureController>();
		if (erasureController != null) {
			// Sets the raw brush size on the erasure controller, skipped when none is found.
			erasureController.brushSize = size;
		}
	}

	public void SetErasureBrushSizeByPercent(float percent)
	{
		LogUtil.Log(LogTag, "SetErasureBrushSizeByPercent: "+percent);

		// Piecewise linear map from a 0 to 100 percent to a brush size: 0 gives 0.05, 25 gives
		// 0.075, 50 gives 0.1, 75 gives 0.15, 100 gives 0.2; 150 clamps to 100 and gives 0.2.
		percent = Mathf.Clamp(percent, 0f, 100f);
		float brushSizeRadio;
		if (percent >= 50) {
			brushSizeRadio = 0.1f + (percent-50)/50f * 0.1f; // [0.1f - 0.2f]
		}
		else {
			brushSizeRadio = 0.05f + percent/50f * (0.1f-0.05f); // [0.05f - 0.1f)
		}
		SetErasureBrushSize(brushSizeRadio);

		if (PlatformMessageHandler.instance != null) {
			// Reports the clamped percent, not the raw argument.
			PlatformMessageHandler.instance.CallOnErasureBrushSizeChanged(percent);
		}
	}

	public void AddModel(ModelInfo model)
	{
		LogUtil.Log(LogTag, "AddModel: \n"+model.ToString());
		
		// 不加载已经加载资源
		if(mLayerDictionary.ContainsKey(model.id)){
			LogUtil.LogWarning(LogTag, "the model has loaded, return.");
			return;
		}
		
		// loadTag is stored on the model so onTryonObjectLoadFinished later knows to take the add
		// branch.
		model.loadTag = TAG_ADD_MODEL;
		// Three entry points: load the bundle first; or, if loaded, start the texture chain at
		// index 0; or, with no textures, finish at once.
		if(GetLoadedAssetBundle(model.path) == null){
			LoadAssetBundleFromCacheOrDownload(TAG_ADD_MODEL, "file", model.path, model.filemtime, model);
		}
		else if(model.texturePath != null && model.texturePath.Length > 0){
			model.textureLoadIndex = 0;
			LoadTexture2DFromFile(TAG_TEXTURE_IMAGE, model.texturePath[model.textureLoadIndex], model);
		}
		else{
			onModelLoadFinished(model);
		}
	}

	public void RemoveAllModels()
	{
		LogUtil.Log(LogTag, "RemoveAllModels...");
		
		// Always removes index 0, because RemoveModel takes the layer out of mLayerList and a
		// foreach over it would fail.
		while (mLayerList.Count > 0) {
			this.RemoveModel(mLayerList[0].model.id);
		}

		// 强制清除assetBundle
		DestroyAllLoadedAssetBundle();
	}

	public void RemoveModel(string id)
	{
		LogUtil.Log(LogTag, "RemoveModel: "+id);
		
		if(!mLayerDictionary.ContainsKey(id)){
			LogUtil.LogWarning(LogTag, "not found the model, return.");
			return;
		}

		LayerInfo layer = mLayerDictionary[id];
		// Deselecting first resets state and menus while the selected part still exists.
		if(layer.tryonObjects.Contains(mSelectTryonObject)){
			setSelectTryonObject(null);
		}

		// Texture resources are freed by path only when the textures were actually loaded.
		if(layer.model.texture2DArray != null){
			foreach (string texturePath in layer.model.texturePath) {
				// 释放资源
				DestroyLoadedResource(texturePath);
			}
		}
		foreach (GameObject tryonObject in layer.tryonObjects) {
			// The parts are destroyed through U3DUtils.DestroyInRoot, given each part's transform.
			U3DUtils.DestroyInRoot(tryonObject.transform);
		}
		layer.tryonObjects.Clear();
		mLayerList.Remove(layer);
		mLayerDictionary.Remove(id);

		if(PlatformMessageHandler.instance != null){
			PlatformMessageHandler.instance.CallOnModelRemoved(id);
		}

		// Frees assets that nothing references any more after the parts are gone.
		Resources.UnloadUnusedAssets();
	}

	public void RemoveModel(GameObject tryonObject)
	{
		LogUtil.Log(LogTag, "RemoveModel: "+tryonObject);
		
		// Looks up the model id through the part's manager; a part without a manager is ignored.
		TryonObjectManager tryonObjectManager = tryonObject.GetComponent<TryonObjectManager>();
		if(tryonObjectManager == null){
			LogUtil.Log(LogTag, "not found the model, return.");
			return;
		}
		RemoveModel(tryonObjectManager.id);
	}

	public void HideOrRemoveSelectedModle() {
		// Does nothing without a selection.
		if(mSelectTryonObject == null){
			return;
		}
		hideOrRemoveModle(mSelectTryonObject);
	}

	private void hideOrRemoveModle(GameObject tryonObject) {
		LogUtil.Log(LogTag, "RemoveModel: "+tryonObject);

		// The part is hidden before any check, so it stays hidden even when a check below returns
		// early.
		tryonObject.SetActive(false);

		TryonObjectManager tryonObjectManager = tryonObject.GetComponent<TryonObjectManager>();
		if(tryonObjectManager == null){
			LogUtil.Log(LogTag, "not found the model, return.");
			return;
		}

		if(!mLayerDictionary.ContainsKey(tryonObjectManager.id)){
			LogUtil.LogWarning(LogTag, "not found the model, return.");
			return;
		}

		LayerInfo layer = mLayerDictionary[tryonObjectManager.id];

		// 只要还有可见的部分，就只取消选中
		bool isAllHide = true;
		foreach (GameObject item in layer.tryonObjects) {
			if(item.activeSelf){
				isAllHide = false;
				break;
			}
		}
		if(isAllHide){
			RemoveModel(tryonObjectManager.id);
		}
		else{
			setSelectTryonObject(null);
		}
	}

	public void ReplaceModel(ModelInfo model, string replaceId)
	{
		LogUtil.Log(LogTag, "ReplaceModel: replaceId="+replaceId+'\n'+model.ToString());

		// replacePath不能与新加载资源相同
		if(model.id.Equals(replaceId)){
			LogUtil.LogWarning(LogTag, "can't replace equals id model.");
			return;
		}

		model.replaceId = replaceId;

		// If the id to replace is not registered, the call falls back to a plain add.
		if(mLayerDictionary.ContainsKey(replaceId)){
			model.loadTag = TAG_REPLACE_MODEL;
			if(GetLoadedAssetBundle(model.path) == null){
				LoadAssetBundleFromCacheOrDownload(TAG_REPLACE_MODEL, "file", model.path, model.filemtime, model);
			}
			else if(model.texturePath != null && model.texturePath.Length > 0){
				model.textureLoadIndex = 0;
				LoadTexture2DFromFile(TAG_TEXTURE_IMAGE, model.texturePath[model.textureLoadIndex], model);
			}
			else{
				onModelLoadFinished(model);
			}
		}
		else{
			LogUtil.LogWarning(LogTag, "not found the replace model, use tag ADD_MODEL");

			model.loadTag = TAG_ADD_MODEL;
			if(GetLoadedAssetBundle(model.path) == null){
				LoadAssetBundleFromCacheOrDownload(TAG_ADD_MODEL, "file", model.path, model.filemtime, model);
			}
			else if(model.texturePath != null && model.texturePath.Length > 0){
				model.textureLoadIndex = 0;
				LoadTexture2DFromFile(TAG_TEXTURE_IMAGE, model.texturePath[model.textureLoadIndex], model);
			}
			else{
				onModelLoadFinished(model);
			}
		}
	}

	public void InterchangeModelLayer(string id1, string id2)
	{
		LogUtil.Log(LogTag, "InterchangeModelLayer: "+id1+"; "+id2);
		
		LayerInfo layer1 = mLayerDictionary.ContainsKey(id1) ? mLayerDictionary[id1] : null;
		LayerInfo layer2 = mLayerDictionary.ContainsKey(id2) ? mLayerDictionary[id2] : null;
		if(layer1 == null || layer2 == null){
			LogUtil.LogWarning(LogTag, "not found the model, return.");
			return;
		}
		
		// Only the layer numbers are swapped, e.g. layers 2 and 5 become 5 and 2; mLayerList order
		// stays, and depth follows on the next LateUpdate.
		int layer = layer1.model.layer;
		layer1.model.layer = layer2.model.layer;
		layer2.model.layer = layer;

		if(PlatformMessageHandler.instance != null){
			PlatformMessageHandler.instance.CallOnModelLayerChanged(layer1.model.id, layer1.model.layer);
			PlatformMessageHandler.instance.CallOnModelLayerChanged(layer2.model.id, layer2.model.layer);
		}
	}

	public void UpdateModelData(string id,ModelInfo model)
	{
		if(!mLayerDictionary.ContainsKey(id)){
			LogUtil.LogWarning(LogTag, "not found the model, return.");
			return;
		}
		
		LogUtil.Log(LogTag, "UpdateModelData: \n"+model.ToLogString());
		
		LayerInfo layer = mLayerDictionary[id];
		// Applies the model's data to each part by index; the stored layer.model object is not
		// replaced.
		for(int i=0; i<layer.tryonObjects.Count; i++){
			GameObject tryonObject = layer.tryonObjects[i];
			TryonObjectManager manager = Tools.EnsureTryonObjectManagerComponent(tryonObject);
			
			manager.ReadFrom(model, i);
		}
	}

	public void SetSelectModel(string id)
	{
		LogUtil.Log(LogTag, "SetSelectModel: "+id);
		
		if(!mLayerDictionary.ContainsKey(id)){
			LogUtil.LogWarning(LogTag, "not found the model, return.");
			return;
		}

		// All parts are made visible before the first part is selected.
		SetModelVisible(id, true);
		
		GameObject tryonObject = mLayerDictionary[id].tryonObjects[0];
		setSelectTryonObject(tryonObject);
	}

	private void setSelectTryonObject(GameObject tryonObject)
	{
		// Selecting a part: skip a repeat, enter ACTION, unhighlight the old part, show the menu,
		// highlight the new part at alpha 0.3 and report its id. Clearing: enter NORMAL, hide
		// menus, unhighlight and report an empty id.
		if(tryonObject != null){
			if(mSelectTryonObject == tryonObject){
				return;
			}

			LogUtil.Log(LogTag, "setSelectTryonObject: "+tryonObject+"; "+tryonObject.layer);
			
			SetState(State.ACTION);
			
			if(mSelectTryonObject != null){
				TryonObjectManager tryonObjectManager1 = Tools.EnsureTryonObjectManagerComponent(mSelectTryonObject);
				tryonObjectManager1.SetImageAlphaAmount(0f);
			}
			
			mSelectTryonObject = tryonObject;
			
			ShowFloatMenu(tryonObject);

			TryonObjectManager tryonObjectManager = Tools.EnsureTryonObjectManagerComponent(mSelectTryonObject);
			tryonObjectManager.SetImageAlphaAmount(0.3f);
		
			if(PlatformMessageHandler.instance != null){
				PlatformMessageHandler.instance.CallOnSelectedModelChanged(tryonObjectManager.id);
			}
		}
		else{
			// Clearing when nothing is selected does nothing, not even a state change.
			if(mSelectTryonObject == null){
				return;
			}
			
			SetState(State.NORMAL);
			
			HideFloatMenu();
			
			TryonObjectManager tryonObjectManager = Tools.EnsureTryonObjectManagerComponent(mSelectTryonObject);
			tryonObjectManager.SetImageAlphaAmount(0f);

			mSelectTryonObject = null;
			
			if(PlatformMessageHandler.instance != null){
				PlatformMessageHandler.instance.CallOnSelectedModelChanged(string.Empty);
			}
		}
	}

	public void SetModelVisible(string id, bool visible)
	{
		if(!mLayerDictionary.ContainsKey(id)){
			LogUtil.LogWarning(LogTag, "not found the model, return.");
			return;
		}
		
		LayerInfo layer = mLayerDictionary[id];
		// Applies to every part of the model and reports the new visibility.
		foreach (GameObject tryonObject in layer.tryonObjects) {
			tryonObject.SetActive(visible);
		}

		if(PlatformMessageHandler.instance != null){
			PlatformMessageHandler.instance.CallOnModelVisibleChanged(id, visible);
		}
	}

	public void ResetSelectedTryonObjectTransform()
	{
		if(mSelectTryonObject == null){
			return;
		}

		TryonObjectManager tryonObjectManager = Tools.EnsureTryonObjectManagerComponent(mSelectTryonObject);
		// Resets all parts of the selected model, not only the selected one, and makes hidden
		// parts visible again.
		if(!mLayerDictionary.ContainsKey(tryonObjectManager.id)){
			LogUtil.LogWarning(LogTag, "not found the model, return.");
			return;
		}

		LayerInfo layer = mLayerDictionary[tryonObjectManager.id];
		foreach (GameObject tryonObject in layer.tryonObjects) {
			tryonObject.SetActive(true);

			tryonObjectManager = Tools.EnsureTryonObjectManagerComponent(tryonObject);
			tryonObjectManager.Reset();
		}
	}
	
	public void MirrorSelectedTryonObject()
	{
		if(mSelectTryonObject == null){
			return;
		}
		
		// Turns the selected part half a turn about its local y axis; a second call restores it.
		mSelectTryonObject.transform.Rotate(0f, 180f, 0f, Space.Self);
	}

	public void ChangeSelectedTryonObjectState(string state)
	{
		LogUtil.Log(LogTag, "ChangeSelectedTryonObjectState: "+state+"; "+mSelectTryonObject+"; "+mState);
		
		// The string is compared with enum names, so "IK" while in IK does nothing; otherwise the
		// current mode is closed with the selection kept, then the requested mode opened.
		if(state == null){
			return;
		}
		if(state.Equals(mState.ToString())){
			return;
		}
		
		// The Close methods leave mState alone, so the state changes only when the requested mode
		// is opened.
		switch (mState) {
		case State.ACTION:
			break;
		case State.IK:
			CloseSelectedTryonObjectIK(false);
			break;
		case State.ERASURE:
			CloseSelectedTryonObjectErasure(false);
			break;
		case State.TONING:
			CloseSelectedTryonObjectToning(false);
			break;
		case State.SETTING:
			CloseSelectedTryonObjectSetting(false);
			break;
		case State.XYROTATE:
			break;
		}
		switch (state) {
		case "NORMAL":
			// Unknown strings close the current mode but open none, leaving mState unchanged.
			setSelectTryonObject(null);
			break;
		case "ACTION":
			// "ACTION" with no selection does nothing further.
			if(mSelectTryonObject == null){
				break;
			}
			SetState(State.ACTION);
			TryonObjectManager tryonObjectManager1 = Tools.EnsureTryonObjectManagerComponent(mSelectTryonObject);
			tryonObjectManager1.SetImageAlphaAmount(0.3f);
			break;
		case "IK":
			OpenSelectedTryonObjectIK();
			break;
		case "ERASURE":
			OpenSelectedTryonObjectErasure();
			break;
		case "TONING":
			OpenSelectedTryonObjectToning();
			break;
		case "SETTING":
			OpenSelectedTryonObjectSetting();
			break;
		case "XYROTATE":
			break;
		}
	}
	
	public void OpenSelectedTryonObjectIK()
	{
		if(mSelectTryonObject == null){
			return;
		}
		
		// Highlights the part, switches it to IK mode, enters IK state and shows the IK menu
		// inside the float menu.
		TryonObjectManager tryonObjectManager = Tools.EnsureTryonObjectManagerComponent(mSelectTryonObject);

		tryonObjectManager.SetImageAlphaAmount(0.3f);
		tryonObjectManager.OpenIK();

		SetState(State.IK);
		
		ShowIKMenu(tryonObjectManager.type);
	}

	public void CloseSelectedTryonObjectIK(bool resetSelectTryonObject)
	{
		if(mSelectTryonObject == null){
			return;
		}
		
		TryonObjectManager tryonObjectManager = Tools.EnsureTryonObjectManagerComponent(mSelectTryonObject);

		// Turns off IK and hides its menu; only with resetSelectTryonObject does it deselect and
		// return to NORMAL.
		tryonObjectManager.CloseIK();

		HideIKMenu();

		if(resetSelectTryonObject){
			setSelectTryonObject(null);
		}
	}

	private void changeSelectedTryonObjectLeftArmIKDepth()
	{
		// Up and down buttons for a limb both call the same method, see OnGestureTap; the
		// direction is not passed in.
		if(mSelectTryonObject == null){
			return;
		}
		
		TryonObjectManager tryonObjectManager = Tools.EnsureTryonObjectManagerComponent(mSelectTryonObject);
		tryonObjectManager.ChangeLeftArmIKDepth();
	}

	private void changeSelectedTryonObjectRightArmIKDepth()
	{
		if(mSelectTryonObject == null){
			return;
		}
		
		TryonObjectManager tryonObjectManager = Tools.EnsureTryonObjectManagerComponent(mSelectTryonObject);
		tryonObjectManager.ChangeRightArmIKDepth();
	}

	private void changeSelectedTryonObjectLeftLegIKDepth()
	{
		if(mSelectTryonObject == null){
			return;
		}
		
		TryonObjectManager tryonObjectManager = Tools.EnsureTryonObjectManagerComponent(mSelectTryonObject);
		tryonObjectManager.ChangeLeftLegIKDepth();
	}

	private void changeSelectedTryonObjectRightLegIKDepth()
	{
		if(mSelectTryonObject == null){
			return;
		}
		
		TryonObjectManager tryonObjectManager = Tools.EnsureTryonObjectManagerComponent(mSelectTryonObject);
		tryonObjectManager.ChangeRightLegIKDepth();
	}

	public void OpenSelectedTryonObjectToning()
	{
		if(mSelectTryonObject == null){
			return;
		}
		
		// Toning shows no highlight and hides the float menu.
		SetState(State.TONING);
		
		TryonObjectManager tryonObjectManager = Tools.EnsureTryonObjectManagerComponent(mSelectTryonObject);

		tryonObjectManager.SetImageAlphaAmount(0f);
		
		HideFloatMenu();
	}

	public void CloseSelectedTryonObjectToning(bool resetSelectTryonObject)
	{
		if(mSelectTryonObject == null){
			return;
		}
		
		// Closing toning does nothing else; with false it leaves state and selection as they are.
		if(resetSelectTryonObject){
			setSelectTryonObject(null);
		}
	}

	public void OpenSelectedTryonObjectSetting()
	{
		if(mSelectTryonObject == null){
			return;
		}
		
		TryonObjectManager tryonObjectManager = Tools.EnsureTryonObjectManagerComponent(mSelectTryonObject);

		tryonObjectManager.SetImageAlphaAmount(0.3f);
		// These 14 accessory types are refused, logged and left in the current state, after the
		// highlight has already been set.
		switch (tryonObjectManager.type) {
		case Config.Type_Bag_Back:
		case Config.Type_Bag_Cross:
		case Config.Type_Bag_Shoulder:
		case Config.Type_Bag_Hand:
		case Config.Type_Earring:
		case Config.Type_Headwear:
		case Config.Type_Ring:
		case Config.Type_Wristlet:
		case Config.Type_Caps:
		case Config.Type_Periwig:
		case Config.Type_Glasses:
		case Config.Type_Watch:
		case Config.Type_Necklace:
		case Config.Type_TravelCase:
			LogUtil.LogWarning(LogTag, mSelectTryonObject+" type is "+tryonObjectManager.type+" can't open Setting.");
			return;
		}

		SetState(State.SETTING);
		
		HideFloatMenu();
	}

	public void CloseSelectedTryonObjectSetting(bool resetSelectTryonObject)
	{
		if(mSelectTryonObject == null){
			return;
		}

		// Only deselects when asked; otherwise nothing changes.
		if(resetSelectTryonObject){
			setSelectTryonObject(null);
		}
	}

	public void OpenSelectedTryonObjectErasure()
	{
		// Erasure needs a selection, because the manager is taken from the selected object.
		if(mSelectTryonObject == null){
			return;
		}

		// Erasure keeps the highlight, hides the float menu and puts the erasure controller into
		// EDITOR.
		SetState(State.ERASURE);
		
		TryonObjectManager tryonObjectManager = Tools.EnsureTryonObjectManagerComponent(mSelectTryonObject);
		tryonObjectManager.SetImageAlphaAmount(0.3f);

		HideFloatMenu();

		SetErasureState(ErasureController.State.EDITOR);
	}

	public void CloseSelectedTryonObjectErasure(bool resetSelectTryonObject)
	{
		// Runs with or without a selection and returns the erasure controller to NORMAL.
		SetErasureState(ErasureController.State.NORMAL);

		if(resetSelectTryonObject){
			setSelectTryonObject(null);
		}
	}

	public void OnekeyTieClothes()
	{
		if(mSelectTryonObject == null){
			return;
		}

		LogUtil.Log(LogTag, "OnekeyTieClothes");

		TryonObjectManager tryonObjectManager = Tools.EnsureTryonObjectManagerComponent(mSelectTryonObject);
		ModelInfo inModel = findModelInLayerList(mSelectTryonObject);

		// The selected model's waist and nates widths go to 0 percent before any layer swap.
		tryonObjectManager.SetWaistWidthPercentValue(0);
		tryonObjectManager.SetNatesWidthPercentValue(0);
		
		// Only the first layer of long or short trousers that lies below the selected model is
		// swapped with it, and the method then stops. The selected model must be found in
		// mLayerList.
		foreach (LayerInfo layer in mLayerList) {
			int type = layer.model.type;
			switch (type) {
			case Config.Type_Trousers_Long:
			case Config.Type_Trousers_Short:
				// Layers are checked in mLayerList order, not by distance; e.g. a top at layer 4
				// with trousers at layer 2 swaps so the top is 2 and the trousers 4.
				if(inModel.layer > layer.model.layer){
					InterchangeModelLayer(inModel.id, layer.model.id);
					return;
				}
				break;
			}
		}
	}

	private ModelInfo findModelInLayerList(GameObject gameObject) {
		// Linear search over every part of every model; null when the object is not found.
		foreach (LayerInfo layer in mLayerList) {
			foreach (GameObject item in layer.tryonObjects) {
				if (item == gameObject) {
					return layer.model;
				}
			}
		}
		return null;
	}

	public void CallBackSelectedTryonObjectAttribute(string attr)
	{
		if(mSelectTryonObject == null){
			return;
		}
		LogUtil.Log(LogTag, "CallBackSelectedTryonObjectAttribute: "+attr);
		
		TryonObjectManager tryonObjectManager = Tools.EnsureTryonObjectManagerComponent(mSelectTryonObject);
		// Forwards the request to the selected part's manager.
		tryonObjectManager.NotifyTryonObjectAttribute(attr);
	}

	public void SetSelectedTryonObjectAttribute(string attr, float percent)
	{
		if(mSelectTryonObject == null){
			return;
		}
		LogUtil.Log(LogTag, "SetSelectedTryonObjectAttribute: "+attr+"; "+percent);
		
		TryonObjectManager tryonObjectManager = Tools.EnsureTryonObjectManagerComponent(mSelectTryonObject);
		// Forwards the percent to the selected part's manager.
		tryonObjectManager.SetAttributePercentValue(attr, percent);
	}
	
	public void ShowFloatMenu(GameObject tryonObject)
	{
		// The argument is only checked for null; the menu is shown without reference to the part.
		if(FloatMenu == null || tryonObject == null){
			return;
		}

		FloatMenu.SetActive(true);
	}
	
	public void HideFloatMenu()
	{
		// The mid and IK menus are hidden even when FloatMenu is null.
		HideMidMenu();
		HideIKMenu();
		
		if(FloatMenu == null){
			return;
		}

		FloatMenu.SetActive(false);
	}
	
	public void ShowActionMenu(int type)
	{
		if(ActionMenu == null){
			return;
		}

		ActionMenu.SetActive(true);
	}
	
	public void HideActionMenu()
	{
		if(ActionMenu == null){
			return;
		}

		ActionMenu.SetActive(false);
	}
	
	public void ShowMidMenu(int type)
	{
		if(MidMenu == null){
			return;
		}
		
		// The mid menu and the button that opens it are shown alternately, never together.
		MidMenu.SetActive(true);
		BtnMidMenu.gameObject.SetActive(false);
	}
	
	public void HideMidMenu()
	{
		if(MidMenu == null){
			return;
		}
		
		MidMenu.SetActive(false);
		BtnMidMenu.gameObject.SetActive(true);
	}
	
	public void ShowIKMenu(int type)
	{
		if(IKMenu == null){
			return;
		}
		
		IKMenu.SetActive(true);
	}
	
	public void HideIKMenu()
	{
		if(IKMenu == null){
			return;
		}
		
		IKMenu.SetActive(false);
	}

	private bool isLayerNumExist(bool isClothes, int layerNum)
	{
		// Clothes and non-clothes models are numbered separately, so the same number can exist
		// once in each group.
		foreach (LayerInfo layer in mLayerList) {
			if(Config.IsClothesType(layer.model.type) == isClothes && layer.model.layer == layerNum){
				return true;
			}
		}
		return false;
	}

	private int getNextLayer(bool isClothes)
	{
		// Next layer is the group's highest number plus 1; e.g. clothes at 0, 2 and 5 give 6, gaps
		// are not reused, and an empty group gives 0.
		int layerNum = -1;
		foreach (LayerInfo layer in mLayerList) {
			if(Config.IsClothesType(layer.model.type) != isClothes)
				continue;
			
			int layer1 = layer.model.layer;
			if(layer1 > layerNum){
				layerNum = layer1;
			}
		}
		layerNum++;
		
		LogUtil.Log(LogTag, "getNextLayer="+layerNum+"; isClothes="+isClothes);
		return layerNum;
	}

	private void updateTryonObjectsDepth()
	{
		foreach (LayerInfo layer in mLayerList) {
					
			// Depth and render queue come from the layer alone, e.g. layer 3 gives z = -3 and
			// queue default + 30; clothes and non-clothes with the same number get the same
			// values.
			float depth = ModelDepthOffset * layer.model.layer;
			foreach (GameObject tryonObject in layer.tryonObjects) {
				Vector3 pos = tryonObject.transform.position;
				tryonObject.transform.position = new Vector3(pos.x, pos.y, depth);
				int renderQueue = SetRenderQueue.DefaultRenderQueue + layer.model.layer * 10;
				// Children get the same render queue too.
				Tools.EnsureSetRenderQueueComponent(tryonObject).includeChildrens = true;
				Tools.EnsureSetRenderQueueComponent(tryonObject).renderQueue = renderQueue;
			}
		}

		updateTopImageDepth();
	}

	private void updateTopImageDepth()
	{
		// Only top-clothes layers above 0 raise maxLayer, because it starts at 0.
		LayerInfo topLayer = null;
		int maxLayer = 0;
		foreach (LayerInfo layer in mLayerList) {
			if(!Config.IsTopClothesType(layer.model.type))
				continue;
			if(layer.model.layer > maxLayer){
				topLayer = layer;
				maxLayer = layer.model.layer;
			}
		}
		
		// The overlay sits 0.05 in front of the highest top-clothes layer with the same queue,
		// e.g. layer 4 gives z = -4.05 and queue default + 40; with none it gets -0.05.
		float depth = ModelDepthOffset * maxLayer - 0.05f;
		TopImage.transform.position = new Vector3(TopImage.transform.position.x, TopImage.transform.position.y, depth);
		int renderQueue = SetRenderQueue.DefaultRenderQueue + maxLayer * 10;
		Tools.EnsureSetRenderQueueComponent(TopImage).includeChildrens = true;
		Tools.EnsureSetRenderQueueComponent(TopImage).renderQueue = renderQueue;
	}
	
	protected override void onAssetBundleLoadFinished(string tag, string url, AssetBundle assetBundle, object data)
	{
		// data is the ModelInfo passed to the loader; add and replace continue the same way here,
		// because the branch is chosen later from model.loadTag.
		ModelInfo model = data as ModelInfo;

		if(model.texturePath != null && model.texturePath.Length > 0){
			model.textureLoadIndex = 0;
			LoadTexture2DFromFile(TAG_TEXTURE_IMAGE, model.texturePath[model.textureLoadIndex], model);
		}
		else{
			onModelLoadFinished(model);
		}
	}
	
	protected override void onTexture2DLoadFinished(string tag, string url, Texture2D texture2D, object data)
	{
		// Handles two kinds of load: model textures, chained one path at a time, and scene images
		// placed into their widgets.
		int width = texture2D.width;
		int height = texture2D.height;
		LogUtil.Log(tag, "onTexture2DLoadFinished: "+tag+"; "+url+"; "+width + "x" + height);
		
		if(tag.Equals(TAG_TEXTURE_IMAGE)){
			ModelInfo model = data as ModelInfo;

			// E.g. with three paths, indices 0, 1 and 2 are filled in turn; when the index reaches
			// 3 it equals the length and the model is finished.
			model.EnsureTexture2D(model.textureLoadIndex, texture2D);

			model.textureLoadIndex++;
			if(model.textureLoadIndex < model.texturePath.Length){
				LoadTexture2DFromFile(TAG_TEXTURE_IMAGE, model.texturePath[model.textureLoadIndex], model);
			}
			else{
				onModelLoadFinished(model);
			}
			return;
		}

		int maxWidth = UIWindow.width;
		int maxHeight = UIWindow.height;
		
		// Fits the image to the window height and never enlarges it, e.g. 1000x2560 into a
		// 1280-tall window gives ratio 0.5 and 500x1280, while 600x800 keeps ratio 1.
		float ratio = (float)maxHeight / height; // 注意宽高方向取比值方式
		if(ratio > 1f){
			ratio = 1f;
		}
		int uWidth = (int)(width * ratio);
		int uHeight = (int)(height * ratio);
		LogUtil.Log(LogTag, "compute image size "+uWidth+"x"+uHeight);

		ImageInfo image = null;
		if(data != null){
			//load from json need params(xPosition, yPosition, localScale)
			image = data as ImageInfo;
		}
		if(image  != null){
			// An older image under the same tag has its resource freed before the new one is
			// registered.
			if(mImageDictionary.ContainsKey(image.tag)){
				ImageInfo image1 = mImageDictionary[image.tag];
				// 释放资源
				DestroyLoadedResource(image1.path);
				
				mImageDictionary.Remove(image.tag);
			}
			mImageDictionary.Add(image.tag, image);
		}

		UITexture imageTexture = null;
		// Background and person photos share the UITexture path below; the top overlay is a mesh
		// and is handled here.
		switch (tag) {
		case TAG_BACKGROUND_IMAGE: // 背景照片
			imageTexture = BackgroundImage;
			break;
		case TAG_PERSON_IMAGE: // 试衣照片
			imageTexture = PersonImage;
			break;
		case TAG_TOP_IMAGE: // 顶层图片
			TopImage.transform.localPosition= Vector3.zero;						
			TopImage.transform.localRotation = Quaternion.Euler(Vector3.zero);						
			TopImage.transform.localScale = Vector3.one;
			//针对mesh的更换材质，所以这里没用BackgroudWindow
			TopImage.renderer.material.color = Color.white;
			TopImage.renderer.material.mainTexture = texture2D;
			TopImage.gameObject.SetActive(true);
			// Only images from a saved record, with needReadRecord = 1, get their saved position
			// and scale back.
			if (image != null && image.needReadRecord == 1) {

				float xPos = Convert.ToSingle(image.xPosition);
				float yPos = Convert.ToSingle(image.yPosition);
				TopImage.transform.localPosition = new Vector3 (xPos, yPos, 0f);
				float scale = Convert.ToSingle(image.localScale);
				TopImage.transform.localScale = Vector3.one * scale;
			}
			// Called here because the local position reset above moved the overlay's z.
			updateTopImageDepth();
		
			break;
		}

		if(imageTexture != null){
			// Background and person images are re-centred and unscaled, unless restored from a
			// record, but keep their own z depth.
			imageTexture.transform.localPosition= new Vector3(0, 0, imageTexture.transform.localPosition.z);						
			imageTexture.transform.localRotation = Quaternion.Euler(Vector3.zero);						
			imageTexture.transform.localScale = Vector3.one;
			if (image != null && image.needReadRecord == 1) {
				imageTexture.transform.localPosition = new Vector3(Convert.ToSingle(image.xPosition), Convert.ToSingle(image.yPosition), imageTexture.transform.localPosition.z);
				imageTexture.transform.localScale = Vector3.one * Convert.ToSingle(image.localScale);
			}

			imageTexture.mainTexture = texture2D;
			// Gives the widget the fitted size computed above.
			imageTexture.SetDimensions(uWidth, uHeight);
			imageTexture.gameObject.SetActive(true);
		}

		if(PlatformMessageHandler.instance != null){
			PlatformMessageHandler.instance.CallOnImageLoadFinished(tag, url);
		}
	}
	
	protected virtual void onModelLoadFinished(ModelInfo model)
	{
		// Uses the bundle already loaded for the model's path and the prefab named after the
		// path's base name.
		AssetBundle assetBundle = GetLoadedAssetBundle(model.path);

		GameObject[] tryonObjects;

		string basename = Tools.findBaseName(model.path);

		// Earrings are built as two objects, named with "-left" and "-right". If a side-specific
		// prefab is missing from the bundle, the base prefab is used for that side.
		if(model.type == Config.Type_Earring){
			string prefabName1 = basename+"-left";
			UnityEngine.Object prefab1 = assetBundle.Load(prefabName1, typeof(GameObject));
			if(prefab1 == null){
				prefab1 = assetBundle.Load(basename, typeof(GameObject));
			}
			LogUtil.Log(LogTag, "find leftObj: " + prefab1);
			GameObject tryonObject1 = GameObject.Instantiate(prefab1) as GameObject;
			tryonObject1.name = prefabName1;

			string prefabName2 = basename+"-right";
			UnityEngine.Object prefab2 = assetBundle.Load(prefabName2, typeof(GameObject));
			if(prefab2 == null){
				prefab2 = assetBundle.Load(basename, typeof(GameObject));
			}
			LogUtil.Log(LogTag, "find rightObj: " + prefab2);
			GameObject tryonObject2 = GameObject.Instantiate(prefab2) as GameObject;
			tryonObject2.name = prefabName2;
			tryonObjects = new GameObject[2] {tryonObject1, tryonObject2};
		}
		else{
			UnityEngine.Object prefab = assetBundle.Load(basename, typeof(GameObject));
			GameObject tryonObject = GameObject.Instantiate(prefab) as GameObject;
			tryonObject.name = basename;
			tryonObjects = new GameObject[] {tryonObject};
		}

		// Hands on the loaded textures so part n gets texture n.
		onTryonObjectLoadFinished(model.loadTag, model, tryonObjects, model.texture2DArray);
	}
	
	protected virtual void onTryonObjectLoadFinished(string tag, ModelInfo model, GameObject[] tryonObjects, Texture[] textures)
	{
		// Sets up each part, applies add or replace placement, then registers the model at the end
		// of mLayerList.
		bool isClothes = Config.IsClothesType(model.type);
		LogUtil.Log(LogTag, "onTryonObjectLoadFinished: "+tag+"; "+model.id+"; "+model.type+"; "+tryonObjects.Length+"; "+isClothes);
		int n = 0;
		foreach (GameObject tryonObject in tryonObjects) {
			// Tag and layer mark parts as models, sorted into clothes and other by type.
			tryonObject.tag = "Model";
			if(isClothes){
				U3DUtils.SetLayerRecursively(tryonObject.transform, "ModelClothes");
			}
			else{
				U3DUtils.SetLayerRecursively(tryonObject.transform, "ModelOther");
			}
			
			Tools.EnsureTryonObjectComponents(tryonObject);
			
			TryonObjectManager tryonObjectManager = Tools.EnsureTryonObjectManagerComponent(tryonObject);
			tryonObjectManager.tryonObject = tryonObject;
			if(textures != null && textures.Length > n){
				tryonObjectManager.imageTexture = textures[n];
			}
			tryonObjectManager.id = model.id;
			tryonObjectManager.type = model.type;

			// 动画父节点
			startNewModelAnimation(tryonObject);

			n++;
		}
		
		switch (tag) {
		case TAG_ADD_MODEL: // 新添加模特
			// A fresh add gets the next free layer; earrings are placed at x = 0.1 and -0.1 in
			// their animation parents, and that start is stored as OriginPosition.
			if(model.needReadRecord == 0){
				model.layer = getNextLayer(isClothes);
				if(model.type == Config.Type_Earring){
					tryonObjects[0].transform.localPosition = new Vector3(0.1f, 0, 0);
					TryonObjectManager manager = Tools.EnsureTryonObjectManagerComponent(tryonObjects[0]);
					manager.OriginPosition = tryonObjects[0].transform.localPosition;
					tryonObjects[0].transform.localScale = Vector3.one;
					tryonObjects[0].transform.rotation = Quaternion.Euler(Vector3.zero);
					tryonObjects[1].transform.localPosition = new Vector3(-0.1f, 0, 0) ;
					manager = Tools.EnsureTryonObjectManagerComponent(tryonObjects[1]);
					manager.OriginPosition = tryonObjects[1].transform.localPosition;
					tryonObjects[1].transform.localScale = Vector3.one;
					tryonObjects[1].transform.rotation = Quaternion.Euler(Vector3.zero);
				}
				else{
					tryonObjects[0].transform.localPosition = Vector3.zero;
					tryonObjects[0].transform.localScale = Vector3.one;	
					tryonObjects[0].transform.rotation = Quaternion.Euler(Vector3.zero);
				}
			}
			else if(model.needReadRecord == 1){
				// A restored model keeps its saved layer unless that number is taken in its group.
				if(isLayerNumExist(isClothes, model.layer)){
					model.layer = getNextLayer(isClothes);
				}
				for(int i=0; i<tryonObjects.Length; i++){
					TryonObjectManager manager = Tools.EnsureTryonObjectManagerComponent(tryonObjects[i]);
					
					manager.ReadFrom(model, i);
				}
			}
			break;
		case TAG_REPLACE_MODEL: // 替换模特
			// The new model inherits the old one's layer; removing the old one also deselects it
			// and notifies the platform before the new layer is registered.
			LayerInfo oldLayer = mLayerDictionary[model.replaceId];
			model.layer = oldLayer.model.layer;
			
			for(int i=0; i<tryonObjects.Length && i<oldLayer.tryonObjects.Count; i++){
				TryonObjectManager manager = Tools.EnsureTryonObjectManagerComponent(tryonObjects[i]);
				// Manager state is copied index by index. A new part with no old counterpart keeps
				// its fresh state.
				manager.CopyFrom(oldLayer.tryonObjects[i].GetComponent<TryonObjectManager>());
			}

			RemoveModel(model.replaceId);
			break;
		}

		// AddModel's duplicate check guards this Add only for ids already registered.
		LayerInfo layer = new LayerInfo();
		layer.model = model;
		layer.tryonObjects.Clear();
		layer.tryonObjects.AddRange(tryonObjects);
		mLayerList.Add(layer);
		mLayerDictionary.Add(model.id, layer);

		if(PlatformMessageHandler.instance != null){
			PlatformMessageHandler.instance.CallOnModelLoadFinished(model.id, model.layer, isClothes);
		}
	}
	
	/// <summary>
	/// 在当前节点之上新建动画节点，并添加一个ModelAnimation组件
	/// </summary>
	/// <param name="tryonObject">原本节点</param>
	private void startNewModelAnimation(GameObject tryonObject)
	{
		// The animation parent takes the part's name, and the part is reset to the parent's
		// origin.
		GameObject goAnim = GameObject.Instantiate(Resources.Load("Prefabs/ModelAnimation")) as GameObject;
		goAnim.name = tryonObject.name;

		tryonObject.transform.parent = goAnim.transform;
		tryonObject.transform.localPosition = Vector3.zero;						
		tryonObject.transform.localRotation = Quaternion.Euler(Vector3.zero);						
		tryonObject.transform.localScale = Vector3.one;
		
		NewModelAnimation newModelAnimation = Tools.EnsureNewModelAnimation(goAnim);
		newModelAnimation.onAnimationStartEvent += onAnimationStart;
		newModelAnimation.onAnimationEndEvent += onAnimationEnd;
		newModelAnimation.StartAnimation();
	}

	private void onAnimationStart(Transform transform)
	{
		LogUtil.Log(LogTag, "onAnimationStart: "+transform.name);
	}

	private void onAnimationEnd(Transform transform)
	{
		// Unsubscribes so the handlers fire once, then binds the event's object to the person
		// photo.
		LogUtil.Log(LogTag, "onAnimationEnd: "+transform.name);

		NewModelAnimation newModelAnimation = Tools.EnsureNewModelAnimation(transform.gameObject);
		newModelAnimation.onAnimationStartEvent -= onAnimationStart;
		newModelAnimation.onAnimationEndEvent -= onAnimationEnd;

		bindToPersonImage(transform.gameObject, false);
	}

	protected virtual void OnFingerDown(FingerDownEvent e)
	{
		LogUtil.Log(LogTag, "OnFingerDown: "+LogUtil.GetVector2Text(e.Position)+"; "+e.Selection);
		
		// In ACTION the touched object picks the drag mode: the selected part or BtnMove moves,
		// other buttons scale or rotate; any other touch leaves the mode as it was.
		switch (mState) {
		case State.ACTION:
			if(e.Selection == null){
				return;
			}
			if(mSelectTryonObject != null && e.Selection == mSelectTryonObject){
				mDragAction =  FingerGestureEvent.Action.DragMove;
			}
			else if(e.Selection == BtnMove.gameObject){
				mDragAction =  FingerGestureEvent.Action.DragMove;
			}
			else if(e.Selection == BtnScale.gameObject){
				mDragAction =  FingerGestureEvent.Action.DragScale;
			}
			else if(e.Selection == BtnXYRotate.gameObject){
				mDragAction =  FingerGestureEvent.Action.DragXYRotate;
			}
			else if(e.Selection == BtnZRotate.gameObject){
				mDragAction =  FingerGestureEvent.Action.DragZRotate;
			}
			break;
		case State.IK:
			if(mSelectTryonObject != null){
				TryonObjectManager tryonObjectManager = Tools.EnsureTryonObjectManagerComponent(mSelectTryonObject);
				tryonObjectManager.OnFingerDown(e);
			}
			break;
		}
	}
	
	protected virtual void OnFingerUp(FingerUpEvent e)
	{
		// Every finger up ends the drag mode, whatever the state.
		mDragAction = FingerGestureEvent.Action.None;

		switch (mState) {
		case State.IK:
			if(mSelectTryonObject != null){
				TryonObjectManager tryonObjectManager = Tools.EnsureTryonObjectManagerComponent(mSelectTryonObject);
				tryonObjectManager.OnFingerUp(e);
			}
			break;
		}
	}
	
	protected virtual void OnFingerHover(FingerHoverEvent e)
	{
	}
	
	protected virtual void OnFingerStationary(FingerMotionEvent e)
	{
	}
	
	protected virtual void OnFingerMove(FingerMotionEvent e)
	{
		// Moves go to the selected part: plain moves via its FingerGestureEvent, scale and
		// rotation via its manager; Z rotation gets the whole finger.
		if(mSelectTryonObject == null){
			return;
		}

		FingerGestureEvent fingerGestureEvent = Tools.EnsureFingerGestureComponent(mSelectTryonObject);
		TryonObjectManager tryonObjectManager = Tools.EnsureTryonObjectManagerComponent(mSelectTryonObject);
		switch (mState) {
		case State.ACTION:
			switch (mDragAction) {
			case FingerGestureEvent.Action.DragMove:
				fingerGestureEvent.DragMove(e.Finger.DeltaPosition);
				break;
			case FingerGestureEvent.Action.DragScale:
				tryonObjectManager.DragScale(e.Finger.DeltaPosition);
				break;
			case FingerGestureEvent.Action.DragXYRotate:
				tryonObjectManager.DragXYRotate(e.Finger.DeltaPosition);
				break;
			case FingerGestureEvent.Action.DragZRotate:
				tryonObjectManager.DragZRotate(e.Finger);
				break;
			}
			break;
		case State.IK:
			tryonObjectManager.OnFingerMove(e);
			break;
		}
	}

	protected virtual void OnGestureSwipe(SwipeGesture gesture)
	{
	}
	
	protected virtual void OnGestureTap(TapGesture gesture)
	{
		LogUtil.Log(LogTag, "OnGestureTap: "+gesture.Selection+"; "+LogUtil.GetVector2Text(gesture.Position)+"; "+ControlModel+"; "+mState);

		// Taps act only in NORMAL, ACTION and IK; in other states they are ignored.
		if(!ControlModel){
			return;
		}

		switch (mState) {
		case State.NORMAL:
		case State.ACTION:

			// Menu buttons are tested first; IK, toning, erasure and setting also need the button
			// enabled.
			if (gesture.Selection == BtnMidMenu.gameObject) {
				TryonObjectManager tryonObjectManager = Tools.EnsureTryonObjectManagerComponent(mSelectTryonObject);
				ShowMidMenu(tryonObjectManager.type);
			}
			else if(gesture.Selection == BtnReset.gameObject){
				ResetSelectedTryonObjectTransform();
			}
			else if(gesture.Selection == BtnMidMenuClose.gameObject){
				HideMidMenu();
			}
			else if(gesture.Selection == BtnMirror.gameObject){
				MirrorSelectedTryonObject();
			}
			else if(gesture.Selection == BtnIK.gameObject && BtnIK.isEnabled){
				OpenSelectedTryonObjectIK();
			}
			else if(gesture.Selection == BtnToning.gameObject && BtnToning.isEnabled){
				OpenSelectedTryonObjectToning();
			}
			else if(gesture.Selection == BtnErasure.gameObject && BtnErasure.isEnabled){
				OpenSelectedTryonObjectErasure();
			}
			else if(gesture.Selection == BtnSetting.gameObject && BtnSetting.isEnabled){
				OpenSelectedTryonObjectSetting();
			}
			else if(gesture.Selection == BtnDelete.gameObject){
				hideOrRemoveModle(mSelectTryonObject);
			}
			else{
				// 检查点击的gameObject 如果在TryonObjects中，则选中
				foreach (LayerInfo layer in mLayerList) {
					foreach (GameObject tryonObject in layer.tryonObjects) {
						if(tryonObject == gesture.Selection){
							setSelectTryonObject(tryonObject);
							return;
						}
					}
				}
				
				//点击背景，选中为空
				setSelectTryonObject(null);
			}
			break;
		case State.IK:
			// In IK only the close button and the eight depth buttons respond.
			if(gesture.Selection == BtnIKMenuClose.gameObject){
				CloseSelectedTryonObjectIK(true);
			}
			else if(gesture.Selection == BtnIKArmDepthUpL.gameObject || gesture.Selection == BtnIKArmDepthDownL.gameObject){
				changeSelectedTryonObjectLeftArmIKDepth();
			}
			else if(gesture.Selection == BtnIKArmDepthUpR.gameObject || gesture.Selection == BtnIKArmDepthDownR.gameObject){
				changeSelectedTryonObjectRightArmIKDepth();
			}
			else if(gesture.Selection == BtnIKLegDepthUpL.gameObject || gesture.Selection == BtnIKLegDepthDownL.gameObject){
				changeSelectedTryonObjectLeftLegIKDepth();
			}
			else if(gesture.Selection == BtnIKLegDepthUpR.gameObject || gesture.Selection == BtnIKLegDepthDownR.gameObject){
				changeSelectedTryonObjectRightLegIKDepth();
			}
			break;
		}
	}
	
	protected virtual void OnGestureDoubleTap(TapGesture gesture)
	{
		LogUtil.Log(LogTag, "OnGestureDoubleTap: "+gesture.Selection+"; "+LogUtil.GetVector2Text(gesture.Position)+"; "+mState);
		
		// Resets the person photo's pan and zoom in NORMAL, IK and ERASURE states.
		if(mState == State.NORMAL || mState == State.IK || mState == State.ERASURE){
			FingerGestureEvent fingerGestureEvent = Tools.EnsureFingerGestureComponent(PersonImage.gameObject);
			fingerGestureEvent.ResetMove();
			fingerGestureEvent.ResetScale();
		}
	}
	
	protected virtual void OnGestureLongPress(LongPressGesture gesture)
	{
		LogUtil.Log(LogTag, "OnGestureLongPress: "+gesture.Selection+"; "+LogUtil.GetVector2Text(gesture.Position)+"; "+mState);

		// The flag flips only when a platform handler exists to hear it.
		if(mState == State.NORMAL){
			if(PlatformMessageHandler.instance != null){
				mFullScreen = ! mFullScreen;

				PlatformMessageHandler.instance.CallOnFullScreenChanged(mFullScreen);
			}
		}
	}
	
	protected virtual void OnGestureDrag(DragGesture gesture)
	{
		// One-finger drags pan the person photo in NORMAL, or in IK when the drag starts on the
		// photo.
		if(gesture.Fingers.Count == 1){
			if(mState == State.NORMAL || (mState == State.IK && gesture.Selection == PersonImage.gameObject)){
				FingerGestureEvent fingerGestureEvent = Tools.EnsureFingerGestureComponent(PersonImage.gameObject);
				fingerGestureEvent.OnGestureDrag(gesture);
			}
		}
	}

	protected virtual void OnGestureTwist(TwistGesture gesture)
	{
		// Twisting rotates the selected part only in ACTION.
		if(mState == State.ACTION && mSelectTryonObject != null){
			TryonObjectManager tryonObjectManager = Tools.EnsureTryonObjectManagerComponent(mSelectTryonObject);
			tryonObjectManager.TwistRotate(gesture);
		}
	}
	
	protected virtual void OnGesturePinch(PinchGesture gesture)
	{
		// In ACTION a pinch scales the selected part; in NORMAL, IK and ERASURE it zooms the
		// person photo; other states ignore it.
		if(mState == State.ACTION && mSelectTryonObject != null){
			TryonObjectManager tryonObjectManager = Tools.EnsureTryonObjectManagerComponent(mSelectTryonObject);
			tryonObjectManager.PinchScale(gesture);
		}
		else if(mState == State.NORMAL || mState == State.IK || mState == State.ERASURE){
			FingerGestureEvent fingerGestureEvent = Tools.EnsureFingerGestureComponent(PersonImage.gameObject);
			fingerGestureEvent.OnGesturePinch(gesture);
		}
	}
}
