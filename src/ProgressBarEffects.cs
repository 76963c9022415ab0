/*
 * Recolours a UIProgressBar's foreground by value: below 0.15 gives outColor, below 0.4 gives
 * warningColor, anything else gives okColor (0.3 shows warningColor). OnValueChange must be wired
 * to the bar's change notification.
 */
using UnityEngine;

public class ProgressBarEffects : MonoBehaviour {
	
	public Color okColor;
	public Color warningColor;
	public Color outColor;
	
	private UIProgressBar progressBar;
	
	void Awake()
	{
		progressBar = GetComponent<UIProgressBar>();
	}
	
	public void OnValueChange( float newValue )
	{
		if( newValue < 0.15f )
		{
			progressBar.foregroundWidget.color = outColor;	
		}
		else if( newValue < 0.4f )
		{
			progressBar.foregroundWidget.color = warningColor;
		}
		else
		{
			progressBar.foregroundWidget.color = okColor;
		}
	}
}
