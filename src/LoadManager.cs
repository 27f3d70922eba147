using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LoadManager 
{
	#region public field
	#endregion public field
	
	#region private field
	#endregion private field
	
	#region public method
	#endregion public method

	/// <summary>
	/// The tag is passed back unchanged in every callback so one listener can tell requests apart.
	/// </summary>
	public interface IWWWLoadListener
	{
		void onWWWLoadStarted(string tag, string url);

		void onWWWLoadProgress(string tag, string url, float progress);

		void onWWWLoadFinished(string tag, string url, WWW www);

		void onWWWLoadError(string tag, string url, WWW www);
	}

	/**
	 * 不支持重试
	 */
	public static IEnumerator DoWWWLoad(string tag, string url, WWWForm form, IWWWLoadListener listener)
	{
		LogUtil.Log("DoWWWLoad", tag + "; " + url);

		if (listener != null)
		{
			listener.onWWWLoadStarted(tag, url);
		}

		WWW www;
		if (form == null)
		{
			www = new WWW(url);
		}
		else
		{
			// With a form the request is a POST; without one it is a GET.
			www = new WWW(url, form);
		}
		
		while (!www.isDone)
		{
			if (listener != null)
			{
				listener.onWWWLoadProgress(tag, url, www.progress);
			}
			
			// Progress is reported once per frame end while loading.
			yield return new WaitForEndOfFrame();
		}
		
		yield return www;
		
		if (!string.IsNullOrEmpty(www.error))	//载入失败
		{
			LogUtil.LogError("DoWWWLoad", "www.error: " + www.error);

			if (listener != null)
			{
				listener.onWWWLoadError(tag, url, www);
			}
		}
		else
		{
			if (listener != null)
			{
				listener.onWWWLoadFinished(tag, url, www);
			}
		}
		
		// The WWW is disposed one frame after the final callback, so a listener must copy any data
		// it needs within that callback.
		yield return new WaitForEndOfFrame();

		www.Dispose();
		www = null;
	}

	/**
	 * 如果文件在version目录中存在则从目录中加载，否则重新从网络加载，加载完成之后把该文件缓存到该version目录
	 */
	public static IEnumerator DoWWWLoadFromCacheOrDownload(string tag, string url, int version, IWWWLoadListener listener)
	{
		LogUtil.Log("DoWWWLoad", tag + "; " + url + "; " + version);
		
		if (listener != null)
		{
			listener.onWWWLoadStarted(tag, url);
		}
		
		// Unity reuses a cached copy for the same url and version and downloads otherwise.
		WWW www = WWW.LoadFromCacheOrDownload(url, version);
		
		while (!www.isDone)
		{
			if (listener != null)
			{
				listener.onWWWLoadProgress(tag, url, www.progress);
			}
			
			yield return new WaitForEndOfFrame();
		}
		
		yield return www;
		
		if (!string.IsNullOrEmpty(www.error))	//载入失败
		{
			LogUtil.LogError("DoWWWLoad", "www.error: " + www.error);
			
			if (listener != null)
			{
				listener.onWWWLoadError(tag, url, www);
			}
		}
		else
		{
			if (listener != null)
			{
				listener.onWWWLoadFinished(tag, url, www);
			}
		}
		
		yield return new WaitForEndOfFrame();
		
		www.Dispose();
		www = null;
	}
}
