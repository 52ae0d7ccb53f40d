using UnityEngine;

/// <summary>
/// Button Types for the Strategy Guide
/// </summary>
public enum StrategyGuideButtonType
{
	/// <summary>
	/// Open, Close or Toggle the guide.
	/// </summary>
	Open,
	Close,
	Toggle
}
