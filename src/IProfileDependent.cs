using UnityEngine;

/// <summary>
/// The Profile dependent interface is used for anything which is profile
/// dependent.
/// 
/// Specifically, if a class that implements IProfileData has a profile
/// dependent counterpart, this is the interface that should be used for
/// that profile dependent counterpart.
/// </summary>
public interface IProfileDependent
{
	// reset all values in this class to have their default value
	// profile dependent
	// basically this means no global resource allocation
	void ProfileReset();
}
