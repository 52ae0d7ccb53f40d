using UnityEngine;
using System.Collections;

/// <summary>
/// Plays a SpriteSequence on the Sprite of this object: one frame every m_secondsPerFrame, each
/// change crossfaded over m_fadingFactor seconds, optionally looping, optionally moving the sprite
/// by the sequence's per-frame offsets, and optionally waiting for m_syncClip to start playing on
/// m_syncAnim before the first frame.
/// </summary>
[RequireComponent(typeof(Sprite))]
[AddComponentMenu("Sprite/Sprite Animation")]
public class SpriteAnimation : MonoBehaviour
{
	public SpriteSequence m_sequence;
	public float m_secondsPerFrame = 0.5f;
	public float m_fadingFactor = 0f;
	public bool m_loop = false;
	public bool m_useOffsets = false;
	public Animation m_syncAnim;
	public AnimationClip m_syncClip;

	protected int m_playID;
	protected bool m_moved;
	protected Vector3 m_basePosition;

	/// <summary>
	/// Length of one pass through the sequence in seconds.
	/// </summary>
	public float Duration
	{
		get { return m_sequence != null ? m_sequence.sprites.Length * m_secondsPerFrame : 0f; }
	}

	/// <summary>
	/// Starts the sequence from its first frame (restarting a running one).
	/// </summary>
	public void Play()
	{
		Stop();
		if (m_sequence != null && m_sequence.sprites.Length > 0)
			StartCoroutine(_Play(m_playID, m_sequence));
	}

	/// <summary>
	/// Stops on the frame shown and moves the sprite back to where playback started.
	/// </summary>
	public void Stop()
	{
		m_playID++;
		if (m_moved)
			transform.localPosition = m_basePosition;
		m_moved = false;
	}

	protected IEnumerator _Play(int id, SpriteSequence sequence)
	{
		if (m_syncAnim != null && m_syncClip != null)
		{
			while (!m_syncAnim.IsPlaying(m_syncClip.name))
			{
				yield return null;
				if (id != m_playID)
					yield break;
			}
		}
		Sprite sprite = GetComponent<Sprite>();
		m_basePosition = transform.localPosition;
		do
		{
			for (int i = 0; i < sequence.sprites.Length; i++)
			{
				sprite.FadeToSpriteUV(sequence.sprites[i], m_fadingFactor);
				if (m_useOffsets && i < sequence.offsets.Length)
				{
					transform.localPosition = m_basePosition + (Vector3)sequence.offsets[i];
					m_moved = true;
				}
				yield return new WaitForSeconds(m_secondsPerFrame);
				if (id != m_playID)
					yield break;
			}
		} while (m_loop);
	}
}
