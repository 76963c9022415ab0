// Stand-in for the NGUI widgets (rect, widget, sprite, texture, label): only the members the game's scripts use; layout and drawing are inert.
using UnityEngine;

/// <summary>
/// Base of widgets and panels.
/// </summary>
public abstract class UIRect : MonoBehaviour
{
	/// <summary>
	/// An anchor side; only its pixel offset is kept.
	/// </summary>
	public class AnchorPoint
	{
		public int absolute;
	}

	public AnchorPoint rightAnchor = new AnchorPoint();

	public Transform cachedTransform
	{
		get { return transform; }
	}

	/// <summary>
	/// The nearest UIRect above this one in the hierarchy, or null.
	/// </summary>
	public UIRect parent
	{
		get
		{
			for (Transform t = transform.parent; t != null; t = t.parent)
			{
				UIRect rect = t.GetComponent<UIRect>();
				if (rect != null)
				{
					return rect;
				}
			}
			return null;
		}
	}
}

public class UIWidget : UIRect
{
	public delegate void OnDimensionsChanged();

	/// <summary>
	/// Called once, late in the frame, after width or height changed.
	/// </summary>
	public OnDimensionsChanged onChange;

	public Color color = Color.white;
	public int depth;
	public UIPanel panel;

	int mWidth = 100;
	int mHeight = 100;
	bool mDimensionsChanged;

	public float alpha
	{
		get { return color.a; }
		set { color.a = value; }
	}

	public int width
	{
		get { return mWidth; }
		set
		{
			mDimensionsChanged |= mWidth != value;
			mWidth = value;
		}
	}

	public int height
	{
		get { return mHeight; }
		set
		{
			mDimensionsChanged |= mHeight != value;
			mHeight = value;
		}
	}

	void LateUpdate()
	{
		if (mDimensionsChanged)
		{
			mDimensionsChanged = false;
			if (onChange != null)
			{
				onChange();
			}
		}
	}
}

public class UIBasicSprite : UIWidget
{
	public enum Flip
	{
		Nothing,
		Horizontally,
	}

	public Flip flip = Flip.Nothing;

	float mFillAmount = 1f;

	public float fillAmount
	{
		get { return mFillAmount; }
		set { mFillAmount = Mathf.Clamp01(value); }
	}
}

public class UISprite : UIBasicSprite
{
	public string spriteName;
}

public class UITexture : UIBasicSprite
{
	public Texture mainTexture;
}

public class UILabel : UIWidget
{
	/// <summary>
	/// The raw text, markup such as [ff0000]...[-] included.
	/// </summary>
	public string text = "";
}
