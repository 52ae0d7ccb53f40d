using UnityEngine;

/// <summary>
/// Handle of one music or ambience request made through AudioManager.PlayBGM/PlayAmb. Of all the
/// requests of a kind that are not cancelled, the one with the highest priority is heard (the newest
/// one on a tie); cancelling the handle lets the next one take over.
/// </summary>
public class AudioRequest
{
	public readonly AudioType m_type;
	public readonly AudioClip m_clip;
	public readonly int m_priority;

	public AudioRequest(AudioType type, AudioClip clip, int priority)
	{
		m_type = type;
		m_clip = clip;
		m_priority = priority;
	}
}
