using UnityEngine;

/// <summary>
/// This class is a static wrapper for the Messenger class so you don't have to declare it in every MonoBehaviour including it
/// </summary>
public static class EventManager
{
	/// <summary>
	/// Plain forwards to Messenger; each arity below has its own listener table, so a listener
	/// added through one arity is not reached by a broadcast through another.
	/// </summary>
	public static void AddListener (string gameEvent, Callback callback)
	{
		Messenger.AddListener (gameEvent, callback);
	}
	
	public static void RemoveListener (string gameEvent, Callback callback)
	{
		Messenger.RemoveListener (gameEvent, callback);
	}
	
	public static void Broadcast (string gameEvent)
	{
		Messenger.Broadcast (gameEvent);
	}
	
	/// <summary>
	/// The mode is handed to Messenger unchanged; GUIManager passes DONT_REQUIRE_LISTENER when
	/// nobody may be listening.
	/// </summary>
	public static void Broadcast (string gameEvent, MessengerMode mode)
	{
		Messenger.Broadcast (gameEvent, mode);
	}
}

//----------------Templated version of the static Messenger wrapper------------------
// one argument
/// <summary>
/// This class is a static wrapper for the <see cref="Messenger<T>"/> class so you don't have to declare it in every MonoBehaviour including it
/// </summary>
/// <typeparam name='T'>
/// The 1st type parameter.
/// </typeparam>
public static class EventManager<T>
{
	public static void AddListener (string gameEvent, Callback<T> callback)
	{
		Messenger<T>.AddListener (gameEvent, callback);
	}

	public static void RemoveListener (string gameEvent, Callback<T> callback)
	{
		Messenger<T>.RemoveListener (gameEvent, callback);
	}

	public static void Broadcast (string gameEvent, T arg1)
	{
		Messenger<T>.Broadcast (gameEvent, arg1);
	}

	public static void Broadcast (string gameEvent, T arg1, MessengerMode mode)
	{
		Messenger<T>.Broadcast (gameEvent, arg1, mode);
	}
}

//-----------------------------------------------------------------------------------

// two arguments
public static class EventManager<T, U>
{
	public static void AddListener (string gameEvent, Callback<T, U> callback)
	{
		Messenger<T, U>.AddListener (gameEvent, callback);
	}

	public static void RemoveListener (string gameEvent, Callback<T, U> callback)
	{
		Messenger<T, U>.RemoveListener (gameEvent, callback);
	}

	public static void Broadcast (string gameEvent, T arg1, U arg2)
	{
		Messenger<T, U>.Broadcast (gameEvent, arg1, arg2);
	}

	public static void Broadcast (string gameEvent, T arg1, U arg2, MessengerMode mode)
	{
		Messenger<T, U>.Broadcast (gameEvent, arg1, arg2, mode);
	}
}

//-----------------------------------------------------------------------------------

// three arguments

public static class EventManager<T, U, V>
{
	public static void AddListener (string gameEvent, Callback<T, U, V> callback)
	{
		Messenger<T, U, V>.AddListener (gameEvent, callback);
	}
	
	public static void RemoveListener (string gameEvent, Callback<T, U, V> callback)
	{
		Messenger<T, U, V>.RemoveListener (gameEvent, callback);
	}
	
	public static void Broadcast (string gameEvent, T arg1, U arg2, V arg3)
	{
		Messenger<T, U, V>.Broadcast (gameEvent, arg1, arg2, arg3);
	}
	
	public static void Broadcast (string gameEvent, T arg1, U arg2, V arg3, MessengerMode mode)
	{
		Messenger<T, U, V>.Broadcast (gameEvent, arg1, arg2, arg3, mode);
	}
}
