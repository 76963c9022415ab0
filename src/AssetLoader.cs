using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// Loads one asset from a versioned, cached asset bundle and hands it to a callback.
/// </summary>
public static class AssetLoader
{
	/*
	 * Fetches the asset bundle where the main asset is of type T. 
	 * 
	 * T : Type of the main asset that we are after, generally GameObject
	 * androidUrl : Url address from where to pull the asset bundle
	 * iosUrl : Url address of the iOS asset bundle (not used)
	 * versionID : VersionDocumentID to identify version of the asset bundles
	 * assetName : Name of the asset to load from the bundle
	 * delegateAction : Action for code to execute after the assets are loaded
	 */
	public static IEnumerator GetAsset<T>(string androidUrl, string iosUrl, VersioningService.EVersionDocumentID versionID, string assetName, Action<T> delegateAction) where T:class
	{
		// The version number is needed for the cache key, and the Unity cache must be ready before
		// LoadFromCacheOrDownload.
		while (!MonoSingleton<VersioningService>.Instance.IsReady())
		{
			yield return null;
		}		
		while (!Caching.ready)
		{
			yield return null;
		}				
		string url = androidUrl;
		// The same url with a new version number forces a download; a matching version is served
		// from the cache.
		WWW www = WWW.LoadFromCacheOrDownload(url, MonoSingleton<VersioningService>.Instance.GetVersion(versionID));
		yield return www;
		
		if (!string.IsNullOrEmpty(www.error))
		{
			// On a download error the callback is never called, so callers must not wait on it.
			www.Dispose();
			yield break;
		}
		
		AssetBundle bundle = www.assetBundle;
		AssetBundleRequest request = bundle.LoadAsync(assetName, typeof(T));
		yield return request;
		// The asset is null if it is missing or of another type, and the callback still gets it.
		T requestedAsset = request.asset as T;
		//Hand the loaded asset to the callback
		delegateAction(requestedAsset);
		// false keeps the already loaded asset alive while freeing the bundle.
		bundle.Unload(false);
		www.Dispose();
	}
}
