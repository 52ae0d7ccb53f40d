using UnityEngine;

/// <summary>
/// Voice-over asset played by Subtitles: an optional voice clip and its timed lines (in time order),
/// whether the dialog bars are shown at the start and hidden at the end, and where and how the
/// lines are shown.
/// </summary>
public class SubtitledAudio : ScriptableObject
{
	public AudioClip audioClip;
	public SubtitleLine[] lines = new SubtitleLine[0];
	public bool ShowBars;
	public bool HideBars;
	public SubtitlePosition DisplayPosition = SubtitlePosition.Bottom;
	public SubtitleType Type = SubtitleType.Standard;
}
