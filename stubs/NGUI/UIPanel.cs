// Stand-in for the NGUI panel and root: only the members the game's scripts use; layout and drawing are inert.
using System.Collections.Generic;
using UnityEngine;

public class UIPanel : UIRect
{
	float mAlpha = 1f;

	public float alpha
	{
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01(value); }
	}

	public void Refresh()
	{
	}
}

public class UIRoot : MonoBehaviour
{
	/// <summary>
	/// The enabled roots, in the order they were enabled.
	/// </summary>
	public static List<UIRoot> list = new List<UIRoot>();

	public int activeHeight = 720;
	public int manualWidth = 1280;

	void OnEnable()
	{
		list.Add(this);
	}

	void OnDisable()
	{
		list.Remove(this);
	}

	/// <summary>
	/// Sends the message to every object under every root, the roots included; none needs a receiver.
	/// </summary>
	public static void Broadcast(string funcName)
	{
		List<GameObject> targets = new List<GameObject>();
		foreach (UIRoot root in list.ToArray())
		{
			Collect(root.transform, targets);
		}
		foreach (GameObject go in targets)
		{
			if (go != null)
			{
				go.SendMessage(funcName, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	static void Collect(Transform t, List<GameObject> targets)
	{
		if (!t.gameObject.activeSelf)
		{
			return;
		}
		targets.Add(t.gameObject);
		for (int i = 0; i < t.childCount; i++)
		{
			Collect(t.GetChild(i), targets);
		}
	}
}
