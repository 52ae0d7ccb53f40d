using UnityEngine;

/// <summary>
/// A named piece of story state (an asset referenced from the scenes), saved in the player's
/// profile by StateManager as one "name=Serialize()" line. Setting a subclass's Value tells the
/// variable's StateManager subscribers.
/// </summary>
public abstract class StateVariable : ScriptableObject
{
	/// <summary>
	/// The value as one line of text (no line breaks).
	/// </summary>
	public abstract string Serialize();

	/// <summary>
	/// Sets the value from Serialize's text; throws if the text does not parse.
	/// </summary>
	public abstract void Deserialize(string s);

	/// <summary>
	/// Back to the value of a new game.
	/// </summary>
	public abstract void Reset();
}
