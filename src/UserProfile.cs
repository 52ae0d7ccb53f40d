using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// One player's save: a folder under the profiles folder holding a "profile" file (the name), the
/// "state" file (StateManager) and one file per registered IProfileData, named by its FileName,
/// one string a line. Only the current profile (ProfileManager.CurrentProfile) is loaded.
/// </summary>
public class UserProfile
{
	const string kNameFile = "profile";
	const string kStateFile = "state";

	static List<IProfileData> s_data = new List<IProfileData>();

	public UserProfile(string folder)
	{
		Folder = folder;
		string nameFile = Path.Combine(folder, kNameFile);
		if (File.Exists(nameFile))
			Name = File.ReadAllText(nameFile).Trim();
		else
			Corrupted = true;
	}

	/// <summary>
	/// The profile's folder (its last part is the profile's id).
	/// </summary>
	public string Folder { get; private set; }
	public string Name { get; private set; }

	/// <summary>
	/// True when the profile's files are missing or did not load; ProfileManager.EnsureProfilesValid
	/// removes such profiles.
	/// </summary>
	public bool Corrupted { get; private set; }

	/// <summary>
	/// Adds data to what profiles save and load; it is loaded from the current profile at once.
	/// </summary>
	public static void RegisterData(IProfileData data)
	{
		if (s_data.Contains(data)) return;
		s_data.Add(data);
		if (ProfileManager.CurrentProfile != null)
			ProfileManager.CurrentProfile.Load(data);
	}

	/// <summary>
	/// Writes the state variables and every live registered data to this profile's files.
	/// </summary>
	public void Save()
	{
		Directory.CreateDirectory(Folder);
		File.WriteAllLines(Path.Combine(Folder, kStateFile), StateManager.SaveToStrings());
		foreach (IProfileData data in LiveData())
			File.WriteAllLines(Path.Combine(Folder, data.FileName), data.SaveToStrings());
	}

	/// <summary>
	/// Removes the profile's folder and drops it from ProfileManager (no longer current).
	/// </summary>
	public void Delete()
	{
		if (Directory.Exists(Folder)) Directory.Delete(Folder, true);
		ProfileManager.Forget(this);
	}

	/// <summary>
	/// Applies this profile's files to the state variables and every registered data (a missing
	/// file loads as empty, i.e. defaults). A file that does not load marks the profile Corrupted.
	/// </summary>
	public void Load()
	{
		try
		{
			StateManager.LoadFromStrings(ReadLines(kStateFile));
		}
		catch (Exception e)
		{
			MarkCorrupted(kStateFile, e);
		}
		foreach (IProfileData data in LiveData()) Load(data);
	}

	protected void Load(IProfileData data)
	{
		try
		{
			data.LoadFromStrings(ReadLines(data.FileName));
		}
		catch (Exception e)
		{
			MarkCorrupted(data.FileName, e);
		}
	}

	protected string[] ReadLines(string file)
	{
		string path = Path.Combine(Folder, file);
		return File.Exists(path) ? File.ReadAllLines(path) : new string[0];
	}

	protected void MarkCorrupted(string file, Exception e)
	{
		Debug.LogWarning("Profile " + Folder + ": could not load " + file + ": " + e.Message);
		Corrupted = true;
	}

	static List<IProfileData> LiveData()
	{
		// Registered behaviours that were destroyed since are dropped.
		s_data.RemoveAll(d => { UnityEngine.Object o = d as UnityEngine.Object; return !ReferenceEquals(o, null) && !o; });
		return new List<IProfileData>(s_data);
	}
}
