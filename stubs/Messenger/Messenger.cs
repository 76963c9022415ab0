// Stand-in for the Messenger library behind EventManager: named events with listeners of 0 to 3 arguments.
using System;
using System.Collections.Generic;

public delegate void Callback();
public delegate void Callback<T>(T arg1);
public delegate void Callback<T, U>(T arg1, U arg2);
public delegate void Callback<T, U, V>(T arg1, U arg2, V arg3);

public enum MessengerMode
{
	DONT_REQUIRE_LISTENER,
	REQUIRE_LISTENER,
}

/// <summary>
/// Thrown by a broadcast in REQUIRE_LISTENER mode when nobody listens to the event.
/// </summary>
public class BroadcastException : Exception
{
	public BroadcastException(string msg) : base(msg)
	{
	}
}

/// <summary>
/// One listener table per callback type: each event name maps to a multicast delegate.
/// </summary>
static class MessengerTable<D> where D : Delegate
{
	/// <summary>
	/// Keyed by callback type, so one event name used with another argument count is a separate
	/// event here; the library keeps one table for all event names and throws on a signature
	/// mismatch.
	/// </summary>
	static readonly Dictionary<string, Delegate> table = new Dictionary<string, Delegate>();

	public static void Add(string eventType, D handler)
	{
		Delegate d;
		table.TryGetValue(eventType, out d);
		table[eventType] = Delegate.Combine(d, handler);
	}

	public static void Remove(string eventType, D handler)
	{
		Delegate d;
		if (!table.TryGetValue(eventType, out d))
		{
			// Ignored here; the library throws a ListenerException when removing from an event
			// that has no listeners.
			return;
		}
		d = Delegate.Remove(d, handler);
		if (d == null)
		{
			table.Remove(eventType);
		}
		else
		{
			table[eventType] = d;
		}
	}

	/// <summary>
	/// The listeners present now, or null (an exception in REQUIRE_LISTENER mode) when there are none.
	/// </summary>
	public static D Get(string eventType, MessengerMode mode)
	{
		Delegate d;
		if (table.TryGetValue(eventType, out d))
		{
			return (D)d;
		}
		if (mode == MessengerMode.REQUIRE_LISTENER)
		{
			throw new BroadcastException("Broadcasting message \"" + eventType + "\" but no listener found.");
		}
		return null;
	}
}

public static class Messenger
{
	public static void AddListener(string eventType, Callback handler)
	{
		MessengerTable<Callback>.Add(eventType, handler);
	}

	public static void RemoveListener(string eventType, Callback handler)
	{
		MessengerTable<Callback>.Remove(eventType, handler);
	}

	public static void Broadcast(string eventType)
	{
		Broadcast(eventType, MessengerMode.REQUIRE_LISTENER);
	}

	public static void Broadcast(string eventType, MessengerMode mode)
	{
		Callback callback = MessengerTable<Callback>.Get(eventType, mode);
		if (callback != null)
		{
			callback();
		}
	}
}

public static class Messenger<T>
{
	public static void AddListener(string eventType, Callback<T> handler)
	{
		MessengerTable<Callback<T>>.Add(eventType, handler);
	}

	public static void RemoveListener(string eventType, Callback<T> handler)
	{
		MessengerTable<Callback<T>>.Remove(eventType, handler);
	}

	public static void Broadcast(string eventType, T arg1)
	{
		Broadcast(eventType, arg1, MessengerMode.REQUIRE_LISTENER);
	}

	public static void Broadcast(string eventType, T arg1, MessengerMode mode)
	{
		Callback<T> callback = MessengerTable<Callback<T>>.Get(eventType, mode);
		if (callback != null)
		{
			callback(arg1);
		}
	}
}

public static class Messenger<T, U>
{
	public static void AddListener(string eventType, Callback<T, U> handler)
	{
		MessengerTable<Callback<T, U>>.Add(eventType, handler);
	}

	public static void RemoveListener(string eventType, Callback<T, U> handler)
	{
		MessengerTable<Callback<T, U>>.Remove(eventType, handler);
	}

	public static void Broadcast(string eventType, T arg1, U arg2)
	{
		Broadcast(eventType, arg1, arg2, MessengerMode.REQUIRE_LISTENER);
	}

	public static void Broadcast(string eventType, T arg1, U arg2, MessengerMode mode)
	{
		Callback<T, U> callback = MessengerTable<Callback<T, U>>.Get(eventType, mode);
		if (callback != null)
		{
			callback(arg1, arg2);
		}
	}
}

public static class Messenger<T, U, V>
{
	public static void AddListener(string eventType, Callback<T, U, V> handler)
	{
		MessengerTable<Callback<T, U, V>>.Add(eventType, handler);
	}

	public static void RemoveListener(string eventType, Callback<T, U, V> handler)
	{
		MessengerTable<Callback<T, U, V>>.Remove(eventType, handler);
	}

	public static void Broadcast(string eventType, T arg1, U arg2, V arg3)
	{
		Broadcast(eventType, arg1, arg2, arg3, MessengerMode.REQUIRE_LISTENER);
	}

	public static void Broadcast(string eventType, T arg1, U arg2, V arg3, MessengerMode mode)
	{
		Callback<T, U, V> callback = MessengerTable<Callback<T, U, V>>.Get(eventType, mode);
		if (callback != null)
		{
			callback(arg1, arg2, arg3);
		}
	}
}
