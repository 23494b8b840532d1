// Stand-in for UnityEngine's legacy Animation, AnimationState, AnimationClip and AnimationEvent (the engine is not here):
// clips by name, states whose time advances with Time when they are looked at and, once a frame, while they play (their
// events are sent as the time passes them); a clip's Transform localPosition curves move the transforms as the time
// advances (the only pose applied).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum AnimationBlendMode { Blend = 0 }

	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	public sealed class AnimationEvent
	{
		public float time;
		public string functionName;
		public SendMessageOptions messageOptions = SendMessageOptions.RequireReceiver;
	}

	public sealed class AnimationClip : Object
	{
		float m_length;
		readonly List<AnimationEvent> m_events = new List<AnimationEvent>();
		// The Transform localPosition curves: the path of the transform under the animated object, the axis, the curve.
		internal readonly List<KeyValuePair<string, KeyValuePair<int, AnimationCurve>>> m_position_curves = new List<KeyValuePair<string, KeyValuePair<int, AnimationCurve>>>();
		public WrapMode wrapMode = WrapMode.Default;

		public AnimationClip()
		{
		}

		// A clip of a given length, for the start's builders and tests.
		public AnimationClip(string name, float length)
		{
			this.name = name;
			m_length = Math.Max(0f, length);
		}

		public float length
		{
			get { return m_length; }
		}

		// The clip is as long as its last key; a Transform's localPosition.x/y/z curve is kept to move that transform.
		public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
		{
			if (curve != null && curve.length > 0)
				m_length = Math.Max(m_length, curve[curve.length - 1].time);
			int axis = Array.IndexOf(new[] { "localPosition.x", "localPosition.y", "localPosition.z" }, propertyName);
			if (curve != null && type == typeof(Transform) && axis != -1)
				m_position_curves.Add(new KeyValuePair<string, KeyValuePair<int, AnimationCurve>>(relativePath ?? string.Empty, new KeyValuePair<int, AnimationCurve>(axis, curve)));
		}

		public void ClearCurves()
		{
			m_length = 0f;
			m_position_curves.Clear();
		}

		// Puts the transforms of the animated object at the clip's positions at time t.
		internal void Pose(GameObject go, float t)
		{
			foreach (var c in m_position_curves)
			{
				Transform tr = c.Key.Length == 0 ? go.transform : go.transform.Find(c.Key);
				if (tr == null)
					continue;
				Vector3 p = tr.localPosition;
				p[c.Value.Key] = c.Value.Value.Evaluate(t);
				tr.localPosition = p;
			}
		}

		public void AddEvent(AnimationEvent evt)
		{
			m_events.Add(evt);
			m_events.Sort((a, b) => a.time.CompareTo(b.time));
		}

		public AnimationEvent[] events
		{
			get { return m_events.ToArray(); }
			set
			{
				m_events.Clear();
				if (value != null)
					foreach (AnimationEvent e in value)
						AddEvent(e);
			}
		}
	}

	public sealed class AnimationState
	{
		internal Animation m_animation;
		AnimationClip m_clip;
		string m_name;
		float m_time;
		float m_last;
		bool m_enabled;
		public float speed = 1f;
		public float weight;
		public int layer;
		public WrapMode wrapMode = WrapMode.Default;
		public AnimationBlendMode blendMode = AnimationBlendMode.Blend;

		internal AnimationState(Animation animation, AnimationClip clip, string name)
		{
			m_animation = animation;
			m_clip = clip;
			m_name = name;
			m_last = Time.time;
		}

		public string name
		{
			get { return m_name; }
			set { m_name = value; }
		}

		public AnimationClip clip
		{
			get { return m_clip; }
		}

		public float length
		{
			get { return m_clip == null ? 0f : m_clip.length; }
		}

		WrapMode EffectiveWrap
		{
			get
			{
				if (wrapMode != WrapMode.Default)
					return wrapMode;
				if ((object)m_animation != null && m_animation.wrapMode != WrapMode.Default)
					return m_animation.wrapMode;
				if (m_clip != null && m_clip.wrapMode != WrapMode.Default)
					return m_clip.wrapMode;
				return WrapMode.Once;
			}
		}

		// Moves the time by the game time passed since the state was last looked at; fires the clip's events crossed on the way.
		internal void Advance()
		{
			float now = Time.time;
			float dt = now - m_last;
			if (dt <= 0f)
				return;
			m_last = now;
			if (!m_enabled || speed == 0f)
				return;
			float before = m_time;
			m_time += dt * speed;
			FireEvents(before, m_time);
			float len = length;
			WrapMode w = EffectiveWrap;
			if (w == WrapMode.Loop || w == WrapMode.PingPong || w == WrapMode.ClampForever)
			{
				Pose(w == WrapMode.ClampForever || len <= 0f ? Mathf.Min(m_time, len) : Mathf.Repeat(m_time, len));
				return;
			}
			Pose(Mathf.Clamp(m_time, 0f, len));
			if ((speed > 0f && m_time >= len) || (speed < 0f && m_time <= 0f))
			{
				m_enabled = false;
				m_time = 0f;
			}
		}

		internal void Pose(float t)
		{
			if (m_clip != null && m_clip.m_position_curves.Count > 0 && !IsNullGo())
				m_clip.Pose(m_animation.gameObject, t);
		}

		void FireEvents(float from, float to)
		{
			if (m_clip == null || (object)m_animation == null || IsNullGo())
				return;
			AnimationEvent[] evts = m_clip.events;
			if (evts.Length == 0)
				return;
			float len = length;
			bool loops = EffectiveWrap == WrapMode.Loop && len > 0f;
			foreach (AnimationEvent e in evts)
			{
				bool hit;
				if (loops)
				{
					float k = Mathf.Ceil((from - e.time) / len);
					float t = e.time + k * len;
					hit = t > from && t <= to || (from == 0f && e.time == 0f);
				}
				else
					hit = e.time > from && e.time <= to || (from == 0f && e.time == 0f && to > 0f);
				if (hit)
					m_animation.gameObject.SendMessage(e.functionName, e, e.messageOptions);
			}
		}

		bool IsNullGo()
		{
			return m_animation.gameObject == null;
		}

		public float time
		{
			get { Advance(); return m_time; }
			set { Advance(); m_time = value; }
		}

		public bool enabled
		{
			get { Advance(); return m_enabled; }
			set { Advance(); m_enabled = value; }
		}
	}

	public sealed class Animation : Behaviour, IEnumerable
	{
		AnimationClip m_clip;
		List<AnimationState> m_states = new List<AnimationState>();
		int m_states_owner;
		public bool playAutomatically = true;
		public WrapMode wrapMode = WrapMode.Default;

		// States belong to one component (known by its id, which a copy made by Instantiate does not share): a copy gets fresh states of the same clips.
		List<AnimationState> States
		{
			get
			{
				if (m_states_owner != GetInstanceID())
				{
					List<AnimationState> fresh = new List<AnimationState>();
					foreach (AnimationState s in m_states)
					{
						AnimationState n = new AnimationState(this, s.clip, s.name);
						n.speed = s.speed;
						n.wrapMode = s.wrapMode;
						n.layer = s.layer;
						n.blendMode = s.blendMode;
						fresh.Add(n);
					}
					m_states = fresh;
					m_states_owner = GetInstanceID();
				}
				return m_states;
			}
		}

		public AnimationClip clip
		{
			get { return m_clip; }
			set { m_clip = value; }
		}

		static readonly List<Animation> s_awake = new List<Animation>();

		// The player loop's part, once a frame after Update: each playing clip moves on.
		internal static void AdvancePlaying()
		{
			s_awake.RemoveAll(a => a.m_destroyed);
			foreach (Animation a in s_awake.ToArray())
				if (a.enabled && a.gameObject.activeInHierarchy)
					foreach (AnimationState state in a.States)
						state.Advance();
		}

		// playAutomatically, for the player loop to call when the component wakes up (the engine's Awake reaches only scripts).
		internal override void OnEngineAwake()
		{
			s_awake.Add(this);
			if (playAutomatically && m_clip != null && enabled)
				Play();
		}

		public AnimationState this[string name]
		{
			get
			{
				foreach (AnimationState s in States)
					if (s.name == name)
						return s;
				return null;
			}
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			if (clip == null)
				throw new NullReferenceException("AddClip: clip is null");
			RemoveClip(newName);
			States.Add(new AnimationState(this, clip, newName));
		}

		public void RemoveClip(string clipName)
		{
			States.RemoveAll(s => s.name == clipName);
		}

		public int GetClipCount()
		{
			return States.Count;
		}

		public IEnumerator GetEnumerator()
		{
			return States.ToArray().GetEnumerator();
		}

		AnimationState DefaultState()
		{
			if (m_clip == null)
				return null;
			foreach (AnimationState s in States)
				if (s.clip == m_clip)
					return s;
			AnimationState n = new AnimationState(this, m_clip, m_clip.name);
			States.Add(n);
			return n;
		}

		public bool isPlaying
		{
			get
			{
				foreach (AnimationState s in States)
					if (s.enabled)
						return true;
				return false;
			}
		}

		bool Start(AnimationState state, PlayMode mode, float targetWeight)
		{
			if (state == null)
				return false;
			foreach (AnimationState s in States)
				if (s != state && (mode == PlayMode.StopAll || s.layer == state.layer) && s.enabled)
				{
					s.enabled = false;
					s.time = 0f;
				}
			if (!state.enabled)
			{
				state.time = 0f;
				state.enabled = true;
			}
			state.weight = targetWeight;
			return true;
		}

		public bool Play()
		{
			return Start(DefaultState(), PlayMode.StopSameLayer, 1f);
		}

		public bool Play(string animation)
		{
			return Start(this[animation], PlayMode.StopSameLayer, 1f);
		}

		public void Stop()
		{
			foreach (AnimationState s in States)
			{
				s.enabled = false;
				s.time = 0f;
			}
		}

		// Applies the current pose of the playing states.
		public void Sample()
		{
			foreach (AnimationState s in States)
				if (s.enabled)
					s.Pose(s.time);
		}
	}
}
