using UnityEngine;

/// <summary>
/// This is the interface for all MetaStates. Right now (as of 8.28.2012)
/// MetaStates is very specifically designed to be used with the map screen,
/// however the system can probably be extended fairly easily.
/// </summary>
public interface IMetaStateControlled
{
	/// <summary>
	/// The MetaState driving this object. OnMetaStateChange reacts to changes; SyncToMetaState
	/// brings the object in line with the current state.
	/// </summary>
	MetaState Controller { get; set; }
	
	void OnMetaStateChange();
	
	void SyncToMetaState();
}
