using UnityEngine;

/// <summary>
/// The various modes the Hints system can use
/// </summary>
public enum HintMode
{
	/// <summary>
	/// In this Mode, the hintoverlay displays the Hint and a Skip indicator on
	/// the following hit. The numbers are buttons that present the hint.
	/// </summary>
	SKIP,
	/// <summary>
	/// In this Mode, the hintoverlay has a message that indicates the numbers
	/// cannot be used to skip the level.
	/// </summary>
	CANTSKIP,
	/// <summary>
	/// In this Mode, the hintoverlay is simply a hint sheet, and no numbers
	/// are used in terms of the hint system.
	/// </summary>
	HINT
}

/// <summary>
/// The mode of use where the current hint mode does not want to / cannot handle
/// the request
/// </summary>
public enum HintUsageMode
{
	/// <summary>
	/// Handled, but without consuming of the Hint currency - this is not used
	/// for currency
	/// </summary>
	FREE,
	/// <summary>
	/// Handled, with a hint being consumed - this is usesd for SKIP levels
	/// </summary>
	CONSUME,
	/// <summary>
	/// Unhandled, the next Hint mode should try to take the request
	/// </summary>
	FALLTHROUGH
}
