/*
 * Relays the phone app's commands to CombineTryonController.instance and passes the scene's
 * notices back to the app through NativePlatform.Call. Awake registers this component as the
 * static instance, and OnDestroy clears it only if it is still this one. A command carrying
 * several values arrives as one comma-separated string that is split here, and numbers are parsed
 * with the invariant culture. Every command except AddModel calls the controller instance without
 * checking that it exists, so those commands need the scene to have started.
 */
using System;
using UnityEngine;

/// <summary>
/// The bridge between the scene and the phone app that embeds it. It lives on the object
/// "PlatformMessageHandler": the app sends it the commands whose argument needs parsing, each as
/// one string, and the scene hands every notice for the app to its Call... methods.
/// </summary>
public class PlatformMessageHandler : MonoBehaviour
{
	/// <summary>
	/// Set by each handler's Awake, so it holds the handler that woke last; it goes back to null
	/// when that handler is destroyed.
	/// </summary>
	public static PlatformMessageHandler instance = null;

	public string LogTag
	{
		get { return GetType().Name; }
	}

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		// A newer handler's Awake may already have replaced the instance, so only a handler that
		// is still registered clears the field.
		if (instance == this) {
			instance = null;
		}
	}

	#region commands from the app
	public void LoadImage(string json)
	{
		CombineTryonController.instance.LoadImage(ImageInfo.FromJson(json));
	}

	/// <summary>
	/// A model sent before the scene has a controller waits in preSelectModelList and is added in
	/// its Start.
	/// </summary>
	public void AddModel(string json)
	{
		ModelInfo model = ModelInfo.FromJson(json);
		// AddModel is the only command that checks for a controller; a model sent too early is
		// queued instead of being added.
		if (CombineTryonController.instance == null) {
			LogUtil.Log(LogTag, "AddModel before the scene started, queued: " + model.id);
			CombineTryonController.preSelectModelList.Add(model);
			return;
		}
		CombineTryonController.instance.AddModel(model);
	}

	public void ReplaceModel(string json)
	{
		ModelInfo model = ModelInfo.FromJson(json);
		// The one parsed model carries both the new data and, in replaceId, the id of the model it
		// replaces.
		CombineTryonController.instance.ReplaceModel(model, model.replaceId);
	}

	public void UpdateModelData(string json)
	{
		ModelInfo model = ModelInfo.FromJson(json);
		CombineTryonController.instance.UpdateModelData(model.id, model);
	}

	/// <summary>
	/// Restores a record made by SaveTryonData: its images through LoadImage, its models through
	/// AddModel.
	/// </summary>
	public void LoadTryonData(string json)
	{
		TryonData data = TryonData.FromJson(json);
		// Images load in a fixed order (background, person, top), and any image missing from the
		// record is skipped.
		ImageInfo[] images = new ImageInfo[] { data.BACKGROUND_IMAGE, data.PERSON_IMAGE, data.TOP_IMAGE };
		foreach (ImageInfo image in images) {
			if (image != null) {
				CombineTryonController.instance.LoadImage(image);
			}
		}
		// A record that holds no models leaves modelList null, so only the images are restored.
		if (data.modelList != null) {
			foreach (ModelInfo model in data.modelList) {
				CombineTryonController.instance.AddModel(model);
			}
		}
	}

	/// <summary>
	/// value: "id1,id2"
	/// </summary>
	public void InterchangeModelLayer(string value)
	{
		// "a,b" splits into ids "a" and "b"; a value with no comma throws when ids[1] is read.
		string[] ids = value.Split(',');
		CombineTryonController.instance.InterchangeModelLayer(ids[0], ids[1]);
	}

	/// <summary>
	/// value: "id,true" or "id,false"
	/// </summary>
	public void SetModelVisible(string value)
	{
		string[] values = value.Split(',');
		// bool.Parse ignores case, so "id,TRUE" works, but "id,1" throws a FormatException.
		CombineTryonController.instance.SetModelVisible(values[0], bool.Parse(values[1]));
	}

	/// <summary>
	/// value: "attr,percent" with percent in [0, 100]
	/// </summary>
	public void SetSelectedTryonObjectAttribute(string value)
	{
		string[] values = value.Split(',');
		// "attr,50" passes the attribute name "attr" and the value 50f, parsed the same way
		// whatever the device's locale.
		CombineTryonController.instance.SetSelectedTryonObjectAttribute(values[0], parseFloat(values[1]));
	}

	public void SetErasureBrushSizeByPercent(string percent)
	{
		CombineTryonController.instance.SetErasureBrushSizeByPercent(parseFloat(percent));
	}

	public void SaveTryonData(string recordId)
	{
		// The record id must be an integer string; anything else makes int.Parse throw before the
		// controller is called.
		CombineTryonController.instance.SaveTryonData(int.Parse(recordId));
	}

	public void SetControlModel(string control)
	{
		CombineTryonController.instance.SetControlModel(bool.Parse(control));
	}
	#endregion commands from the app

	#region calls to the app
	public void CallOnSceneStarted(string sceneName)
	{
		NativePlatform.Call("OnSceneStarted", sceneName);
	}

	public void CallOnFullScreenChanged(bool fullScreen)
	{
		NativePlatform.Call("OnFullScreenChanged", fullScreen);
	}

	public void CallShowLoadingIndicator()
	{
		NativePlatform.Call("ShowLoadingIndicator");
	}

	public void CallHideLoadingIndicator()
	{
		NativePlatform.Call("HideLoadingIndicator");
	}

	public void CallOnUIStateChanged(string state)
	{
		NativePlatform.Call("OnUIStateChanged", state);
	}

	public void CallOnImageLoadFinished(string tag, string url)
	{
		NativePlatform.Call("OnImageLoadFinished", tag, url);
	}

	public void CallOnImageRemoved(string tag, string path)
	{
		NativePlatform.Call("OnImageRemoved", tag, path);
	}

	public void CallOnModelLoadFinished(string id, int layer, bool isClothes)
	{
		NativePlatform.Call("OnModelLoadFinished", id, layer, isClothes);
	}

	public void CallOnModelRemoved(string id)
	{
		NativePlatform.Call("OnModelRemoved", id);
	}

	public void CallOnModelLayerChanged(string id, int layer)
	{
		NativePlatform.Call("OnModelLayerChanged", id, layer);
	}

	public void CallOnModelVisibleChanged(string id, bool visible)
	{
		NativePlatform.Call("OnModelVisibleChanged", id, visible);
	}

	public void CallOnSelectedModelChanged(string id)
	{
		NativePlatform.Call("OnSelectedModelChanged", id);
	}

	public void CallOnTryonObjectAttributeChanged(string attr, float percent)
	{
		NativePlatform.Call("OnTryonObjectAttributeChanged", attr, percent);
	}

	public void CallOnErasureStateChanged(string state)
	{
		NativePlatform.Call("OnErasureStateChanged", state);
	}

	public void CallOnErasureBrushSizeChanged(float percent)
	{
		NativePlatform.Call("OnErasureBrushSizeChanged", percent);
	}

	public void CallOnSaveTryonData(string json)
	{
		NativePlatform.Call("OnSaveTryonData", json);
	}

	/// <summary>
	/// Unlike the other Call methods, this one returns the path that NativePlatform produces, for
	/// the screenshot to be written to.
	/// </summary>
	public string CallNewScreenshotFile()
	{
		return NativePlatform.NewScreenshotFile();
	}

	public void CallOnScreenShotSucceed(string path)
	{
		NativePlatform.Call("OnScreenShotSucceed", path);
	}

	public void CallOnScreenShotFailed(int code)
	{
		NativePlatform.Call("OnScreenShotFailed", code);
	}
	#endregion calls to the app

	/// <summary>
	/// The invariant culture reads "0.5" as one half even on devices whose locale uses a comma as
	/// the decimal separator.
	/// </summary>
	private static float parseFloat(string value)
	{
		return float.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
	}
}
