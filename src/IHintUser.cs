using UnityEngine;

/// <summary>
/// Even more crazy-hackish interface to handle using the hints system.
/// 
/// This will let anything which uses this interface handle the spin-based
/// hints system very closely.
/// </summary>
public interface IHintUser
{
	/// <summary>
	/// Gets the skip type
	/// </summary>
	HintMode GetHintMode();
	
	/// <summary>
	/// Called when a hint is requested when you are a "HintOverlayUser"
	/// </summary>
	HintUsageMode OnHintRequest();
}
