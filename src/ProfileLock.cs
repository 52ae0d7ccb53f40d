using UnityEngine;

/// <summary>
/// Held while a sequence runs whose half-done state must not be saved (e.g. an action queue that
/// requires the profile lock). Savers wait until it is free. Holds nest.
/// </summary>
public static class ProfileLock
{
	static int s_holds;

	public static bool Locked { get { return s_holds > 0; } }

	public static void Lock()
	{
		s_holds++;
	}

	/// <summary>
	/// Releases one hold; extra releases are ignored.
	/// </summary>
	public static void Unlock()
	{
		if (s_holds > 0) s_holds--;
	}
}
