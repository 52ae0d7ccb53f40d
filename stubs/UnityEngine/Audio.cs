// Part of the engine stand-in (UnityEngine, Unity 4 API): AudioClip, AudioSource, AudioListener. Nothing is heard.
namespace UnityEngine
{
	/// <summary>A sound with a length (seconds).</summary>
	public sealed class AudioClip : Object
	{
		public float length { get; set; }
		public AudioClip(string name, float length) { m_Name = name; this.length = length; }
	}

	/// <summary>Plays clips: isPlaying until the clip's length of game time has passed (loop keeps playing).</summary>
	public sealed class AudioSource : Behaviour
	{
		bool m_Playing, m_Paused;
		public AudioClip clip;
		public bool loop, playOnAwake = true, ignoreListenerPause;
		public float volume = 1f, pitch = 1f;
		public float time { get; set; }
		public bool isPlaying { get { return m_Playing && !m_Paused; } }
		public void Play() { m_Playing = clip != null; m_Paused = false; time = 0; }
		public void Stop() { m_Playing = m_Paused = false; time = 0; }
		internal override void EngineStart() { if (playOnAwake && clip != null && !m_Playing) Play(); }
		internal void Tick(float dt)
		{
			if (!m_Playing || m_Paused || (AudioListener.pause && !ignoreListenerPause)) return;
			time += dt * Mathf.Abs(pitch);
			if (clip == null || time < clip.length) return;
			if (loop && clip.length > 0) time %= clip.length; else Stop();
		}
	}

	/// <summary>The listener: global pause and volume.</summary>
	public sealed class AudioListener : Behaviour
	{
		public static bool pause { get; set; }
	}
}
