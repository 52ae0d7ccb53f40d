/*
 * Keeps one subscriber list per option in a static dictionary, filled by Subscribe.
 * NotifySubscribers calls that option's subscribers, then every IOptionControlled behaviour that
 * FindObjectsOfType returns.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Tells listeners when an OptionBool is set: its subscribers (IOptionListener), and every active
/// IOptionControlled behaviour, which re-reads whatever options it uses.
/// </summary>
public static class OptionManager
{
	static Dictionary<OptionBool, List<IOptionListener>> s_listeners = new Dictionary<OptionBool, List<IOptionListener>>();

	public static void Subscribe(OptionBool option, IOptionListener listener)
	{
		List<IOptionListener> list;
		if (!s_listeners.TryGetValue(option, out list))
			s_listeners[option] = list = new List<IOptionListener>();
		// Duplicate subscriptions are ignored, so a listener hears each change once.
		if (!list.Contains(listener)) list.Add(listener);
	}

	public static void Unsubscribe(OptionBool option, IOptionListener listener)
	{
		List<IOptionListener> list;
		if (s_listeners.TryGetValue(option, out list)) list.Remove(listener);
	}

	public static void NotifySubscribers(OptionBool option)
	{
		List<IOptionListener> list;
		if (s_listeners.TryGetValue(option, out list))
		{
			// Iterates a copy so a listener may unsubscribe inside OnOptionChange.
			foreach (IOptionListener listener in list.ToArray())
			{
				Object o = listener as Object;
				// A destroyed Unity object is not a null reference but tests false, so it is
				// removed instead of called.
				if (!ReferenceEquals(o, null) && !o) list.Remove(listener);
				else listener.OnOptionChange();
			}
		}
		foreach (MonoBehaviour b in Object.FindObjectsOfType<MonoBehaviour>())
		{
			IOptionControlled c = b as IOptionControlled;
			if (c != null) c.OnOptionChange();
		}
	}
}
