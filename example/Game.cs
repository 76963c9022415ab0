// The host's reusable part, for the command loop and the tests: start the game at its boot scene, tap handlers as
// NGUI buttons would, press keys, let time pass, and read the screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

public static class Game
{
	/// <summary>
	/// Starts the game as a new run of the app: the scene table, assets and servers registered, then the boot scene.
	/// With resetEngine (for tests, many runs in one process) first a fresh install: engine reset (PlayerPrefs
	/// cleared), game statics as at process start, and, unless keepServerData, the save server emptied.
	/// Offline: the stand-in servers are not registered (every request fails, as with no network).
	/// </summary>
	public static void Start(bool resetEngine = true, bool keepServerData = false, bool offline = false)
	{
		if (resetEngine)
		{
			EngineHost.Reset();
			ResetStatics();
			if (!keepServerData)
			{
				ContentApiServer.Clear();
			}
		}
		if (!offline)
		{
			EngineHost.RegisterServer(ContentApiServer.Host, ContentApiServer.Handle);
			EngineHost.RegisterServer(VersioningServer.Host, VersioningServer.Handle);
		}
		Assets.Register();
		Scenes.Register();
		EngineHost.LoadScene(Scenes.Boot);
	}

	/// <summary>
	/// Steps frames until the condition holds or maxSeconds of real time passed; true if it held.
	/// </summary>
	public static bool RunUntil(Func<bool> condition, float maxSeconds)
	{
		for (float t = 0f; t <= maxSeconds; t += EngineHost.FrameTime)
		{
			if (condition())
			{
				return true;
			}
			EngineHost.Step();
		}
		return condition();
	}

	public static void Wait(float seconds)
	{
		EngineHost.Run(seconds);
	}

	/// <summary>
	/// The main menu is on screen (its panel shown, done animating) with the store ready.
	/// </summary>
	public static bool MainMenuUp()
	{
		MainMenuPanel panel = UnityEngine.Object.FindObjectOfType(typeof(MainMenuPanel)) as MainMenuPanel;
		return Application.loadedLevelName == Scenes.MainMenu && panel != null && panel.gameObject.activeInHierarchy && panel.animationFinished
			&& StoreService.Instance.storeInitialized;
	}

	/// <summary>
	/// An active object by name, or by the end of its path ("CharacterItemView/ScrollView/Grid/0").
	/// </summary>
	public static GameObject Find(string name)
	{
		if (!name.Contains("/"))
		{
			return GameObject.Find(name);
		}
		Transform found = UnityEngine.Object.FindObjectsOfType(typeof(Transform)).Cast<Transform>()
			.FirstOrDefault(t => t.gameObject.activeInHierarchy && ("/" + Path(t)).EndsWith("/" + name, StringComparison.Ordinal));
		return found == null ? null : found.gameObject;
	}

	/// <summary>
	/// As an NGUI button: SendMessage of the handler to the named active object, or to its nearest parent that has the
	/// handler (a button's click reaches its panel), with the argument converted to the handler's parameter type, then
	/// one frame. False if no such active object, or if its collider is off (a locked button: NGUI delivers no click).
	/// </summary>
	public static bool Tap(string objectName, string handler, string arg = null)
	{
		GameObject target = Find(objectName);
		if (target == null || (target.collider != null && !target.collider.enabled))
		{
			return false;
		}
		for (Transform t = target.transform; t != null; t = t.parent)
		{
			if (Method(t.gameObject, handler, -1) != null)
			{
				target = t.gameObject;
				break;
			}
		}
		if (arg == null)
		{
			target.SendMessage(handler);
		}
		else
		{
			target.SendMessage(handler, Argument(target, handler, arg));
		}
		EngineHost.Step();
		return true;
	}

	static object Argument(GameObject target, string handler, string arg)
	{
		MethodInfo method = Method(target, handler, 1);
		if (method != null)
		{
			Type parameter = method.GetParameters()[0].ParameterType;
			return parameter.IsEnum ? Enum.Parse(parameter, arg, true) : Convert.ChangeType(arg, parameter, CultureInfo.InvariantCulture);
		}
		// No handler takes an argument: the engine calls one without it, or reports none.
		return arg;
	}

	/// <summary>
	/// The object's handler of that name (with that many parameters; any number when negative), or null.
	/// </summary>
	static MethodInfo Method(GameObject target, string handler, int parameters)
	{
		foreach (MonoBehaviour behaviour in target.GetComponents<MonoBehaviour>())
		{
			for (Type type = behaviour.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
			{
				MethodInfo method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == handler && (parameters < 0 || m.GetParameters().Length == parameters));
				if (method != null)
				{
					return method;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// The key is down in the next frame only; one frame runs.
	/// </summary>
	public static void Press(KeyCode key)
	{
		EngineHost.PressKey(key);
		EngineHost.Step();
	}

	/// <summary>
	/// A finger on the game area (no widget under it, so NGUI hands it to UICamera.fallThrough): down at from,
	/// dragged to to, lifted; a frame each. A tap when from and to are the same point. False outside a level.
	/// </summary>
	public static bool Swipe(Vector2 from, Vector2 to)
	{
		if (UICamera.fallThrough == null)
		{
			return false;
		}
		UICamera.lastTouchPosition = from;
		UICamera.fallThrough.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		EngineHost.Step();
		UICamera.lastTouchPosition = to;
		UICamera.fallThrough.SendMessage("OnDrag", to - from, SendMessageOptions.DontRequireReceiver);
		EngineHost.Step();
		UICamera.fallThrough.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		EngineHost.Step();
		return true;
	}

	public static void Axis(string axis, float value)
	{
		EngineHost.SetAxis(axis, value);
	}

	/// <summary>
	/// The loaded scene, then every active NGUI panel (by path) with the texts of its own active labels, then the
	/// visible labels outside panels.
	/// </summary>
	public static string Screen()
	{
		StringBuilder text = new StringBuilder();
		text.AppendLine("scene " + Application.loadedLevelName);
		List<UIPanel> panels = UnityEngine.Object.FindObjectsOfType(typeof(UIPanel)).Cast<UIPanel>().ToList();
		List<UILabel> labels = UnityEngine.Object.FindObjectsOfType(typeof(UILabel)).Cast<UILabel>().ToList();
		foreach (UIPanel panel in panels.OrderBy(p => Path(p.transform), StringComparer.Ordinal))
		{
			text.AppendLine("[" + panel.name + "]");
			Labels(text, labels.Where(l => OwnPanel(l.transform) == panel));
		}
		// Messages shown outside any panel (wave and level names), while visible.
		Labels(text, labels.Where(l => OwnPanel(l.transform) == null && l.alpha > 0f));
		return text.ToString();
	}

	static void Labels(StringBuilder text, IEnumerable<UILabel> labels)
	{
		foreach (UILabel label in labels.Where(l => !string.IsNullOrEmpty(l.text)).OrderBy(l => Path(l.transform), StringComparer.Ordinal))
		{
			text.AppendLine("  " + label.name + ": " + label.text);
		}
	}

	static UIPanel OwnPanel(Transform t)
	{
		for (; t != null; t = t.parent)
		{
			UIPanel panel = t.GetComponent<UIPanel>();
			if (panel != null)
			{
				return panel;
			}
		}
		return null;
	}

	static string Path(Transform t)
	{
		return t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
	}

	/// <summary>
	/// What the boot start-up left: configuration, user data, store, energy, versioning.
	/// </summary>
	public static string Status()
	{
		return string.Format(CultureInfo.InvariantCulture,
			"config: costToPlay {0}, maxPlayerEnergy {1}; user data: last unlocked level {2}, leader {3}; store initialised: {4}, candy {5}; energy {6}; versioning ready: {7}",
			ConfigurationManager.Instance.GetInt("costToPlay"), ConfigurationManager.Instance.GetInt("maxPlayerEnergy"),
			UserDataManager.Instance.GetLastUnlockedLevel(), UserDataManager.Instance.GetLeaderID(), StoreService.Instance.storeInitialized,
			StoreService.Instance.GetTotalCurrency(), EnergyManager.Instance.GetString(), VersioningService.Instance.IsReady());
	}

	/// <summary>
	/// Starts a level scene directly, with its level file as a level button would pass it (for tests).
	/// </summary>
	public static void LoadLevel(int level)
	{
		WaveManager.globalGameplayData = Levels.Load(level);
		WaveManager.nextGlobalGameplayData = level < Levels.Count ? Levels.Load(level + 1) : null;
		EngineHost.LoadScene(Levels.SceneName(level));
	}

	static Dictionary<FieldInfo, object> initialStatics;

	/// <summary>
	/// The game's statics as a new process has them (tests run many starts in one process): the values the static
	/// initializers gave, noted at the first start, are put back; singletons are forgotten.
	/// </summary>
	static void ResetStatics()
	{
		bool first = initialStatics == null;
		if (first)
		{
			initialStatics = new Dictionary<FieldInfo, object>();
		}
		foreach (Type type in typeof(GameManager).Assembly.GetTypes())
		{
			if (type.ContainsGenericParameters)
			{
				continue;
			}
			if (first)
			{
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(type.TypeHandle);
			}
			foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (field.IsLiteral || field.IsInitOnly)
				{
					continue;
				}
				if (first)
				{
					initialStatics[field] = field.GetValue(null);
				}
				else
				{
					field.SetValue(null, initialStatics[field]);
				}
			}
			for (Type b = type.BaseType; b != null; b = b.BaseType)
			{
				if (b.IsGenericType && b.GetGenericTypeDefinition() == typeof(MonoSingleton<>))
				{
					b.GetField("instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
				}
			}
		}
	}
}
