using UnityEngine;

/// <summary>
/// One timed subtitle line: text key, speaker, start and end time in seconds from the start of its
/// SubtitledAudio, and an optional voice clip played when the line starts.
/// </summary>
[System.Serializable]
public class SubtitleLine
{
	public string speaker = string.Empty;
	public string text = string.Empty;
	public float startTime;
	public float endTime;
	public AudioClip Clip;
}
