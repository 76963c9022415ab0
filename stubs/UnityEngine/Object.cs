// Stand-in for UnityEngine.Object: names, "== null" once destroyed, Instantiate (a serialized-field copy), Destroy, Find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		internal string m_Name = "";
		internal bool m_Destroyed;

		struct PendingDestroy
		{
			public Object target;
			public double due;
		}

		static readonly List<PendingDestroy> s_DestroyQueue = new List<PendingDestroy>();
		static readonly Dictionary<Type, bool> s_Serializable = new Dictionary<Type, bool>();
		static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();
		const int MaxCopyDepth = 7;

		public string name
		{
			get
			{
				Component c = this as Component;
				return c != null && !ReferenceEquals(c.m_GameObject, null) ? c.m_GameObject.m_Name : m_Name;
			}
			set
			{
				Component c = this as Component;
				if (c != null && !ReferenceEquals(c.m_GameObject, null))
				{
					c.m_GameObject.m_Name = value;
				}
				else
				{
					m_Name = value;
				}
			}
		}

		public override string ToString()
		{
			return m_Destroyed ? "null" : name + " (" + GetType() + ")";
		}

		static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || o.m_Destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		#region Destroy

		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			if (!IsNull(obj))
			{
				s_DestroyQueue.Add(new PendingDestroy { target = obj, due = Time.s_Time + Math.Max(t, 0f) });
			}
		}

		public static void DestroyImmediate(Object obj)
		{
			if (!IsNull(obj))
			{
				DestroyNow(obj);
			}
		}

		public static void DontDestroyOnLoad(Object target)
		{
			// The flag is set on any GameObject found here, a child as well as a root, whereas
			// Unity accepts only root GameObjects for this call.
			GameObject go = target as GameObject ?? (target is Component ? ((Component)target).m_GameObject : null);
			if (!IsNull(go))
			{
				go.m_DontDestroyOnLoad = true;
			}
		}

		// End of frame: everything destroyed without delay, and the delayed ones whose time has come.
		internal static void ProcessDestroyQueue()
		{
			if (s_DestroyQueue.Count == 0)
			{
				return;
			}
			List<Object> now = new List<Object>();
			for (int i = 0; i < s_DestroyQueue.Count; i++)
			{
				if (s_DestroyQueue[i].due <= Time.s_Time + 1e-5)
				{
					now.Add(s_DestroyQueue[i].target);
					s_DestroyQueue.RemoveAt(i--);
				}
			}
			foreach (Object o in now)
			{
				if (!IsNull(o))
				{
					DestroyNow(o);
				}
			}
		}

		internal static void ClearDestroyQueue()
		{
			s_DestroyQueue.Clear();
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.m_Destroyed)
			{
				return;
			}
			GameObject go = obj as GameObject;
			if (go != null)
			{
				DestroyGameObject(go);
				return;
			}
			Component c = obj as Component;
			if (c == null)
			{
				obj.m_Destroyed = true;
				return;
			}
			if (c is Transform)
			{
				Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
				return;
			}
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null)
			{
				if (b.m_Active)
				{
					b.m_Active = false;
					MonoBehaviour.Send(b, "OnDisable");
				}
				if (b.m_Awoken)
				{
					MonoBehaviour.Send(b, "OnDestroy");
				}
				b.StopAllCoroutines();
			}
			c.m_Destroyed = true;
			c.m_GameObject.m_Components.Remove(c);
		}

		static void DestroyGameObject(GameObject root)
		{
			List<GameObject> all = new List<GameObject>();
			root.CollectHierarchy(all, true);
			foreach (GameObject go in all)
			{
				foreach (MonoBehaviour b in go.Behaviours())
				{
					if (b.m_Active && !b.m_Destroyed)
					{
						b.m_Active = false;
						MonoBehaviour.Send(b, "OnDisable");
					}
				}
			}
			foreach (GameObject go in all)
			{
				foreach (MonoBehaviour b in go.Behaviours())
				{
					if (b.m_Awoken && !b.m_Destroyed)
					{
						MonoBehaviour.Send(b, "OnDestroy");
					}
				}
			}
			foreach (GameObject go in all)
			{
				foreach (Component c in go.m_Components)
				{
					c.m_Destroyed = true;
					if (c is MonoBehaviour)
					{
						((MonoBehaviour)c).StopAllCoroutines();
					}
				}
				go.m_Destroyed = true;
			}
			Transform parent = root.m_Transform.m_Parent;
			if (!ReferenceEquals(parent, null))
			{
				parent.m_Children.Remove(root.m_Transform);
				root.m_Transform.m_Parent = null;
			}
		}

		#endregion

		#region Find

		public static T FindObjectOfType<T>() where T : Object
		{
			return FindObjectOfType(typeof(T)) as T;
		}

		public static Object FindObjectOfType(Type type)
		{
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}

		/// <summary>
		/// Only components on GameObjects are searched, so asking for GameObject, Material, Shader
		/// or another non-component type always gives an empty array here, whereas Unity also
		/// returns loaded objects of those types.
		/// </summary>
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> list = new List<Object>();
			foreach (GameObject go in GameObject.s_All)
			{
				if (go.InScene)
				{
					foreach (Component c in go.m_Components)
					{
						if (type.IsInstanceOfType(c) && !c.m_Destroyed)
						{
							list.Add(c);
						}
					}
				}
			}
			return list.ToArray();
		}

		// Components on scene objects that are active in the hierarchy (not assets, not destroyed).
		internal static List<T> FindAllActive<T>() where T : Component
		{
			List<T> list = new List<T>();
			foreach (GameObject go in GameObject.s_All)
			{
				if (go.InScene)
				{
					foreach (Component c in go.m_Components)
					{
						T t = c as T;
						if (t != null && !c.m_Destroyed)
						{
							list.Add(t);
						}
					}
				}
			}
			return list;
		}

		#endregion

		#region Instantiate

		public static Object Instantiate(Object original)
		{
			return Clone(original, null, null);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Clone(original, position, rotation);
		}

		static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (IsNull(original))
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject source = original as GameObject ?? (original is Component ? ((Component)original).m_GameObject : null);
			if (source == null)
			{
				Object copy = (Object)New(original.GetType());
				map[original] = copy;
				CopyFields(original, copy, original.GetType(), map, 0);
				copy.m_Name = original.m_Name + "(Clone)";
				return copy;
			}
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			GameObject clone = CloneHierarchy(source, null, map, pairs);
			clone.m_Name = source.m_Name + "(Clone)";
			Transform t = clone.m_Transform;
			t.m_LocalPosition = position ?? source.m_Transform.position;
			t.m_LocalRotation = rotation ?? source.m_Transform.rotation;
			foreach (KeyValuePair<Component, Component> p in pairs)
			{
				CopyFields(p.Key, p.Value, p.Key.GetType(), map, 0);
				if (p.Key is Behaviour)
				{
					((Behaviour)p.Value).m_Enabled = ((Behaviour)p.Key).m_Enabled;
				}
			}
			GameObject.SyncTree(clone);
			return map[original];
		}

		static GameObject CloneHierarchy(GameObject source, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject go = new GameObject(source.m_Name);
			go.m_Tag = source.m_Tag;
			go.layer = source.layer;
			go.m_ActiveSelf = source.m_ActiveSelf;
			Transform st = source.m_Transform, t = go.m_Transform;
			t.m_LocalPosition = st.m_LocalPosition;
			t.m_LocalRotation = st.m_LocalRotation;
			t.m_LocalScale = st.m_LocalScale;
			t.Attach(parent);
			map[source] = go;
			map[st] = t;
			foreach (Component c in source.m_Components)
			{
				if (c is Transform || c.m_Destroyed)
				{
					continue;
				}
				Component copy = go.Attach(c.GetType());
				map[c] = copy;
				pairs.Add(new KeyValuePair<Component, Component>(c, copy));
			}
			foreach (Transform child in st.m_Children.ToArray())
			{
				CloneHierarchy(child.m_GameObject, t, map, pairs);
			}
			return go;
		}

		internal static object New(Type type)
		{
			try
			{
				return Activator.CreateInstance(type, true);
			}
			catch (MissingMethodException)
			{
				return RuntimeHelpers.GetUninitializedObject(type);
			}
		}

		static bool IsEngine(Type t)
		{
			return t.Assembly == typeof(Object).Assembly;
		}

		// Unity's serialization rule: the fields a copy keeps. Engine types keep all their state.
		static FieldInfo[] SerializedFields(Type type)
		{
			FieldInfo[] fields;
			if (!s_Fields.TryGetValue(type, out fields))
			{
				List<FieldInfo> list = new List<FieldInfo>();
				for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType) && t != typeof(Object) && t != typeof(Component)
					&& t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
				{
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						bool kept = IsEngine(t) || !f.IsNotSerialized && !f.IsInitOnly
							&& (f.IsPublic || f.IsDefined(typeof(SerializeField), false) || f.Name.EndsWith("k__BackingField", StringComparison.Ordinal));
						if (kept && (IsSerializable(f.FieldType) || IsEngine(t) && f.FieldType.IsValueType))
						{
							list.Add(f);
						}
					}
				}
				fields = list.ToArray();
				s_Fields[type] = fields;
			}
			return fields;
		}

		static bool IsSerializable(Type t)
		{
			bool result;
			if (s_Serializable.TryGetValue(t, out result))
			{
				return result;
			}
			s_Serializable[t] = false;
			Type element = t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
			{
				result = true;
			}
			else if (element != null)
			{
				result = (!t.IsArray || t.GetArrayRank() == 1) && !element.IsArray && !typeof(IList).IsAssignableFrom(element) && IsSerializable(element);
			}
			else if (typeof(Delegate).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface || t.IsGenericTypeDefinition)
			{
				result = false;
			}
			else
			{
				result = IsEngine(t) || t.Assembly != typeof(object).Assembly && !(t.Namespace ?? "").StartsWith("System", StringComparison.Ordinal) && t.IsSerializable;
			}
			s_Serializable[t] = result;
			return result;
		}

		static void CopyFields(object from, object to, Type type, Dictionary<Object, Object> map, int depth)
		{
			foreach (FieldInfo f in SerializedFields(type))
			{
				f.SetValue(to, CopyValue(f.GetValue(from), map, depth));
			}
		}

		static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
		{
			if (value == null)
			{
				return null;
			}
			Object o = value as Object;
			if (!ReferenceEquals(o, null))
			{
				Object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			Type t = value.GetType();
			if (t.IsPrimitive || t.IsEnum || value is string || t.IsValueType && (IsEngine(t) || !IsSerializable(t)))
			{
				return value;
			}
			Array array = value as Array;
			if (array != null)
			{
				Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
				{
					copy.SetValue(CopyValue(array.GetValue(i), map, depth), i);
				}
				return copy;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)value)
				{
					copy.Add(CopyValue(item, map, depth));
				}
				return copy;
			}
			if (depth >= MaxCopyDepth || !IsSerializable(t))
			{
				return t.IsValueType ? Activator.CreateInstance(t) : null;
			}
			object clone = New(t);
			CopyFields(value, clone, t, map, depth + 1);
			return clone;
		}

		#endregion
	}
}
