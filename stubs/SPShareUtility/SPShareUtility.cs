// Stand-in for the SPShareUtility native share sheet: no sharing here, calls do nothing.
using UnityEngine;

public static class SPShareUtility
{
	public static void TwitterShare(string status)
	{
	}

	public static void TwitterShare(string status, Texture2D texture)
	{
	}
}
