// Stand-in for the NGUI progress bar, slider, input, grid, table and scroll views: only the members the game's scripts use; layout and scrolling are inert.
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
	public UIWidget foregroundWidget;
	public UIWidget backgroundWidget;

	float mValue = 1f;

	/// <summary>
	/// The fill, kept within 0..1.
	/// </summary>
	public float value
	{
		get { return mValue; }
		set { mValue = Mathf.Clamp01(value); }
	}
}

public class UISlider : UIProgressBar
{
}

public class UIInput : MonoBehaviour
{
	/// <summary>
	/// The label that shows, and holds, the typed text.
	/// </summary>
	public UILabel label;
}

public class UIGrid : MonoBehaviour
{
	public bool repositionNow;

	public void Reposition()
	{
		repositionNow = false;
	}
}

public class UITable : MonoBehaviour
{
	public bool repositionNow;
}

public class UIScrollView : MonoBehaviour
{
	public void ResetPosition()
	{
	}
}

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;
}
