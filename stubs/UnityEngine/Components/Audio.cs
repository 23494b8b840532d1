// Stand-in for UnityEngine's AudioSource, AudioClip and AudioListener (the engine is not here): a playing flag and a position that advances with real time; nothing is heard.
using System;

namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		int m_samples;
		int m_frequency = 44100;

		AudioClip()
		{
		}

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			AudioClip c = new AudioClip();
			c.name = name;
			c.m_samples = Math.Max(0, lengthSamples);
			c.m_frequency = Math.Max(1, frequency);
			return c;
		}

		public float length { get { return (float)m_samples / m_frequency; } }
	}

	public sealed class AudioListener : Behaviour
	{
		public static float volume = 1f;
		public static bool pause;
	}

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool playOnAwake = true;
		public bool ignoreListenerVolume;
		public bool ignoreListenerPause;
		public float minDistance = 1f;
		public float maxDistance = 500f;
		bool m_playing;
		bool m_paused;
		float m_position;
		float m_last;
		float m_one_shot_end;

		static float Now
		{
			get { return Time.realtimeSinceStartup; }
		}

		// Moves the play position by the real time passed since it was last looked at.
		void Advance()
		{
			float now = Now;
			float dt = now - m_last;
			m_last = now;
			if (!m_playing || m_paused || clip == null)
				return;
			if (AudioListener.pause && !ignoreListenerPause)
				return;
			m_position += dt * Math.Abs(pitch);
			float len = clip.length;
			if (m_position >= len)
			{
				if (loop && len > 0f)
					m_position %= len;
				else
				{
					m_playing = false;
					m_position = 0f;
				}
			}
		}

		// playOnAwake, for the player loop to call when the source wakes up (the engine's Awake reaches only scripts).
		internal override void OnEngineAwake()
		{
			if (playOnAwake && clip != null && enabled)
				Play();
		}

		public bool isPlaying
		{
			get
			{
				Advance();
				return m_playing && !m_paused || Now < m_one_shot_end;
			}
		}

		public float time
		{
			get { Advance(); return m_position; }
			set { Advance(); m_position = Math.Max(0f, value); }
		}

		public void Play()
		{
			Advance();
			if (clip == null)
				return;
			if (!m_paused)
				m_position = 0f;
			m_playing = true;
			m_paused = false;
		}

		public void Stop()
		{
			Advance();
			m_playing = false;
			m_paused = false;
			m_position = 0f;
			m_one_shot_end = 0f;
		}

		public void Pause()
		{
			Advance();
			if (m_playing)
				m_paused = true;
		}

		public void UnPause()
		{
			Advance();
			m_paused = false;
		}
	}
}
