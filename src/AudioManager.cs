using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Scene singleton that plays all game audio: one-shot and looping sound effects (each on its own
/// child object, destroyed when a one-shot ends), a voice channel, a noise channel for volume tests,
/// and one music and one ambience channel fed by prioritised AudioRequests. It is created on first
/// use when the scene has none. The four volumes are static, so they are kept across scenes and can
/// be set (from prefs.ini) before any manager exists.
/// </summary>
[AddComponentMenu("Audio/Audio Manager")]
public class AudioManager : MonoBehaviour
{
	/// <summary>
	/// Priorities used by scene audio: zoom-up sounds outrank the scene's own.
	/// </summary>
	public enum Layer { SCENE, ZOOMUP }

	private static AudioManager s_instance;
	private static float s_sfxVolume = 1f;
	private static float s_ambVolume = 1f;
	private static float s_bgmVolume = 1f;
	private static float s_voiceVolume = 1f;

	private readonly List<AudioRequest> m_requests = new List<AudioRequest>();
	private readonly List<AudioSource> m_sfx = new List<AudioSource>();
	private AudioSource m_bgm;
	private AudioSource m_amb;
	private AudioSource m_voice;
	private AudioSource m_noise;

	public static float SFXVolume { get { return s_sfxVolume; } set { s_sfxVolume = value; ApplyVolumes(); } }
	public static float AmbVolume { get { return s_ambVolume; } set { s_ambVolume = value; ApplyVolumes(); } }
	public static float BGMVolume { get { return s_bgmVolume; } set { s_bgmVolume = value; ApplyVolumes(); } }
	public static float VoiceVolume { get { return s_voiceVolume; } set { s_voiceVolume = value; ApplyVolumes(); } }

	/// <summary>
	/// The music clip that wins the current requests (null when none).
	/// </summary>
	public static AudioClip BGMClip { get { return s_instance ? s_instance.Top(AudioType.BGM) : null; } }

	/// <summary>
	/// The ambience clip that wins the current requests (null when none).
	/// </summary>
	public static AudioClip AmbClip { get { return s_instance ? s_instance.Top(AudioType.AMB) : null; } }

	private static AudioManager Instance
	{
		get
		{
			if (!s_instance)
				new GameObject("AudioManager").AddComponent<AudioManager>();
			return s_instance;
		}
	}

	public static AudioSource PlaySFX(AudioClip clip)
	{
		return PlaySFX(clip, false, false);
	}

	/// <summary>
	/// Plays a random clip of the array (null for an empty array).
	/// </summary>
	public static AudioSource PlaySFX(AudioClip[] clips)
	{
		return PlaySFX(clips, false);
	}

	public static AudioSource PlaySFX(AudioClip[] clips, bool varyPitch)
	{
		if (clips == null || clips.Length == 0)
			return null;
		return PlaySFX(clips[Random.Range(0, clips.Length)], varyPitch, false);
	}

	/// <summary>
	/// Plays the clip on a new AudioSource at SFXVolume and returns it. A one-shot's object is
	/// destroyed when the clip ends; a looping one lives until the caller stops or destroys it.
	/// varyPitch shifts the pitch by up to 5% so repeated sounds differ.
	/// </summary>
	public static AudioSource PlaySFX(AudioClip clip, bool varyPitch, bool loop)
	{
		if (clip == null)
			return null;
		GameObject go = new GameObject("SFX " + clip.name);
		go.transform.parent = Instance.transform;
		AudioSource source = go.AddComponent<AudioSource>();
		source.clip = clip;
		source.loop = loop;
		source.volume = s_sfxVolume;
		if (varyPitch)
			source.pitch = Random.Range(0.95f, 1.05f);
		source.Play();
		if (!loop)
			Destroy(go, clip.length);
		s_instance.m_sfx.RemoveAll(s => !s);
		s_instance.m_sfx.Add(source);
		return source;
	}

	/// <summary>
	/// Plays a voice clip, replacing the voice that is playing.
	/// </summary>
	public static void PlayVoice(AudioClip clip)
	{
		Instance.Restart(s_instance.m_voice, clip, s_voiceVolume);
	}

	public static void StopVoice()
	{
		if (s_instance)
			s_instance.m_voice.Stop();
	}

	/// <summary>
	/// Plays a test sound at the given volume, replacing the previous one (so slider drags don't
	/// stack sounds).
	/// </summary>
	public static void PlayNoise(AudioClip clip, float volume)
	{
		Instance.Restart(s_instance.m_noise, clip, volume);
	}

	public static AudioRequest PlayBGM(AudioClip clip, int priority)
	{
		return Instance.Request(AudioType.BGM, clip, priority);
	}

	public static AudioRequest PlayAmb(AudioClip clip, int priority)
	{
		return Instance.Request(AudioType.AMB, clip, priority);
	}

	/// <summary>
	/// Cancels every music request of that priority (an AudioManager.Layer cast to int).
	/// </summary>
	public static void CancelBGM(int priority)
	{
		Cancel(AudioType.BGM, null, priority);
	}

	public static void CancelBGM(AudioRequest request)
	{
		Cancel(AudioType.BGM, request, 0);
	}

	/// <summary>
	/// Cancels every ambience request of that priority (an AudioManager.Layer cast to int).
	/// </summary>
	public static void CancelAmb(int priority)
	{
		Cancel(AudioType.AMB, null, priority);
	}

	public static void CancelAmb(AudioRequest request)
	{
		Cancel(AudioType.AMB, request, 0);
	}

	protected void Awake()
	{
		if (s_instance && s_instance != this)
		{
			Debug.LogWarning("Multiple instances of AudioManager singleton.");
			return;
		}
		s_instance = this;
		m_bgm = gameObject.AddComponent<AudioSource>();
		m_amb = gameObject.AddComponent<AudioSource>();
		m_voice = gameObject.AddComponent<AudioSource>();
		m_noise = gameObject.AddComponent<AudioSource>();
		m_bgm.loop = m_amb.loop = true;
		ApplyVolumes();
	}

	private void Restart(AudioSource source, AudioClip clip, float volume)
	{
		source.Stop();
		source.clip = clip;
		source.volume = volume;
		if (clip != null)
			source.Play();
	}

	private AudioRequest Request(AudioType type, AudioClip clip, int priority)
	{
		AudioRequest request = new AudioRequest(type, clip, priority);
		m_requests.Add(request);
		Refresh(type);
		return request;
	}

	/// <summary>
	/// Removes the request, or with none every request of that type and priority. Does nothing
	/// when no manager is alive (e.g. while a scene is torn down).
	/// </summary>
	private static void Cancel(AudioType type, AudioRequest request, int priority)
	{
		if (!s_instance)
			return;
		s_instance.m_requests.RemoveAll(r => r.m_type == type && (request != null ? r == request : r.m_priority == priority));
		s_instance.Refresh(type);
	}

	private AudioClip Top(AudioType type)
	{
		AudioRequest top = null;
		foreach (AudioRequest r in m_requests)
		{
			if (r.m_type == type && (top == null || r.m_priority >= top.m_priority))
				top = r;
		}
		return top != null ? top.m_clip : null;
	}

	/// <summary>
	/// Switches the channel to the winning request's clip; a clip that is already playing goes on
	/// without a restart.
	/// </summary>
	private void Refresh(AudioType type)
	{
		AudioSource source = type == AudioType.BGM ? m_bgm : m_amb;
		AudioClip clip = Top(type);
		if (source.clip != clip || !source.isPlaying)
			Restart(source, clip, type == AudioType.BGM ? s_bgmVolume : s_ambVolume);
	}

	private static void ApplyVolumes()
	{
		if (!s_instance)
			return;
		s_instance.m_bgm.volume = s_bgmVolume;
		s_instance.m_amb.volume = s_ambVolume;
		s_instance.m_voice.volume = s_voiceVolume;
		s_instance.m_sfx.RemoveAll(s => !s);
		foreach (AudioSource s in s_instance.m_sfx)
			s.volume = s_sfxVolume;
	}
}
