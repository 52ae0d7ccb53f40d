// Stand-in for the publisher SDK's settings (BFGLibSettings, outside the project).
/// <summary>Switch enabling the publisher SDK: a plain setting, off unless set.</summary>
public static class BFGLibSettings
{
	public static bool EnableBFGLib { get; set; }
}
