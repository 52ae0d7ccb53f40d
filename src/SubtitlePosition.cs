/// <summary>
/// Two placements, Top and Bottom; Top is the zero default.
/// </summary>
public enum SubtitlePosition
{
	Top,
	Bottom
}
