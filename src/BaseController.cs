/*
 * Keeps a table of texture and asset-bundle loads keyed by URL for a Unity controller, and frees
 * what they produced. Each Load method replaces any matching entry, adds a new task and starts a
 * coroutine in LoadManager with a private listener. The listener writes the status and result into
 * the shared LoadTask and then calls the virtual on... hooks that subclasses override. Only
 * asset-bundle loads drive the shared loading indicator, through a counter. OnDestroy stops the
 * coroutines before it frees the table.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public abstract class BaseController : MonoBehaviour {
	
	public const string TAG_ADD_MODEL	 		= "ADD_MODEL";
	public const string TAG_REPLACE_MODEL 		= "REPLACE_MODEL";
	public const string TAG_BACKGROUND_IMAGE 	= "BACKGROUND_IMAGE";
	public const string TAG_PERSON_IMAGE 		= "PERSON_IMAGE";
	public const string TAG_TOP_IMAGE 			= "TOP_IMAGE";
	public const string TAG_TEXTURE_IMAGE 		= "TEXTURE_IMAGE";
	
	public enum DataFrom
	{
		File, Http, CacheOrDownload
	}

	public enum LoadStatus
	{
		Unload, Loading, LoadFinished, LoadFailed
	}
	
	/// <summary>
	/// One record per URL. The listener fills loadStatus and the loaded object, and the getters and
	/// destroy methods read them.
	/// </summary>
	public class LoadTask 
	{
		public LoadStatus	loadStatus;
		public DataFrom		dataFrom;
		public string		tag;
		public string		url;
		public int			version;
		public object 		data;
		public Texture2D	loadedTexture2D;
		public AssetBundle	loadedAssetBundle;
		public int          assetBundleReference = 0;
	}
	
		
	/// <summary>
	/// Number of asset-bundle loads that have shown the indicator and not yet hidden it. It never
	/// drops below zero.
	/// </summary>
	private int mShowLoadingDialogCount = 0;
	
	protected Hashtable	mLoadTaskTable = new Hashtable();
	

    public string LogTag
    {
        // Uses the runtime type, so log lines name the concrete subclass rather than
        // BaseController.
        get { return GetType().Name; }
    }

    // Use this for initialization
    protected void Start() {
        LogUtil.Log(LogTag, "Start...");
    }
	
	/// <summary>
	/// Coroutines are stopped first so no listener can store a new resource after the table has
	/// been cleared. Loads stopped this way never finish, so the indicator they showed is hidden.
	/// </summary>
	protected void OnDestroy() {
		LogUtil.Log(LogTag, "OnDestroy...");
		StopAllCoroutines();
		if (mShowLoadingDialogCount > 0) {
			hideAllLoadingIndicator();
		}
		DestroyAllLoadedResource();
	}
	
	protected void OnApplicationPause(bool pauseStatus) {
		LogUtil.Log(LogTag, "OnApplicationPause: " + pauseStatus);
		// Resuming does nothing. Pausing resets the counter to zero, so loads that finish later
		// only call hide again while the count stays at zero.
		if (pauseStatus == false) {
		}
		else {
			hideAllLoadingIndicator();
		}
	}
	
	public BaseController.LoadTask GetLoadTask(string url) {
		// Matches by substring and returns the first key that contains url, in the Hashtable's
		// unordered enumeration. A short or partial url can therefore select any entry containing
		// it.
		foreach (string taskUrl in mLoadTaskTable.Keys) {
			if (taskUrl.Contains(url)) {
				return mLoadTaskTable[taskUrl] as LoadTask;
			}
		}
		return null;
	}
	
	public Texture2D GetLoadedTexture2D(string url) {
		BaseController.LoadTask task = GetLoadTask(url);
		// A task that is still loading or has failed returns null, even if a texture field is set.
		if (task != null && task.loadStatus == LoadStatus.LoadFinished) {
			return task.loadedTexture2D;
		}
		return null;
	}
	
	public AssetBundle GetLoadedAssetBundle(string url) {
        BaseController.LoadTask task = GetLoadTask(url);
		if (task != null && task.loadStatus == LoadStatus.LoadFinished) {
			return task.loadedAssetBundle;
		}
		return null;
	}
	
	private void destroyLoadedTexture2D(BaseController.LoadTask task) {
		try {
			if (task.loadedTexture2D != null) {
				// Unity textures are engine objects that are not freed by C# garbage collection,
				// so they must be destroyed explicitly.
				Destroy(task.loadedTexture2D);
                task.loadedTexture2D = null;
				LogUtil.Log(LogTag, "destroyLoadedTexture2D from: " + task.url);
			}
		}
		catch {
		}
	}
	
	private void destroyLoadedAssetBundle(BaseController.LoadTask task) {
		try {
			if (task.loadedAssetBundle != null) {
				// Unload(true) also unloads the objects already loaded from the bundle, not only
				// the bundle's compressed data.
				task.loadedAssetBundle.Unload(true);
                Resources.UnloadAsset(task.loadedAssetBundle);
                task.loadedAssetBundle = null;
				LogUtil.Log(LogTag, "destroyLoadedAssetBundle from: " + task.url);
			}
		}
		catch {
		}
	}
	
	public void DestroyLoadedResource(string url) {
		BaseController.LoadTask task = GetLoadTask(url);
		if (task != null) {
			destroyLoadedTexture2D(task);
			destroyLoadedAssetBundle(task);
			// Removes by the stored task.url rather than by the argument, since the lookup may
			// have matched a longer key.
			mLoadTaskTable.Remove(task.url);
		}
	}
	
	public void DestroyAllLoadedTexture2D() {
		// The loop removes entries from mLoadTaskTable. Enumerating a copy avoids the
		// InvalidOperationException that a Hashtable throws when it changes during enumeration.
		Hashtable hashtable = mLoadTaskTable.Clone() as Hashtable;
		foreach (BaseController.LoadTask task in hashtable.Values) {
			if (task.loadedTexture2D != null) {
				destroyLoadedTexture2D(task);
				mLoadTaskTable.Remove(task.url);
			}
		}
         // Frees assets that are no longer referenced once the destroyed objects are gone.
         Resources.UnloadUnusedAssets();
	}
	
	public void DestroyAllLoadedAssetBundle() {
		Hashtable hashtable = mLoadTaskTable.Clone() as Hashtable;
		foreach (BaseController.LoadTask task in hashtable.Values) {
			if (task.loadedAssetBundle != null) {
				destroyLoadedAssetBundle(task);
				mLoadTaskTable.Remove(task.url);
			}
		}
         Resources.UnloadUnusedAssets();
	}
	
	public void DestroyAllLoadedResource() {
		// No entry is removed inside the loop, so enumerating the table directly is fine here. It
		// is emptied afterwards in one Clear.
		foreach (BaseController.LoadTask task in mLoadTaskTable.Values) {
			destroyLoadedTexture2D(task);
			destroyLoadedAssetBundle(task);
		}
		mLoadTaskTable.Clear();
         Resources.UnloadUnusedAssets();
	}
	
	protected void showLoadingIndicator() {
		// Example: two bundle loads start, so the count is 2. The first finish gives 1 and the
		// indicator stays. The second gives 0 and the indicator is hidden.
		mShowLoadingDialogCount++;
		LogUtil.Log(LogTag, "showLoadingIndicator: " + mShowLoadingDialogCount);
		if (PlatformMessageHandler.instance != null) {
			PlatformMessageHandler.instance.CallShowLoadingIndicator();
		}
	}
	
	protected void hideLoadingIndicator() {
		if (mShowLoadingDialogCount > 0) {
			mShowLoadingDialogCount--;
		}
        LogUtil.Log(LogTag, "hideLoadingIndicator: " + mShowLoadingDialogCount);
		if (mShowLoadingDialogCount < 1 && PlatformMessageHandler.instance != null) {
			PlatformMessageHandler.instance.CallHideLoadingIndicator();
		}
	}
	
	protected void hideAllLoadingIndicator() {
		mShowLoadingDialogCount = 0;
		if (PlatformMessageHandler.instance != null) {
			PlatformMessageHandler.instance.CallHideLoadingIndicator();
		}
	}

	private class OnTexture2DLoadListener : LoadManager.IWWWLoadListener {
		private BaseController mController;
		private BaseController.LoadTask mTask;
		
		public OnTexture2DLoadListener(BaseController controller, BaseController.LoadTask task) {
			mController = controller;
			mTask = task;
		}
		
		public void onWWWLoadStarted(string tag, string url) {
			LogUtil.Log(tag, "onWWWLoadStarted: " + url);
			mTask.loadStatus = LoadStatus.Loading;
			mController.onTexture2DLoadStarted(tag, url, mTask.data);
		}
			
		public void onWWWLoadProgress(string tag, string url, float progress) {
			mTask.loadStatus = LoadStatus.Loading;
			mController.onTexture2DLoadProgress(tag, url, progress, mTask.data);
		}
		
		public void onWWWLoadFinished(string tag, string url, WWW www) {
			// The texture is stored before the hook runs, so GetLoadedTexture2D already returns it
			// inside onTexture2DLoadFinished. The log and the hook get this same texture (each read
			// of www.texture makes a new one), so freeing the task frees what the hook shows.
			mTask.loadedTexture2D = www.texture;
			LogUtil.Log(tag, "onWWWLoadFinished: " + url + "; " + mTask.loadedTexture2D);
			mTask.loadStatus = LoadStatus.LoadFinished;
			try {
				// Catching the hook's exception lets System.GC.Collect still run. The task has
				// already been marked LoadFinished.
				mController.onTexture2DLoadFinished(tag, url, mTask.loadedTexture2D, mTask.data);
			}
			catch (System.Exception e) {
				LogUtil.LogException(e);
			}
			System.GC.Collect();
		}
		
		public void onWWWLoadError(string tag, string url, WWW www) {
			LogUtil.Log(tag, "onWWWLoadError: " + url + "; " + www.error);
			mTask.loadStatus = LoadStatus.LoadFailed;
			// Removes the task from the table before the hook runs, so GetLoadTask no longer finds
			// it. The hook still receives mTask.data from this listener.
			mController.DestroyLoadedResource(url);
			mController.onTexture2DLoadError(tag, url, www, mTask.data);
			System.GC.Collect();
		}
	}
	
	protected virtual void onTexture2DLoadStarted(string tag, string url, object data) {
	}
	
	protected virtual void onTexture2DLoadProgress(string tag, string url, float progress, object data) {
	}
	
	protected virtual void onTexture2DLoadFinished(string tag, string url, Texture2D texture2D, object data) {
	}
	
	protected virtual void onTexture2DLoadError(string tag, string url, WWW www, object data) {
	}
	
	public void LoadTexture2DFromFile(string tag, string path, object data) {	
		path = U3DUtils.EnsureFileIdentifier(path);
		
		BaseController.LoadTask task = GetLoadTask(path);
		// A reused task keeps its old loadStatus until the listener reports the load has started.
		if (task == null) {
			task = new LoadTask();
		}
		else {
			// Removing the old entry first is required, because Hashtable.Add throws
			// ArgumentException on a duplicate key.
			DestroyLoadedResource(path);
		}
		
		task.dataFrom = DataFrom.File;
		task.tag = tag;
		task.url = path;
		task.data = data;
			
		mLoadTaskTable.Add(task.url, task);
	
		OnTexture2DLoadListener texture2DLoadListener = new OnTexture2DLoadListener(this, task);
		// The texture listener never touches the loading indicator, unlike the asset-bundle
		// listener.
		StartCoroutine(LoadManager.DoWWWLoad(tag, path, null, texture2DLoadListener));
	}
	
	public void LoadTexture2DFromHttp(string tag, string url, object data) {
		url = U3DUtils.EnsureHttpIdentifier(url);
		
		BaseController.LoadTask task = GetLoadTask(url);
		if (task == null) {
			task = new LoadTask();
		}
		else {
			DestroyLoadedResource(url);
		}
		
		
		task.dataFrom = DataFrom.Http;
		task.tag = tag;
		task.url = url;
		task.data = data;
			
		mLoadTaskTable.Add(task.url, task);
	
		OnTexture2DLoadListener texture2DLoadListener = new OnTexture2DLoadListener(this, task);
		StartCoroutine(LoadManager.DoWWWLoad(tag, url, null, texture2DLoadListener));
	}
	
	/*
     * AssetBundle 
     * */
	
	private class OnAssetBundleLoadListener : LoadManager.IWWWLoadListener {
		private BaseController mController;
		private BaseController.LoadTask mTask;
		
		public OnAssetBundleLoadListener(BaseController controller, BaseController.LoadTask task) {
			mController = controller;
			mTask = task;
		}
		
		public void onWWWLoadStarted(string tag, string url) {
			LogUtil.Log(tag, "onWWWLoadStarted: " + url);
			mTask.loadStatus = LoadStatus.Loading;
			// Every started bundle load increments the counter. Finish and error each decrement it
			// once.
			mController.showLoadingIndicator();
			mController.onAssetBundleLoadStarted(tag, url, mTask.data);
		}
			
		public void onWWWLoadProgress(string tag, string url, float progress) {
			mTask.loadStatus = LoadStatus.Loading;
			mController.onAssetBundleLoadProgress(tag, url, progress, mTask.data);
		}
		
		public void onWWWLoadFinished(string tag, string url, WWW www) {			
			LogUtil.Log(tag, "onWWWLoadFinished: " + url + "; " + www.assetBundle);
			mTask.loadedAssetBundle = www.assetBundle;
			mTask.loadStatus = LoadStatus.LoadFinished;
			// The exception is caught so that hideLoadingIndicator below still runs. Otherwise the
			// counter would stay raised and the indicator would remain visible.
			try {
				mController.onAssetBundleLoadFinished(tag, url, www.assetBundle, mTask.data);
			}
			catch (System.Exception e) {
				LogUtil.LogException(e);
			}
			System.GC.Collect();
			mController.hideLoadingIndicator();
		}
		
		public void onWWWLoadError(string tag, string url, WWW www) {
			LogUtil.Log(tag, "onWWWLoadError: " + url + "; " + www.error);
			mTask.loadStatus = LoadStatus.LoadFailed;
			// The indicator is released first, then the task is removed, then the hook runs. The
			// bundle from the failed request is unloaded last.
			mController.hideLoadingIndicator();
			mController.DestroyLoadedResource(url);
			mController.onAssetBundleLoadError(tag, url, www, mTask.data);
			if (www.assetBundle != null) {
				www.assetBundle.Unload(true);
				Resources.UnloadAsset(www.assetBundle);
			}
			System.GC.Collect();
		}
	}
	
	protected virtual void onAssetBundleLoadStarted(string tag, string url, object data) {
	}
	
	protected virtual void onAssetBundleLoadProgress(string tag, string url, float progress, object data) {
	}
	
	protected virtual void onAssetBundleLoadFinished(string tag, string url, AssetBundle assetBundle, object data) {
	}
	
	protected virtual void onAssetBundleLoadError(string tag, string url, WWW www, object data) {
	}
	
	public void LoadAssetBundleFromCacheOrDownload(string tag, string identifier, string url, int version, object data) {
		url = U3DUtils.EnsureUrlIdentifier(url, identifier);
		
		BaseController.LoadTask task = GetLoadTask(url);
		if (task == null) {
			task = new LoadTask();
		}
		else {
			DestroyLoadedResource(url);
		}
		
		task.dataFrom = DataFrom.CacheOrDownload;
		task.tag = tag;
		task.url = url;
		// version is set only for this source and is passed to the cache-or-download coroutine.
		task.version = version;
		task.data = data;
		
		mLoadTaskTable.Add(task.url, task);
		
		OnAssetBundleLoadListener assetBundleLoadListener = new OnAssetBundleLoadListener(this, task);
		StartCoroutine(LoadManager.DoWWWLoadFromCacheOrDownload(tag, url, version, assetBundleLoadListener));
	}
	
}
