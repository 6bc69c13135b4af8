/*
 * A singleton registry of callbacks by name. addCallback subscribes a delegate under a name,
 * ignoring one equal to a delegate already listed, and removeCallback drops it. postNotification
 * calls that name's callbacks in the order added, passing the sender, and flush forgets every
 * name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NotificationCenter
{
	public delegate void callback(UnityEngine.Object sender);

	private static NotificationCenter mgr = new NotificationCenter();
	public static NotificationCenter getI
	{
		get
		{
			return mgr;
		}
	}

	private Dictionary<string, List<callback>> _callbacks = new Dictionary<string, List<callback>>();

	public void addCallback(string name, callback cb)
	{
		if (!_callbacks.ContainsKey(name))
		{
			_callbacks.Add(name, new List<callback>());
		}
		if (!_callbacks[name].Contains(cb))
		{
			_callbacks[name].Add(cb);
		}
	}

	public void removeCallback(string name, callback cb)
	{
		if (_callbacks.ContainsKey(name))
		{
			_callbacks[name].Remove(cb);
		}
	}

	public void postNotification(string name, UnityEngine.Object sender)
	{
		// A name nobody subscribed to is silently ignored.
		if (!_callbacks.ContainsKey(name))
		{
			return;
		}
		//a copy: a callback may add or remove callbacks
		foreach (callback cb in _callbacks[name].ToArray())
		{
			cb(sender);
		}
	}

	public void flush()
	{
		_callbacks.Clear();
	}
}
