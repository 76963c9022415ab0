/*
 * Fetches level asset bundles one at a time through Unity's cache and keeps each loaded bundle in
 * a dictionary keyed by its URL. Each level's download progress is written to PlayerPrefs under
 * that same URL. Init clears those progress keys, and StartDownload and StopDownload start and
 * halt the download sequence.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AdditionalContentDownloader: MonoSingleton<AdditionalContentDownloader>
{
	public const int MIN_LEVEL = 1;
	public const int MAX_LEVEL = 15;
	
	private Dictionary<string, AssetBundle> assetBundleDict = new Dictionary<string, AssetBundle> ();
	/// <summary>
	/// Expected checksum for each level, indexed by level number; a bundle whose CRC differs fails
	/// to load.
	/// </summary>
	private static uint[] crcANDROID = {0u, 3968085370u, 3643499381u, 1972394885u, 278227455u, 4089203741u, 4001663897u, 242397471u, 3445990039u, 299157785u, 3301737247u, 4114148283u, 605725475u, 2519601624u, 3562082945u};

	public override void Init ()
	{
		DontDestroyOnLoad (gameObject);
		for (int i = MIN_LEVEL; i < MAX_LEVEL; i++) {
			string url = GetLevelDownloadURL (i);
			PlayerPrefs.DeleteKey (url);
		}
	}

	public static string GetLevelDownloadURL (int levelIndex)
	{
		string url = string.Format ("https://s3.amazonaws.com/redeemers/V1_1_5/{0}/DLC_{0}_{1:00}.unity3d", "ANDROID", levelIndex);
		return url;
	}
	
	public void StartDownload ()
	{
		StartCoroutine (DownloadCoroutine ());
	}
	
	private void DialogAcceptDelegate ()
	{

	}
	
	private void DialogRejectDelegate ()
	{

	}

	public void StopDownload ()
	{
		StopAllCoroutines ();
	}
	
	IEnumerator DownloadCoroutine ()
	{		
		int i = MIN_LEVEL;
		while (i < MAX_LEVEL) {
			string url = GetLevelDownloadURL (i);

			// Yielding on the nested coroutine keeps the downloads sequential, one level at a
			// time.
			yield return StartCoroutine (DownloadAndCache (url, i, 2));
			i++;
		}
		
		yield return null;
	}

	IEnumerator DownloadAndCache (string url, int crcIndex, int version)
	{
		Debug.Log("Download coroutine started");
		uint crc = crcANDROID[crcIndex];
		while (!Caching.ready) {
			yield return null;
		}

		// Unloading and removing the old bundle keeps the later Add from throwing on a duplicate
		// key.
		if (assetBundleDict.ContainsKey (url)) {
			assetBundleDict [url].Unload (true);
			assetBundleDict.Remove (url);
		}
		

		Debug.Log("Download started for: " + url);
		WWW www = WWW.LoadFromCacheOrDownload (url, version, crc);
		
		while (!www.isDone) {
			// crcIndex equals the level number, so this key is the same URL; on error the last
			// fraction stays stored, since only success writes 1.
			PlayerPrefs.SetFloat (GetLevelDownloadURL (crcIndex), www.progress);


			yield return null;
		}


		
		yield return null;

		if (!string.IsNullOrEmpty (www.error)) {		
			Debug.Log ("Error :" + www.error);

			www.Dispose ();	
			yield break;
		}

		AssetBundle assetBundle = www.assetBundle;
		assetBundle.LoadAll ();
		assetBundleDict.Add (url, assetBundle);
		PlayerPrefs.SetFloat (GetLevelDownloadURL (crcIndex), 1);
		www.Dispose ();
	}
}
