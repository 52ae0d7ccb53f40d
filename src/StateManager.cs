using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps the story state: finds state variables by name, tells subscribers when one is set, and
/// turns all of them into the profile's "state" file (one "name=value" line each) and back.
/// </summary>
public static class StateManager
{
	/// <summary>
	/// Name of the StateString holding the scene the player is in.
	/// </summary>
	public const string kLocationVarName = "CurrentLocation";
	/// <summary>
	/// Name of the StateInt holding the profile's hidden-object seed.
	/// </summary>
	public const string kSeedVarName = "HOSeed";

	static Dictionary<StateVariable, List<IStateListener>> s_listeners = new Dictionary<StateVariable, List<IStateListener>>();
	// Last loaded or saved lines, so a variable not present now keeps its saved value.
	static Dictionary<string, string> s_stored = new Dictionary<string, string>();

	/// <summary>
	/// True while a profile's values are being applied (subscribers are told of each).
	/// </summary>
	public static bool Loading { get; private set; }

	public static void Subscribe(StateVariable variable, IStateListener listener)
	{
		List<IStateListener> list;
		if (!s_listeners.TryGetValue(variable, out list))
			s_listeners[variable] = list = new List<IStateListener>();
		if (!list.Contains(listener)) list.Add(listener);
	}

	public static void Unsubscribe(StateVariable variable, IStateListener listener)
	{
		List<IStateListener> list;
		if (s_listeners.TryGetValue(variable, out list)) list.Remove(listener);
	}

	/// <summary>
	/// Calls OnStateChange on every live subscriber of variable.
	/// </summary>
	public static void NotifySubscribers(StateVariable variable)
	{
		List<IStateListener> list;
		if (!s_listeners.TryGetValue(variable, out list)) return;
		foreach (IStateListener listener in list.ToArray())
		{
			Object o = listener as Object;
			if (!ReferenceEquals(o, null) && !o) list.Remove(listener);
			else listener.OnStateChange();
		}
	}

	/// <summary>
	/// The loaded state variable with that name, or null.
	/// </summary>
	public static StateVariable FindVariable(string name)
	{
		foreach (StateVariable v in Object.FindObjectsOfType<StateVariable>())
			if (v.name == name) return v;
		return null;
	}

	public static StateString CurrentLocationVar()
	{
		return FindOrCreate<StateString>(kLocationVarName);
	}

	/// <summary>
	/// Seed for shuffling the current scene's hidden objects: fixed for a profile and scene, so a
	/// reload with saved progress rebuilds the same order; a new game draws a new one.
	/// </summary>
	public static int HOSeed()
	{
		StateInt seed = FindOrCreate<StateInt>(kSeedVarName);
		if (seed.Value == 0) seed.Value = Random.Range(1, int.MaxValue);
		int hash = seed.Value;
		foreach (char c in Application.loadedLevelName) hash = hash * 31 + c;
		return hash & int.MaxValue;
	}

	/// <summary>
	/// Every variable back to its new-game value; forgets the stored lines.
	/// </summary>
	public static void ResetAll()
	{
		s_stored.Clear();
		foreach (StateVariable v in Object.FindObjectsOfType<StateVariable>()) v.Reset();
	}

	/// <summary>
	/// "name=value" lines for every variable (and stored lines of variables not loaded now).
	/// </summary>
	public static string[] SaveToStrings()
	{
		foreach (StateVariable v in Object.FindObjectsOfType<StateVariable>()) s_stored[v.name] = v.Serialize();
		List<string> lines = new List<string>();
		foreach (KeyValuePair<string, string> kv in s_stored) lines.Add(kv.Key + "=" + kv.Value);
		return lines.ToArray();
	}

	/// <summary>
	/// Applies "name=value" lines (split at the first '='); throws on a line without '=' or a
	/// value that does not parse.
	/// </summary>
	public static void LoadFromStrings(string[] lines)
	{
		Loading = true;
		try
		{
			foreach (string line in lines)
			{
				int eq = line.IndexOf('=');
				if (eq < 0) throw new System.FormatException("Invalid state line: " + line);
				string name = line.Substring(0, eq), value = line.Substring(eq + 1);
				s_stored[name] = value;
				StateVariable v = FindVariable(name);
				if (v != null) v.Deserialize(value);
			}
		}
		finally
		{
			Loading = false;
		}
	}

	static T FindOrCreate<T>(string name) where T : StateVariable
	{
		T v = FindVariable(name) as T;
		if (v == null)
		{
			v = ScriptableObject.CreateInstance<T>();
			v.name = name;
			string stored;
			if (s_stored.TryGetValue(name, out stored)) v.Deserialize(stored);
		}
		return v;
	}
}
