// Stand-in for NGUI's UITweener (NGUI is not here): a tween advances its factor in Update (unscaled time unless
// ignoreTimeScale is off), eases it and applies the value; Once stops at the end and runs onFinished, Loop and PingPong repeat.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Method { Linear, EaseIn, EaseOut, EaseInOut, BounceIn, BounceOut }
	public enum Style { Once, Loop, PingPong }

	public static UITweener current;

	public Method method = Method.Linear;
	public Style style = Style.Once;
	public float delay;
	public float duration = 1f;
	public bool ignoreTimeScale = true;
	public int tweenGroup;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	bool m_started;
	float m_wait;
	bool m_forward = true;
	float m_factor;

	public float tweenFactor
	{
		get { return m_factor; }
		set { m_factor = Mathf.Clamp01(value); }
	}

	protected virtual void Start()
	{
		Update();
	}

	protected virtual void Update()
	{
		float dt = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		if (!m_started)
		{
			m_started = true;
			m_wait = delay;
			dt = 0f;
		}
		if (m_wait > 0f)
		{
			m_wait -= dt;
			if (m_wait > 0f)
				return;
			dt = -m_wait;
			m_wait = 0f;
		}
		float sign = m_forward ? 1f : -1f;
		m_factor += duration > 0f ? sign * dt / duration : sign;
		if (style == Style.Loop)
		{
			if (m_factor > 1f)
				m_factor -= Mathf.Floor(m_factor);
			else if (m_factor < 0f)
				m_factor += Mathf.Ceil(-m_factor);
		}
		else if (style == Style.PingPong)
		{
			if (m_factor > 1f)
			{
				m_factor = 1f - (m_factor - Mathf.Floor(m_factor));
				m_forward = !m_forward;
			}
			else if (m_factor < 0f)
			{
				m_factor = -m_factor;
				m_factor -= Mathf.Floor(m_factor);
				m_forward = !m_forward;
			}
		}
		if (style == Style.Once && (m_factor > 1f || m_factor < 0f || duration <= 0f))
		{
			m_factor = Mathf.Clamp01(m_factor);
			Sample(m_factor, true);
			enabled = false;
			UITweener prev = current;
			current = this;
			try
			{
				EventDelegate.Execute(onFinished);
			}
			finally
			{
				current = prev;
			}
		}
		else
			Sample(m_factor, false);
	}

	public void Sample(float factor, bool isFinished)
	{
		float v = Mathf.Clamp01(factor);
		switch (method)
		{
			case Method.EaseIn:
				v = 1f - Mathf.Cos(v * Mathf.PI * 0.5f);
				break;
			case Method.EaseOut:
				v = Mathf.Sin(v * Mathf.PI * 0.5f);
				break;
			case Method.EaseInOut:
				v = 0.5f - 0.5f * Mathf.Cos(v * Mathf.PI);
				break;
			case Method.BounceIn:
				v = 1f - Bounce(1f - v);
				break;
			case Method.BounceOut:
				v = Bounce(v);
				break;
		}
		OnUpdate(v, isFinished);
	}

	// A ball dropped from 1 landing at 1 with three shrinking bounces.
	static float Bounce(float v)
	{
		const float k = 7.5625f;
		if (v < 1f / 2.75f)
			return k * v * v;
		if (v < 2f / 2.75f)
		{
			v -= 1.5f / 2.75f;
			return k * v * v + 0.75f;
		}
		if (v < 2.5f / 2.75f)
		{
			v -= 2.25f / 2.75f;
			return k * v * v + 0.9375f;
		}
		v -= 2.625f / 2.75f;
		return k * v * v + 0.984375f;
	}

	public void PlayForward()
	{
		Play(true);
	}

	public void PlayReverse()
	{
		Play(false);
	}

	public void Play(bool forward)
	{
		m_forward = forward;
		enabled = true;
		Update();
	}

	// Back to the start of the current direction; the delay waits again.
	public void ResetToBeginning()
	{
		m_started = false;
		m_factor = m_forward ? 0f : 1f;
		Sample(m_factor, false);
	}

	protected abstract void OnUpdate(float factor, bool isFinished);

	// Sets a tween of type T on go to run forward from the start over duration seconds.
	protected static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null)
			comp = go.AddComponent<T>();
		comp.m_started = false;
		comp.duration = duration;
		comp.m_factor = 0f;
		comp.m_forward = true;
		comp.style = Style.Once;
		comp.enabled = true;
		return comp;
	}
}
