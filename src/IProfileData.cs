using UnityEngine;

public interface IProfileData
{
	/// <summary>
	/// Get what file this needs to save to
	/// </summary>
	string FileName { get; }
	
	/// <summary>
	/// Turns this class into a string array to be written out
	/// </summary>
	/// <returns>The array of Strings</returns>
	string[] SaveToStrings();
	
	/// <summary>
	/// Turn a string array into this class
	/// </summary>
	/// <param name="strings">The list of strings</param>
	void LoadFromStrings(string[] strings);
}
