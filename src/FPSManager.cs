using UnityEngine;
using CodeStage.AdvancedFPSCounter;

/// <summary>
/// Builds NGUI colour-tagged text from the Advanced FPS Counter readouts.
/// </summary>
public class FPSManager : MonoSingleton<FPSManager> {
	public Color FPSRegularColor;
	public float FPSCautionTreshold;
	public Color FPSCautionColor;
	public float FPSWarningTreshold;
	public Color FPSWarningColor;

	private string hexRegularColor;
	private string hexCautionColor;
	private string hexWarningColor;

	private float lastFPSVal;
	private float lastAvgVal;

	// Use this for initialization
	void Start () {
		// Colours are converted once at start, so later inspector changes do not show until the
		// next Start.
		hexRegularColor = DorveroTools.ColorToHex(FPSRegularColor);
		hexCautionColor = DorveroTools.ColorToHex(FPSCautionColor);
		hexWarningColor = DorveroTools.ColorToHex(FPSWarningColor);

		// Keeps the counter alive across scene loads.
		AFPSCounter.Instance.keepAlive = true;
	}

	public string GetLastFpsString()
	{
		lastFPSVal = AFPSCounter.Instance.fpsCounter.lastValue;
		// "[hex]...[-]" is NGUI colour markup; [-] restores the previous colour.
		return (string.Format("[{0}]FPS:{1}[-]", GetHexColorForValue(lastFPSVal), lastFPSVal));
	}

	public string GetLastAverageFpsString()
	{
		lastAvgVal = AFPSCounter.Instance.fpsCounter.lastAverageValue;
		return (string.Format("[{0}]AVG:{1}[-]", GetHexColorForValue(lastAvgVal),lastAvgVal));
	}

	public string GetMemoryUsed()
	{
		return (string.Format("[{0}]RAM - Reserved:{1} | Allocated:{2}[-]", hexRegularColor,AFPSCounter.Instance.memoryCounter.lastTotalValue,AFPSCounter.Instance.memoryCounter.lastAllocatedValue));
	}

	public string GetDeviceInfo()
	{
		return (string.Format("{0}", AFPSCounter.Instance.deviceInfoCounter.lastValue));
	}

	/// <summary>
	/// Gets the hex color of the string equal to the hexa of the FPS color depending on its value,
	/// if it's greater than the highest treshold it'll be the regular color, if it's between the 
	/// highest and the lowest it'll be the Caution color and if lower the warning color. This is just
	/// used for changing the color of the fps strings
	/// </summary>
	/// <returns>The hex color for value.</returns>
	/// <param name="value">Value.</param>
	string GetHexColorForValue(float value)
	{
		// Checked lowest first, so the warning threshold should be below the caution one; at 20
		// with caution 30 and warning 15 the caution colour is used.
		if(value < FPSWarningTreshold)
			return hexWarningColor;
		else if(value < FPSCautionTreshold)
			return hexCautionColor;
		else 
			return hexRegularColor;
	}

	/// <summary>
	/// Deactivates the FPS and resets stats
	/// </summary>
	void DeactivateFPS()
	{
		AFPSCounter.Instance.fpsCounter.ResetAverage();
		AFPSCounter.Instance.fpsCounter.ResetMinMax();
		AFPSCounter.Instance.fpsCounter.Enabled = false;
	}
	
	/// <summary>
	/// Activates the FPS.
	/// </summary>
	void ActivateFPS()
	{
		AFPSCounter.Instance.fpsCounter.Enabled = true;
	}
}
