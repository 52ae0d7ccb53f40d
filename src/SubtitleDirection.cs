/// <summary>
/// Subtitles passes these to HintOverlay to mark each line's fade phase.
/// </summary>
public enum SubtitleDirection
{
	Top,
	Up,
	Down,
	Bottom
}
