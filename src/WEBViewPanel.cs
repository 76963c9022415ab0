/*
 * Shows a web page inside a UniWebView panel. Init hooks the message and load-complete handlers.
 * Each panel update sets the top inset, chooses a URL and starts loading. The language-specific
 * configuration value is used when set, otherwise the inspector url. The view is shown only after
 * a successful load and is hidden on deactivation, and page messages open their path externally.
 */
using UnityEngine;

public class WEBViewPanel : GUIPanelBase
{
	public GameObject uniWebView;
	public string url;
	private int uiFactor;

	public UITexture topBar;

	public override void Init()
	{		
		this.uniWebView.GetComponent<UniWebView>().OnReceivedMessage += OnReceiveMessage;
		this.uniWebView.GetComponent<UniWebView>().OnLoadComplete += OnLoadComplete;
	}
	
	protected override void UpdatePanelInfo()
	{
		// The inset scales with aspect ratio: 1920x1080 gives 1.778 × 0.125 / 1.5 ≈ 0.148, so
		// about 15% of screen height is reserved at the top.
		float titleSize = ((float)Screen.width / Screen.height) * 0.125f / 1.5f;
		this.uniWebView.GetComponent<UniWebView>().insets = new UniWebViewEdgeInsets(
				(int)(UniWebViewHelper.screenHeight * titleSize), 0, 0, 0);
		
		string websiteKey = string.Empty;
		if(Language.CurrentLanguage() == LanguageCode.ES)
		{
			websiteKey = "moreWebsiteAndroidES";			
		}
		else
		{
			websiteKey = "moreWebsiteAndroid";
		}
	
		// check for an updated URL from other resources
		if(string.IsNullOrEmpty( MonoSingleton<ConfigurationManager>.Instance.GetString( websiteKey ) ))
		{
			this.uniWebView.GetComponent<UniWebView>().url = url;
		}
		else
		{
			this.uniWebView.GetComponent<UniWebView>().url = MonoSingleton<ConfigurationManager>.Instance.GetString( websiteKey );

		}
		
		this.uniWebView.GetComponent<UniWebView>().Load();
	}
	
	protected override void OnActivate()
	{
		// send upsight status events
		MonoSingleton<UpsightService>.Instance.ReportEvent("more_games_opened", (int)OpenKitCategoryID.UI_ACTIONS_EVT_ID, "user_actions", "ui_flow", string.Empty);
	}
	
	private void ShowWebview()
	{
		this.uniWebView.GetComponent<UniWebView>().CleanCache();
		this.uniWebView.GetComponent<UniWebView>().Show();
	}

	protected override void OnDeactivate()
	{
		this.uniWebView.GetComponent<UniWebView>().Hide();
	}

	void OnReceiveMessage(UniWebView webView, UniWebViewMessage message)
	{
		if(!string.IsNullOrEmpty(message.path))
		{
			Application.OpenURL(message.path);
		}
	}
	
	void OnLoadComplete(UniWebView webView, bool success, string errorMessage)
	{
		if (success) 
		{
			ShowWebview();
		} 
		else 
		{
			//Behaviour when we get a load failure
		}
	}
}
