// Stand-in for UnityEngine.GameObject: components, tags, layers, activation (firing the behaviours' lifecycle), lookup.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		// Every GameObject not yet removed after destruction, in creation order (scene objects and assets).
		internal static readonly List<GameObject> s_All = new List<GameObject>();
		// While a scene builds, Awake/OnEnable wait until it is complete.
		internal static int s_Building;

		internal readonly List<Component> m_Components = new List<Component>();
		internal Transform m_Transform;
		internal bool m_ActiveSelf = true;
		internal string m_Tag = "Untagged";
		internal bool m_DontDestroyOnLoad;
		internal bool m_PrefabRoot;

		public GameObject(string name)
		{
			m_Name = name;
			m_Transform = (Transform)Attach(typeof(Transform));
			s_All.Add(this);
		}

		public GameObject(string name, params Type[] components)
			: this(name)
		{
			foreach (Type type in components)
			{
				AddComponent(type);
			}
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return m_Transform; } }
		/// <summary>
		/// Any int is kept as the layer here, while Unity accepts only 0 to 31 and logs an error
		/// otherwise.
		/// </summary>
		public int layer { get; set; }
		public bool activeSelf { get { return m_ActiveSelf; } }

		/// <summary>
		/// The tag here can be set but not read and any string is accepted; Unity's tag also has a
		/// getter and rejects a tag not defined in the project.
		/// </summary>
		public string tag
		{
			set { m_Tag = value; }
		}

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = m_Transform; !ReferenceEquals(t, null); t = t.m_Parent)
				{
					if (!t.m_GameObject.m_ActiveSelf)
					{
						return false;
					}
				}
				return true;
			}
		}

		// Under an asset root made by EngineHost.CreatePrefab: no messages, not found, not updated.
		internal bool IsAsset
		{
			get
			{
				Transform t = m_Transform;
				while (!ReferenceEquals(t.m_Parent, null))
				{
					t = t.m_Parent;
				}
				return t.m_GameObject.m_PrefabRoot;
			}
		}

		internal bool InScene
		{
			get { return !m_Destroyed && activeInHierarchy && !IsAsset; }
		}

		public bool CompareTag(string tag)
		{
			return m_Tag == tag;
		}

		public void SetActive(bool value)
		{
			if (m_ActiveSelf != value)
			{
				m_ActiveSelf = value;
				SyncTree(this);
			}
		}

		#region Components

		// Adds a component without any message.
		internal Component Attach(Type type)
		{
			Component c = (Component)New(type);
			c.m_GameObject = this;
			m_Components.Add(c);
			if (c is MonoBehaviour)
			{
				MonoBehaviour.s_All.Add((MonoBehaviour)c);
			}
			return c;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			if (componentType.IsAbstract)
			{
				Debug.LogError("Cannot add component of abstract type " + componentType);
				return null;
			}
			// Only the first type of each RequireComponent attribute is added here, while Unity
			// adds every type the attribute names.
			foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (require.m_Type0 != null && GetComponent(require.m_Type0) == null)
				{
					AddComponent(require.m_Type0 == typeof(Collider) ? typeof(BoxCollider) : require.m_Type0);
				}
			}
			Component c = Attach(componentType);
			if (c is MonoBehaviour)
			{
				MonoBehaviour.Sync((MonoBehaviour)c);
			}
			return c;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components)
			{
				if (type.IsInstanceOfType(c) && !c.m_Destroyed)
				{
					return c;
				}
			}
			return null;
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			foreach (Component c in m_Components)
			{
				if (c is T && !c.m_Destroyed)
				{
					list.Add((T)(object)c);
				}
			}
			return list.ToArray();
		}

		// Itself, then its children that are active (their subtrees too).
		internal void CollectHierarchy(List<GameObject> list, bool includeInactive)
		{
			list.Add(this);
			foreach (Transform child in m_Transform.m_Children)
			{
				if (includeInactive || child.m_GameObject.m_ActiveSelf)
				{
					child.m_GameObject.CollectHierarchy(list, includeInactive);
				}
			}
		}

		public T GetComponentInChildren<T>()
		{
			T[] all = GetComponentsInChildren<T>();
			return all.Length > 0 ? all[0] : default(T);
		}

		/// <summary>
		/// This object itself is searched even when inactive; Unity's version without
		/// includeInactive searches only active objects, this one included.
		/// </summary>
		public T[] GetComponentsInChildren<T>()
		{
			List<GameObject> objects = new List<GameObject>();
			CollectHierarchy(objects, false);
			List<T> list = new List<T>();
			foreach (GameObject go in objects)
			{
				list.AddRange(go.GetComponents<T>());
			}
			return list.ToArray();
		}

		internal List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (Component c in m_Components)
			{
				if (c is MonoBehaviour)
				{
					list.Add((MonoBehaviour)c);
				}
			}
			return list;
		}

		public Collider collider { get { return GetComponent<Collider>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }

		#endregion

		#region Messages

		public void SendMessage(string methodName)
		{
			Deliver(methodName, null, false, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value)
		{
			Deliver(methodName, value, true, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			Deliver(methodName, value, true, options);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			Deliver(methodName, null, false, options);
		}

		// Every behaviour of this object (enabled or not) that declares the method gets it; inactive objects get nothing.
		void Deliver(string methodName, object value, bool hasValue, SendMessageOptions options)
		{
			bool received = false;
			if (!m_Destroyed && activeInHierarchy)
			{
				foreach (MonoBehaviour b in Behaviours())
				{
					if (!b.m_Destroyed && MonoBehaviour.Send(b, methodName, value, hasValue))
					{
						received = true;
					}
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		#endregion

		#region Lifecycle

		// Brings this object's behaviours in line with its state: Awake/OnEnable when it becomes live, OnDisable when not;
		// deactivation stops their coroutines.
		internal static void SyncObject(GameObject go)
		{
			if (go.m_Destroyed)
			{
				return;
			}
			bool active = go.activeInHierarchy;
			foreach (MonoBehaviour b in go.Behaviours())
			{
				MonoBehaviour.Sync(b);
				if (!active)
				{
					b.StopAllCoroutines();
				}
			}
		}

		internal static void SyncTree(GameObject go)
		{
			SyncObject(go);
			foreach (Transform child in go.m_Transform.m_Children.ToArray())
			{
				SyncTree(child.m_GameObject);
			}
		}

		#endregion

		#region Find

		/// <summary>
		/// Only an exact name match counts here; Unity's Find also takes a path with slashes to
		/// reach a child object.
		/// </summary>
		public static GameObject Find(string name)
		{
			foreach (GameObject go in s_All)
			{
				if (go.m_Name == name && go.InScene)
				{
					return go;
				}
			}
			return null;
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			GameObject[] all = FindGameObjectsWithTag(tag);
			return all.Length > 0 ? all[0] : null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in s_All)
			{
				if (go.m_Tag == tag && go.InScene)
				{
					list.Add(go);
				}
			}
			return list.ToArray();
		}

		#endregion
	}
}
