// Stand-in for the UniWebView web view: offline here, so every load fails and the page is never shown.
#pragma warning disable CS0067 // events the real service raises; this stand-in never does
using System;
using UnityEngine;

public class UniWebView : MonoBehaviour
{
	public string url;
	public UniWebViewEdgeInsets insets;

	public event Action<UniWebView, UniWebViewMessage> OnReceivedMessage;
	public event Action<UniWebView, bool, string> OnLoadComplete;

	public void Load()
	{
		if (OnLoadComplete != null)
		{
			OnLoadComplete(this, false, "offline");
		}
	}

	public void Show()
	{
	}

	public void Hide()
	{
	}

	public void CleanCache()
	{
	}
}

public class UniWebViewMessage
{
	public string path;
}

public class UniWebViewEdgeInsets
{
	public UniWebViewEdgeInsets(int top, int left, int bottom, int right)
	{
	}
}

public static class UniWebViewHelper
{
	public static int screenHeight
	{
		get { return Screen.height; }
	}
}
