// Stand-in for the SPShareUtility native share sheet: no sharing here, the status is only noted.
using UnityEngine;

public static class SPShareUtility
{
	/// <summary>
	/// The last status the game asked to share.
	/// </summary>
	public static string lastStatus { get; private set; }

	public static void TwitterShare(string status)
	{
		lastStatus = status;
	}

	public static void TwitterShare(string status, Texture2D texture)
	{
		lastStatus = status;
	}
}
