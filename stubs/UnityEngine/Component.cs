// Stand-ins for Component, Behaviour and MonoBehaviour: messages found by name up the class chain, lifecycle, Invoke, coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_GameObject;

		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject.m_Transform; } }

		public bool CompareTag(string tag)
		{
			return m_GameObject.CompareTag(tag);
		}

		public T GetComponent<T>()
		{
			return m_GameObject.GetComponent<T>();
		}

		public T GetComponentInChildren<T>()
		{
			return m_GameObject.GetComponentInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>()
		{
			return m_GameObject.GetComponentsInChildren<T>();
		}

		public void SendMessage(string methodName)
		{
			m_GameObject.SendMessage(methodName);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			m_GameObject.SendMessage(methodName, value, options);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			m_GameObject.SendMessage(methodName, options);
		}

		public Collider collider { get { return m_GameObject.collider; } }
		public Rigidbody rigidbody { get { return m_GameObject.rigidbody; } }
		public Renderer renderer { get { return m_GameObject.renderer; } }
	}

	public class Behaviour : Component
	{
		internal bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled != value)
				{
					m_Enabled = value;
					if (this is MonoBehaviour)
					{
						MonoBehaviour.Sync((MonoBehaviour)this);
					}
				}
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		struct PendingInvoke
		{
			public MonoBehaviour owner;
			public string method;
			public double due;
			public int frame;
		}

		// Every behaviour not yet removed after destruction, in creation order.
		internal static readonly List<MonoBehaviour> s_All = new List<MonoBehaviour>();
		static readonly List<MonoBehaviour> s_PendingStart = new List<MonoBehaviour>();
		static readonly List<PendingInvoke> s_Invokes = new List<PendingInvoke>();
		static readonly Dictionary<Type, Dictionary<string, Handler>> s_Methods = new Dictionary<Type, Dictionary<string, Handler>>();

		internal bool m_Awoken;
		internal bool m_Active;
		internal bool m_Started;
		internal bool m_PendingStart;
		internal List<Coroutine> m_Coroutines;

		#region Messages

		// A message's methods of that name, taking no value or one, from the most derived class that declares any.
		sealed class Handler
		{
			public MethodInfo none;
			public MethodInfo one;
			public Type valueType;
		}

		static Handler FindHandler(Type type, string name)
		{
			Dictionary<string, Handler> byName;
			if (!s_Methods.TryGetValue(type, out byName))
			{
				byName = new Dictionary<string, Handler>();
				s_Methods[type] = byName;
			}
			Handler found;
			if (!byName.TryGetValue(name, out found))
			{
				for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
				{
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						ParameterInfo[] ps = m.GetParameters();
						if (m.Name == name && !m.IsGenericMethodDefinition && ps.Length <= 1)
						{
							found = found ?? new Handler();
							if (ps.Length == 0)
							{
								found.none = m;
							}
							else
							{
								found.one = m;
								found.valueType = ps[0].ParameterType;
							}
						}
					}
				}
				byName[name] = found;
			}
			return found;
		}

		internal static bool Send(MonoBehaviour b, string name)
		{
			object result;
			return Send(b, name, null, false, out result);
		}

		internal static bool Send(MonoBehaviour b, string name, object value, bool hasValue)
		{
			object result;
			return Send(b, name, value, hasValue, out result);
		}

		// Calls the method with the value (converted if needed), or without it if it takes none. Exceptions are logged.
		internal static bool Send(MonoBehaviour b, string name, object value, bool hasValue, out object result)
		{
			result = null;
			Handler h = FindHandler(b.GetType(), name);
			if (h == null)
			{
				return false;
			}
			MethodInfo m = hasValue ? h.one ?? h.none : h.none ?? h.one;
			object[] args = null;
			if (m == h.one)
			{
				Type pt = h.valueType;
				object arg = value;
				if (arg == null)
				{
					arg = pt.IsValueType ? Activator.CreateInstance(pt) : null;
				}
				else if (!pt.IsInstanceOfType(arg) && arg is IConvertible && (pt.IsPrimitive || pt.IsEnum))
				{
					arg = pt.IsEnum ? Enum.ToObject(pt, arg) : Convert.ChangeType(arg, pt, CultureInfo.InvariantCulture);
				}
				args = new object[] { arg };
			}
			try
			{
				result = m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, args, null);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
			return true;
		}

		#endregion

		#region Lifecycle

		// Awake once the object is live (active, in the scene, no scene being built); OnEnable/OnDisable as it becomes
		// live and enabled or stops being so; Start waits for the next frame.
		internal static void Sync(MonoBehaviour b)
		{
			if (b.m_Destroyed)
			{
				return;
			}
			GameObject go = b.m_GameObject;
			if (!b.m_Awoken && GameObject.s_Building == 0 && go.InScene)
			{
				b.m_Awoken = true;
				Send(b, "Awake");
			}
			bool live = b.m_Awoken && !b.m_Destroyed && b.m_Enabled && GameObject.s_Building == 0 && go.InScene;
			if (live && !b.m_Active)
			{
				b.m_Active = true;
				if (!b.m_Started && !b.m_PendingStart)
				{
					b.m_PendingStart = true;
					s_PendingStart.Add(b);
				}
				Send(b, "OnEnable");
			}
			else if (!live && b.m_Active)
			{
				b.m_Active = false;
				Send(b, "OnDisable");
			}
		}

		// Start for every behaviour enabled since, including those made by other Starts.
		internal static void RunPendingStarts()
		{
			bool any = true;
			while (any)
			{
				any = false;
				foreach (MonoBehaviour b in s_PendingStart.ToArray())
				{
					if (b.m_Destroyed)
					{
						s_PendingStart.Remove(b);
					}
					else if (b.m_Active && !b.m_Started)
					{
						s_PendingStart.Remove(b);
						b.m_PendingStart = false;
						b.m_Started = true;
						any = true;
						object result;
						Send(b, "Start", null, false, out result);
						IEnumerator routine = result as IEnumerator;
						if (routine != null && !b.m_Destroyed)
						{
							b.StartCoroutine(routine);
						}
					}
				}
			}
		}

		internal static void RunUpdate(string message)
		{
			foreach (MonoBehaviour b in s_All.ToArray())
			{
				if (b.m_Started && b.m_Active && !b.m_Destroyed)
				{
					Send(b, message);
				}
			}
		}

		// Sends to every awake behaviour on an active scene object.
		internal static void Broadcast(string message, object value, bool hasValue)
		{
			foreach (MonoBehaviour b in s_All.ToArray())
			{
				if (b.m_Awoken && !b.m_Destroyed && b.m_GameObject.InScene)
				{
					Send(b, message, value, hasValue);
				}
			}
		}

		internal static void Prune()
		{
			s_All.RemoveAll(b => b.m_Destroyed);
			GameObject.s_All.RemoveAll(go => go.m_Destroyed);
		}

		internal static void ClearAll()
		{
			s_PendingStart.Clear();
			s_Invokes.Clear();
		}

		#endregion

		#region Invoke

		public void Invoke(string methodName, float time)
		{
			s_Invokes.Add(new PendingInvoke { owner = this, method = methodName, due = Time.s_Time + time, frame = Time.s_Frame });
		}

		public void CancelInvoke()
		{
			s_Invokes.RemoveAll(i => ReferenceEquals(i.owner, this));
		}

		// Scaled time; never in the frame the Invoke was made.
		internal static void RunInvokes()
		{
			PendingInvoke[] all = s_Invokes.ToArray();
			foreach (PendingInvoke i in all)
			{
				if (i.owner.m_Destroyed)
				{
					s_Invokes.Remove(i);
				}
				else if (i.frame < Time.s_Frame && i.due <= Time.s_Time + 1e-5 && s_Invokes.Remove(i))
				{
					if (!Send(i.owner, i.method))
					{
						Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
					}
				}
			}
		}

		#endregion

		#region Coroutines

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null)
			{
				return null;
			}
			if (!m_GameObject.activeInHierarchy || m_Destroyed)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			return Coroutine.Start(this, routine);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			object result;
			if (!Send(this, methodName, null, false, out result))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
			}
			return StartCoroutine(result as IEnumerator);
		}

		public void StopAllCoroutines()
		{
			if (m_Coroutines == null)
			{
				return;
			}
			List<Coroutine> list = m_Coroutines;
			m_Coroutines = null;
			foreach (Coroutine c in list)
			{
				c.Stop();
			}
		}

		#endregion
	}
}
