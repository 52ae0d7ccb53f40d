using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// The players' profiles, kept on disk in Paths.GameAppDataPath/profiles/&lt;id&gt;/ (see UserProfile),
/// with the id of the last chosen one in profiles/last. Choosing a profile resets everything
/// profile-dependent (IProfileDependent, state variables) and loads the profile.
/// </summary>
public static class ProfileManager
{
	/// <summary>
	/// The profile menu has this many slots.
	/// </summary>
	public const int kMaxProfiles = 5;

	static List<UserProfile> s_profiles;
	static string s_root;
	static UserProfile s_current;
	static List<IProfileDependent> s_dependents = new List<IProfileDependent>();

	static string Root { get { return Paths.GameAppDataPath + "profiles" + Path.DirectorySeparatorChar; } }
	static string LastFile { get { return Root + "last"; } }

	/// <summary>
	/// The profiles on disk, oldest first.
	/// </summary>
	public static UserProfile[] Profiles
	{
		get
		{
			if (s_profiles == null || s_root != Root) RefreshProfiles();
			return s_profiles.ToArray();
		}
	}

	/// <summary>
	/// Setting another profile (or null) resets all profile data to a new game's, then loads the
	/// new profile and remembers it as the last one.
	/// </summary>
	public static UserProfile CurrentProfile
	{
		get { return s_current; }
		set
		{
			if (value == s_current) return;
			s_current = value;
			foreach (IProfileDependent d in s_dependents.ToArray())
			{
				UnityEngine.Object o = d as UnityEngine.Object;
				if (!ReferenceEquals(o, null) && !o) s_dependents.Remove(d);
				else d.ProfileReset();
			}
			StateManager.ResetAll();
			if (value != null)
			{
				value.Load();
				File.WriteAllText(LastFile, Path.GetFileName(value.Folder));
			}
		}
	}

	/// <summary>
	/// Re-reads the profile folders. Profiles already known keep their objects; a current profile
	/// that is gone is unset.
	/// </summary>
	public static void RefreshProfiles()
	{
		s_root = Root;
		Directory.CreateDirectory(s_root);
		List<UserProfile> old = s_profiles ?? new List<UserProfile>();
		List<string> folders = new List<string>(Directory.GetDirectories(s_root));
		folders.Sort((a, b) => Id(a).CompareTo(Id(b)));
		s_profiles = folders.ConvertAll(f => old.Find(p => p.Folder == f) ?? new UserProfile(f));
		if (s_current != null && !s_profiles.Contains(s_current)) CurrentProfile = null;
	}

	/// <summary>
	/// The profile chosen last time (saved on disk), or null.
	/// </summary>
	public static UserProfile GetLastProfile()
	{
		if (!File.Exists(LastFile)) return null;
		string id = File.ReadAllText(LastFile).Trim();
		return Array.Find(Profiles, p => Path.GetFileName(p.Folder) == id);
	}

	/// <summary>
	/// Creates an empty profile named name. Returns null when all slots are taken or another
	/// profile has that name (letter case ignored).
	/// </summary>
	public static UserProfile CreateProfile(string name)
	{
		UserProfile[] profiles = Profiles;
		if (profiles.Length >= kMaxProfiles
			|| Array.Exists(profiles, p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase)))
		{
			Debug.LogWarning("Cannot create profile \"" + name + "\"");
			return null;
		}
		int id = 1;
		foreach (UserProfile p in profiles) id = Math.Max(id, Id(p.Folder) + 1);
		string folder = s_root + id;
		Directory.CreateDirectory(folder);
		File.WriteAllText(Path.Combine(folder, "profile"), name);
		UserProfile profile = new UserProfile(folder);
		s_profiles.Add(profile);
		return profile;
	}

	/// <summary>
	/// Deletes every corrupted profile (unsetting it if current) and, if there was any, raises
	/// SystemGUI.NotifyProfilesCorrupted so the player is told.
	/// </summary>
	public static void EnsureProfilesValid()
	{
		foreach (UserProfile p in Profiles)
		{
			if (p.Corrupted)
			{
				p.Delete();
				SystemGUI.NotifyProfilesCorrupted = true;
			}
		}
	}

	/// <summary>
	/// dependent.ProfileReset() is called whenever the current profile changes.
	/// </summary>
	public static void RegisterDependent(IProfileDependent dependent)
	{
		if (!s_dependents.Contains(dependent)) s_dependents.Add(dependent);
	}

	/// <summary>
	/// Drops a deleted profile (UserProfile.Delete).
	/// </summary>
	public static void Forget(UserProfile profile)
	{
		if (s_profiles != null) s_profiles.Remove(profile);
		if (profile == s_current) CurrentProfile = null;
	}

	static int Id(string folder)
	{
		int id;
		return int.TryParse(Path.GetFileName(folder), out id) ? id : 0;
	}
}
