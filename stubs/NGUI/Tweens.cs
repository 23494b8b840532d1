// Stand-in for NGUI's TweenAlpha, TweenColor and UIPlayTween (NGUI is not here): tweens of a widget's or panel's alpha and
// a widget's color; UIPlayTween plays the tweens of a target.
using UnityEngine;

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;
	[SerializeField]
	float m_value = 1f;

	// The alpha of the widget or panel on the same object, or the tween's own value where there is none.
	public float value
	{
		get
		{
			UIRect rect = GetComponent<UIRect>();
			return rect ? rect.alpha : m_value;
		}
		set
		{
			m_value = value;
			UIRect rect = GetComponent<UIRect>();
			if (rect)
				rect.alpha = value;
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = Mathf.Lerp(from, to, factor);
	}
}

public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;
	[SerializeField]
	Color m_value = Color.white;

	// The color of the widget on the same object, or the tween's own value where there is none.
	public Color value
	{
		get
		{
			UIWidget w = GetComponent<UIWidget>();
			return w ? w.color : m_value;
		}
		set
		{
			m_value = value;
			UIWidget w = GetComponent<UIWidget>();
			if (w)
				w.color = value;
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = Color.Lerp(from, to, factor);
	}

	public static TweenColor Begin(GameObject go, float duration, Color color)
	{
		TweenColor comp = Begin<TweenColor>(go, duration);
		comp.from = comp.value;
		comp.to = color;
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}

public class UIPlayTween : MonoBehaviour
{
	public GameObject tweenTarget;
	public int tweenGroup;
	public bool includeChildren;
	public bool resetOnPlay;

	// Plays the target's tweens of this group (the target's children's too with includeChildren), forward or back.
	public void Play(bool forward)
	{
		GameObject go = tweenTarget != null ? tweenTarget : gameObject;
		if (!go.activeInHierarchy)
			NGUITools.SetActive(go, true);
		UITweener[] tweens = includeChildren ? go.GetComponentsInChildren<UITweener>(true) : go.GetComponents<UITweener>();
		foreach (UITweener tw in tweens)
		{
			if (tw.tweenGroup != tweenGroup)
				continue;
			if (resetOnPlay)
				tw.tweenFactor = forward ? 0f : 1f;
			tw.Play(forward);
		}
	}
}
