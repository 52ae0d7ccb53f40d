/// <summary>
/// Three subtitle kinds, Standard, Movie and Dialog, valued 0 to 2.
/// </summary>
public enum SubtitleType
{
	Standard,
	Movie,
	Dialog
}
