// Part of the engine stand-in (UnityEngine, Unity 4 API): legacy Animation, AnimationState, AnimationClip, AnimationEvent.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>A named clip with a length and events; nothing is animated.</summary>
	public sealed class AnimationClip : Object
	{
		internal List<AnimationEvent> m_Events = new List<AnimationEvent>();
		public float length { get; set; }
		public WrapMode wrapMode { get; set; }
		public AnimationClip(string name, float length) { m_Name = name; this.length = length; }
		public void AddEvent(AnimationEvent evt) { m_Events.Add(evt); }
		internal override void CloneFixup() { m_Events = new List<AnimationEvent>(m_Events); }
	}

	/// <summary>A call sent (SendMessage) to the object when playback passes its time.</summary>
	public sealed class AnimationEvent
	{
		public float time, floatParameter;
		public int intParameter;
		public string functionName, stringParameter;
		public Object objectReferenceParameter;
		public SendMessageOptions messageOptions = SendMessageOptions.RequireReceiver;
	}

	/// <summary>Playback state of one clip in an Animation.</summary>
	public sealed class AnimationState
	{
		public string name;
		public AnimationClip clip { get; internal set; }
		public bool enabled;
		public float weight, time, speed = 1f;
		public WrapMode wrapMode;
		public float length { get { return clip != null ? clip.length : 0f; } }
		public float normalizedTime { get { return length > 0 ? time / length : 0f; } set { time = value * length; } }
		internal AnimationState Copy() { return (AnimationState)MemberwiseClone(); }
	}

	/// <summary>Legacy animation player: named states; isPlaying until a clip's length of game time has passed.</summary>
	public sealed class Animation : Behaviour, IEnumerable
	{
		List<AnimationState> m_States = new List<AnimationState>();
		List<string> m_Queue = new List<string>();
		AnimationClip m_Clip;
		public bool playAutomatically = true;
		public WrapMode wrapMode;

		public AnimationClip clip { get { return m_Clip; } set { m_Clip = value; if (value != null && this[value.name] == null) AddClip(value, value.name); } }
		public AnimationState this[string name] { get { return m_States.Find(s => s.name == name); } }
		public bool isPlaying { get { return m_States.Exists(s => s.enabled); } }
		public bool IsPlaying(string name) { var s = this[name]; return s != null && s.enabled; }
		public IEnumerator GetEnumerator() { return m_States.ToArray().GetEnumerator(); }

		public void AddClip(AnimationClip clip, string newName)
		{
			var s = this[newName];
			if (s == null) m_States.Add(s = new AnimationState { name = newName });
			s.clip = clip;
		}
		public AnimationClip GetClip(string name) { var s = this[name]; return s != null ? s.clip : null; }

		public bool Play() { return m_Clip != null && Play(m_Clip.name); }
		public bool Play(string name, PlayMode mode = PlayMode.StopSameLayer)
		{
			var s = this[name];
			if (s == null) { Debug.LogError("The animation state " + name + " could not be played because it couldn't be found!", this); return false; }
			// The mode argument is ignored: every other state stops and rewinds, whatever its
			// layer, whereas Unity with StopSameLayer stops only the states on the played state's
			// layer.
			foreach (var o in m_States) if (o != s) { o.enabled = false; o.time = 0; }
			if (!s.enabled) s.time = s.speed < 0 ? s.length : 0f;
			s.enabled = true; s.weight = 1f;
			return true;
		}
		/// <summary>
		/// fadeLength is ignored: the named state takes over at once, as with Play, whereas Unity
		/// blends the weights over fadeLength seconds.
		/// </summary>
		public void CrossFade(string name, float fadeLength = 0.3f, PlayMode mode = PlayMode.StopSameLayer) { Play(name, mode); }
		/// <summary>
		/// No duplicate state is made: the named state itself is returned and later played, whereas
		/// Unity returns a new queued copy of the state.
		/// </summary>
		public AnimationState PlayQueued(string name, QueueMode queue = QueueMode.CompleteOthers, PlayMode mode = PlayMode.StopSameLayer)
		{
			if (queue == QueueMode.PlayNow || !isPlaying) Play(name, mode); else m_Queue.Add(name);
			return this[name];
		}
		public void Stop() { foreach (var s in m_States) { s.enabled = false; s.time = 0; } m_Queue.Clear(); }
		public void Rewind() { foreach (var s in m_States) s.time = 0; }
		/// <summary>Samples the current state; nothing is drawn, so nothing to do.</summary>
		public void Sample() { }

		internal override void EngineStart() { if (playAutomatically && m_Clip != null && !isPlaying) Play(); }
		internal override void CloneFixup() { m_States = m_States.ConvertAll(s => s.Copy()); m_Queue = new List<string>(m_Queue); }

		internal void Tick(float dt)
		{
			foreach (var s in m_States.ToArray())
			{
				if (!s.enabled) continue;
				float prev = s.time, len = s.length; s.time += dt * s.speed;
				var mode = s.wrapMode != WrapMode.Default ? s.wrapMode : s.clip != null && s.clip.wrapMode != WrapMode.Default ? s.clip.wrapMode : wrapMode;
				// PingPong runs like Loop here: time keeps rising and events fire forward on every
				// cycle, whereas Unity plays every other cycle backward.
				bool loop = mode == WrapMode.Loop || mode == WrapMode.PingPong;
				if (loop && len > 0)
				{
					foreach (var e in Events(s))
					{
						float k = Mathf.Ceil((prev - e.time) / len), t = e.time + k * len;
						if (t >= prev && t < s.time) Fire(s, e);
					}
					continue;
				}
				float end = Mathf.Min(s.time, len);
				foreach (var e in Events(s)) if (e.time >= prev && (e.time < end || (s.time >= len && e.time <= len))) Fire(s, e);
				if (s.time >= len && mode != WrapMode.ClampForever) { s.enabled = false; s.time = 0f; }
				else if (s.time >= len) s.time = len;
			}
			if (!isPlaying && m_Queue.Count > 0) { var n = m_Queue[0]; m_Queue.RemoveAt(0); Play(n); }
		}
		static List<AnimationEvent> Events(AnimationState s) { return s.clip != null ? new List<AnimationEvent>(s.clip.m_Events) : new List<AnimationEvent>(); }
		void Fire(AnimationState s, AnimationEvent e)
		{
			if (m_Destroyed || !gameObject.activeInHierarchy || string.IsNullOrEmpty(e.functionName)) return;
			bool any = false;
			foreach (var c in gameObject.m_Components.ToArray())
			{
				if (!(c is MonoBehaviour) || c.m_Destroyed) continue;
				var ms = Host.Methods(c.GetType(), e.functionName);
				if (ms.Length == 0) continue;
				var p = ms[0].GetParameters();
				var pt = p.Length == 1 ? p[0].ParameterType : null;
				object arg = pt == null ? null : pt == typeof(int) ? e.intParameter : pt == typeof(float) ? e.floatParameter : pt == typeof(string) ? e.stringParameter
					: typeof(Object).IsAssignableFrom(pt) ? (object)e.objectReferenceParameter : e;
				any |= Host.Call(c, e.functionName, arg, pt != null);
			}
			if (!any && e.messageOptions == SendMessageOptions.RequireReceiver) Debug.LogError("AnimationEvent '" + e.functionName + "' has no receiver!", this);
		}
	}
}
