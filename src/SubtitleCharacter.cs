using UnityEngine;

/// <summary>
/// A speaker of the subtitles, matched by name against SubtitleLine.speaker.
/// </summary>
[System.Serializable]
public class SubtitleCharacter
{
	public string characterName = string.Empty;
}
