// Object making for the scene builders, and the one generic step Unity's scene loading stands for:
// inspector fields left unset are filled with blank placeholders before Awake.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class Make
{
	// Fields whose null the game reads as "none" (e.g. a hero without a weapon gets its equipment at spawn).
	static readonly HashSet<string> keepNull = new HashSet<string> { "CharacterBase.weapon", "Bullet.prefabToSpawnOnImpact", "Bullet.owner" };
	const int MaxDepth = 3;

	static readonly Assembly game = typeof(GameManager).Assembly;
	static readonly List<GameObject> made = new List<GameObject>();
	static readonly Dictionary<GameObject, int> depth = new Dictionary<GameObject, int>();

	/// <summary>
	/// Runs a builder, then fills the unset fields of the game components it made.
	/// </summary>
	public static void Build(Action builder)
	{
		made.Clear();
		depth.Clear();
		builder();
		for (int i = 0; i < made.Count; i++)
		{
			int d;
			depth.TryGetValue(made[i], out d);
			foreach (MonoBehaviour behaviour in made[i].GetComponents<MonoBehaviour>())
			{
				if (behaviour.GetType().Assembly == game && d < MaxDepth)
				{
					FillFields(behaviour, made[i], d + 1);
				}
			}
		}
		made.Clear();
		depth.Clear();
	}

	public static GameObject New(string name, Transform parent = null, string tag = null)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
		{
			go.transform.parent = parent;
			go.layer = parent.gameObject.layer;
		}
		if (tag != null)
		{
			go.tag = tag;
		}
		made.Add(go);
		return go;
	}

	/// <summary>
	/// An asset root (no messages, not in the scene) for Instantiate and Resources.Load.
	/// </summary>
	public static GameObject Prefab(string name)
	{
		GameObject go = EngineHost.CreatePrefab(name);
		made.Add(go);
		return go;
	}

	public static T Add<T>(GameObject go) where T : Component
	{
		return (T)Add(go, typeof(T));
	}

	/// <summary>
	/// A new object carrying T (and what T requires).
	/// </summary>
	public static T New<T>(string name, Transform parent = null) where T : Component
	{
		return Add<T>(New(name, parent));
	}

	public static UILabel Label(string name, Transform parent)
	{
		return New<UILabel>(name, parent);
	}

	public static Component Add(GameObject go, Type type)
	{
		foreach (object attribute in type.GetCustomAttributes(typeof(RequireComponent), true))
		{
			foreach (FieldInfo field in attribute.GetType().GetFields())
			{
				Type required = field.GetValue(attribute) as Type;
				if (required != null && go.GetComponent(required) == null)
				{
					Add(go, required);
				}
			}
		}
		if (type == typeof(Collider))
		{
			type = typeof(BoxCollider);
		}
		if (type == typeof(Transform))
		{
			return go.transform;
		}
		return go.GetComponent(type) ?? go.AddComponent(type);
	}

	static void FillFields(object target, GameObject owner, int d)
	{
		for (Type type = target.GetType(); type != null && type.Assembly == game; type = type.BaseType)
		{
			foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				bool serialized = field.IsPublic || field.IsDefined(typeof(SerializeField), false);
				if (!serialized || field.IsInitOnly || field.IsNotSerialized || keepNull.Contains(type.Name + "." + field.Name))
				{
					continue;
				}
				object value = field.GetValue(target);
				if (value == null || (value is UnityEngine.Object && (UnityEngine.Object)value == null))
				{
					value = Blank(field.FieldType, field.Name, owner, d);
					if (value != null)
					{
						field.SetValue(target, value);
					}
				}
			}
		}
	}

	/// <summary>
	/// What Unity leaves in an unset inspector field: a placeholder object, "", an empty list, a new serializable class.
	/// </summary>
	static object Blank(Type type, string name, GameObject owner, int d)
	{
		if (IsObjectType(type))
		{
			return Placeholder(type, name, owner, d);
		}
		if (type == typeof(string))
		{
			return "";
		}
		Type element = type.IsArray ? type.GetElementType() : (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null);
		if (element != null)
		{
			IList list = type.IsArray ? Array.CreateInstance(element, IsObjectType(element) ? 1 : 0) : (IList)Activator.CreateInstance(type);
			if (IsObjectType(element))
			{
				object one = Placeholder(element, name, owner, d);
				if (type.IsArray)
				{
					list[0] = one;
				}
				else
				{
					list.Add(one);
				}
			}
			return list;
		}
		if (d <= MaxDepth * 2 && type.Assembly == game && type.IsClass && !type.IsAbstract && type.IsSerializable && !typeof(Delegate).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null)
		{
			object instance = Activator.CreateInstance(type);
			FillFields(instance, owner, d + 1);
			return instance;
		}
		return null;
	}

	static bool IsObjectType(Type type)
	{
		return type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type);
	}

	static object Placeholder(Type type, string name, GameObject owner, int d)
	{
		if (type.IsAbstract && type != typeof(Collider))
		{
			return null;
		}
		GameObject go = New(name, owner.transform);
		depth[go] = d;
		if (type == typeof(GameObject))
		{
			return go;
		}
		return Add(go, type);
	}
}
