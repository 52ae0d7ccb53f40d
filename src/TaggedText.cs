using UnityEngine;

/// <summary>
/// Text asset holding a text key (which may contain escape strings, see Stringx); callers pass it
/// through Stringx.InterpretEscapeStrings and LocalText.Get before showing it.
/// </summary>
public class TaggedText : ScriptableObject
{
	public string text = string.Empty;
}
