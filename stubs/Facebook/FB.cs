// Stand-in for the Facebook SDK: no Facebook here, so never initialized nor logged in.
public static class FB
{
	public static bool IsInitialized
	{
		get { return false; }
	}

	public static bool IsLoggedIn
	{
		get { return false; }
	}
}

public class FBResult
{
	public string Text { get; private set; }
	public string Error { get; private set; }

	public FBResult(string text, string error)
	{
		Text = text;
		Error = error;
	}
}

namespace Facebook
{
	/// <summary>
	/// Callback that receives the result of a Facebook request.
	/// </summary>
	public delegate void FacebookDelegate(FBResult result);
}
