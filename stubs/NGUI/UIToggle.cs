// Stand-in for the NGUI toggle and its event delegates: only the members the game's scripts use, with NGUI's change notification and radio groups.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// A handler bound to a control, as a scene binds it: a method of a behaviour, called with the
/// control's new value if it takes one argument, else with none.
/// </summary>
[System.Serializable]
public class EventDelegate
{
	public MonoBehaviour target;
	public string methodName;

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		this.target = target;
		this.methodName = methodName;
	}

	public void Execute(object value)
	{
		if (target == null)
		{
			return;
		}
		const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		for (System.Type type = target.GetType(); type != null; type = type.BaseType)
		{
			foreach (MethodInfo method in type.GetMethods(flags))
			{
				int count = method.GetParameters().Length;
				if (method.Name == methodName && count <= 1)
				{
					method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, count == 1 ? new object[] { value } : null, null);
					return;
				}
			}
		}
		Debug.LogError("EventDelegate: no method " + methodName + " on " + target.GetType().Name);
	}

	public static void Execute(List<EventDelegate> list, object value)
	{
		foreach (EventDelegate del in list.ToArray())
		{
			del.Execute(value);
		}
	}
}

public class UIToggle : MonoBehaviour
{
	/// <summary>
	/// The enabled toggles, searched for the other members of a group.
	/// </summary>
	static List<UIToggle> list = new List<UIToggle>();

	/// <summary>
	/// The toggle whose handlers are running; changes made meanwhile notify nobody.
	/// </summary>
	static UIToggle current;

	/// <summary>
	/// Toggles with the same non-zero group are radio buttons: turning one on turns the others off.
	/// </summary>
	public int group;

	/// <summary>
	/// The value applied at Start; value assignments before Start land here.
	/// </summary>
	public bool startsActive;

	/// <summary>
	/// Handlers called with the new bool on every real change (the host binds them as the scene did).
	/// </summary>
	public List<EventDelegate> onChange = new List<EventDelegate>();

	bool mIsActive;
	bool mStarted;

	public bool value
	{
		get { return mStarted ? mIsActive : startsActive; }
		set
		{
			if (mStarted)
			{
				Set(value);
			}
			else
			{
				startsActive = value;
			}
		}
	}

	void OnEnable()
	{
		list.Add(this);
	}

	void OnDisable()
	{
		list.Remove(this);
	}

	void Start()
	{
		mStarted = true;
		mIsActive = !startsActive;
		Set(startsActive);
	}

	/// <summary>
	/// A tap flips the toggle; a radio button that is on stays on.
	/// </summary>
	void OnClick()
	{
		if (enabled && !(group != 0 && value))
		{
			value = !value;
		}
	}

	void Set(bool state)
	{
		if (state == mIsActive)
		{
			return;
		}
		if (state && group != 0)
		{
			foreach (UIToggle other in list.ToArray())
			{
				if (other != this && other.group == group && other.value)
				{
					other.value = false;
				}
			}
		}
		mIsActive = state;
		if (current == null)
		{
			current = this;
			try
			{
				EventDelegate.Execute(onChange, state);
			}
			finally
			{
				current = null;
			}
		}
	}
}
