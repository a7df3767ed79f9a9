// Stand-in for the EZ GUI-style sprite library: the animations (EZAnimation with its easing functions,
// AnimatePosition, AnimateScale) and EZAnimator, which runs them. An animation waits its delay, calls its
// start delegate, moves its object's local position or scale along the easing curve over its duration on
// the engine's clock (Time.deltaTime, frame by frame, on a hidden runner object), ends exactly at the
// destination and calls its completion delegate.
using System.Collections.Generic;
using UnityEngine;

public abstract class EZAnimation
{
	/// <summary>
	/// To: from where the object is to the destination. By and FromTo with one vector: by that offset from
	/// where the object is. With a start and a destination given, from the one to the other.
	/// </summary>
	public enum ANIM_MODE
	{
		To,
		By,
		FromTo
	}

	public enum EASING_TYPE
	{
		Default,
		Linear,
		BounceIn,
		BounceOut,
		ExponentialIn,
		ExponentialOut
	}

	/// <summary>The value at time t of a change from start by delta over duration.</summary>
	public delegate float Interpolator(float time, float start, float delta, float duration);

	public delegate void CompletionDelegate(EZAnimation anim);

	protected GameObject subject;
	protected Interpolator interpolator;
	protected float duration;
	protected float delay;
	protected float elapsed;
	protected bool started;
	protected CompletionDelegate startDelegate;
	protected CompletionDelegate endDelegate;
	protected ANIM_MODE mode;
	protected bool hasStart;
	protected Vector3 startValue;
	protected Vector3 destValue;
	protected Vector3 delta;

	public GameObject Subject
	{
		get { return subject; }
	}

	public static float linear(float time, float start, float delta, float duration)
	{
		return delta * time / duration + start;
	}

	public static float expIn(float time, float start, float delta, float duration)
	{
		if (time <= 0f)
			return start;
		return delta * Mathf.Pow(2f, 10f * (time / duration - 1f)) + start;
	}

	public static float expOut(float time, float start, float delta, float duration)
	{
		if (time >= duration)
			return start + delta;
		return delta * (1f - Mathf.Pow(2f, -10f * time / duration)) + start;
	}

	public static float bounceOut(float time, float start, float delta, float duration)
	{
		float t = time / duration;
		if (t < 1f / 2.75f)
			return delta * (7.5625f * t * t) + start;
		if (t < 2f / 2.75f)
		{
			t -= 1.5f / 2.75f;
			return delta * (7.5625f * t * t + 0.75f) + start;
		}
		if (t < 2.5f / 2.75f)
		{
			t -= 2.25f / 2.75f;
			return delta * (7.5625f * t * t + 0.9375f) + start;
		}
		t -= 2.625f / 2.75f;
		return delta * (7.5625f * t * t + 0.984375f) + start;
	}

	public static float bounceIn(float time, float start, float delta, float duration)
	{
		return delta - bounceOut(duration - time, 0f, delta, duration) + start;
	}

	public static Interpolator GetInterpolator(EASING_TYPE type)
	{
		switch (type)
		{
			case EASING_TYPE.BounceIn: return bounceIn;
			case EASING_TYPE.BounceOut: return bounceOut;
			case EASING_TYPE.ExponentialIn: return expIn;
			case EASING_TYPE.ExponentialOut: return expOut;
			default: return linear;
		}
	}

	protected void Setup(GameObject sub, ANIM_MODE m, bool givenStart, Vector3 start, Vector3 dest, Interpolator interp, float dur, float del, CompletionDelegate startDel, CompletionDelegate endDel)
	{
		subject = sub;
		mode = m;
		hasStart = givenStart;
		startValue = start;
		destValue = dest;
		interpolator = interp ?? linear;
		duration = dur;
		delay = del;
		startDelegate = startDel;
		endDelegate = endDel;
	}

	protected abstract Vector3 Current { get; set; }

	void Begin()
	{
		started = true;
		if (!hasStart)
		{
			startValue = Current;
			if (mode != ANIM_MODE.To)
				destValue = startValue + destValue;
		}
		delta = destValue - startValue;
		Current = startValue;
		if (startDelegate != null)
			startDelegate(this);
	}

	/// <summary>Runs the animation on by dt seconds; false once it has ended (or its object is gone).</summary>
	public bool Step(float dt)
	{
		if (subject == null)
			return false;
		if (!started)
		{
			delay -= dt;
			if (delay > 0f)
				return true;
			dt = -delay;
			Begin();
			if (subject == null)
				return false;
		}
		elapsed += dt;
		if (elapsed >= duration)
		{
			Current = destValue;
			if (endDelegate != null)
				endDelegate(this);
			return false;
		}
		Current = new Vector3(
			interpolator(elapsed, startValue.x, delta.x, duration),
			interpolator(elapsed, startValue.y, delta.y, duration),
			interpolator(elapsed, startValue.z, delta.z, duration));
		return true;
	}
}

public class AnimatePosition : EZAnimation
{
	protected override Vector3 Current
	{
		get { return subject.transform.localPosition; }
		set { subject.transform.localPosition = value; }
	}

	public static AnimatePosition Do(GameObject sub, ANIM_MODE mode, Vector3 dest, Interpolator interp, float dur, float delay = 0f, CompletionDelegate startDel = null, CompletionDelegate finishDel = null)
	{
		if (sub == null)
			return null;
		AnimatePosition anim = new AnimatePosition();
		anim.Setup(sub, mode, false, Vector3.zero, dest, interp, dur, delay, startDel, finishDel);
		EZAnimator.instance.Add(anim);
		return anim;
	}

	public static AnimatePosition Do(GameObject sub, ANIM_MODE mode, Vector3 start, Vector3 dest, Interpolator interp, float dur, float delay, CompletionDelegate startDel, CompletionDelegate finishDel)
	{
		if (sub == null)
			return null;
		AnimatePosition anim = new AnimatePosition();
		anim.Setup(sub, mode, true, start, dest, interp, dur, delay, startDel, finishDel);
		EZAnimator.instance.Add(anim);
		return anim;
	}
}

public class AnimateScale : EZAnimation
{
	protected override Vector3 Current
	{
		get { return subject.transform.localScale; }
		set { subject.transform.localScale = value; }
	}

	public static AnimateScale Do(GameObject sub, ANIM_MODE mode, Vector3 dest, Interpolator interp, float dur, float delay = 0f, CompletionDelegate startDel = null, CompletionDelegate finishDel = null)
	{
		if (sub == null)
			return null;
		AnimateScale anim = new AnimateScale();
		anim.Setup(sub, mode, false, Vector3.zero, dest, interp, dur, delay, startDel, finishDel);
		EZAnimator.instance.Add(anim);
		return anim;
	}

	public static AnimateScale Do(GameObject sub, ANIM_MODE mode, Vector3 start, Vector3 dest, Interpolator interp, float dur, float delay, CompletionDelegate startDel, CompletionDelegate finishDel)
	{
		if (sub == null)
			return null;
		AnimateScale anim = new AnimateScale();
		anim.Setup(sub, mode, true, start, dest, interp, dur, delay, startDel, finishDel);
		EZAnimator.instance.Add(anim);
		return anim;
	}
}

/// <summary>Runs every animation, frame by frame; lives on a runner object of its own that outlasts scene loads.</summary>
public class EZAnimator : MonoBehaviour
{
	static EZAnimator s_instance;

	protected List<EZAnimation> m_running = new List<EZAnimation>();

	public static EZAnimator instance
	{
		get
		{
			if (s_instance == null)
			{
				GameObject go = new GameObject("EZAnimator");
				DontDestroyOnLoad(go);
				s_instance = go.AddComponent<EZAnimator>();
			}
			return s_instance;
		}
	}

	public void Add(EZAnimation anim)
	{
		m_running.Add(anim);
	}

	/// <summary>Stops every animation of the object where it is, without calling their completion delegates.</summary>
	public void Stop(GameObject sub)
	{
		m_running.RemoveAll(a => a.Subject == sub);
	}

	void Update()
	{
		float dt = Time.deltaTime;
		foreach (EZAnimation anim in m_running.ToArray())
		{
			if (!m_running.Contains(anim))
				continue;
			if (!anim.Step(dt))
				m_running.Remove(anim);
		}
	}
}
