/*
 * Tweens a float by attaching a private component that calls a setter every frame, moving either
 * linearly or through a custom easing function, and runs a callback at the end. Add replaces any
 * running tween on the object unless multiple are allowed. Remove cancels a tween without its
 * callback. End makes it finish on the next frame.
 */
using System;
using UnityEngine;

public static class TweenCustom {
	public static void Add(GameObject p_gameObject, float p_from, float p_to, float p_duration, Action<float> p_action, Action p_callBack, bool p_bAllowMultiple = false) {
		TweenUtil tweenUtil = p_gameObject.GetComponent<TweenUtil>();
		if (tweenUtil != null && !p_bAllowMultiple) {
			// DestroyImmediate removes the old tween at once, so its callback never runs.
			UnityEngine.Object.DestroyImmediate(tweenUtil);
		}
		
		tweenUtil = p_gameObject.AddComponent<TweenUtil>();
		// Passes the span rather than the end value: from 0 to 1 gives a diff of 1.
		tweenUtil.Init(p_from, p_to - p_from, p_duration, p_action, p_callBack);
	}

	public static void Add(GameObject p_gameObject, float p_from, float p_to, float p_duration, Action<float> p_action, Func<float, float> p_func, Action p_callBack, bool p_bAllowMultiple = false) {
		TweenUtil tweenUtil = p_gameObject.GetComponent<TweenUtil>();
		if (tweenUtil != null && !p_bAllowMultiple) {
			UnityEngine.Object.DestroyImmediate(tweenUtil);
		}
		
		tweenUtil = p_gameObject.AddComponent<TweenUtil>();
		tweenUtil.Init(p_from, p_to - p_from, p_duration, p_action, p_func, p_callBack);
	}

	public static void Remove(GameObject p_gameObject) {
		TweenUtil tweenUtil = p_gameObject.GetComponent<TweenUtil>();
		if (tweenUtil != null) {
			UnityEngine.Object.DestroyImmediate(tweenUtil);
		}
	}

	public static void End(GameObject p_gameObject) {
		TweenUtil tweenUtil = p_gameObject.GetComponent<TweenUtil>();
		if (tweenUtil != null) {
			tweenUtil.EndTimer();
		}
	}

	public static bool HasTween(GameObject p_gameObject) {
		return p_gameObject.GetComponent<TweenUtil>() != null;
	}

	private enum TweenType {
		Linear,
		Custom
	}
	
	private class TweenUtil : MonoBehaviour {
		TweenType m_type;
		float m_from;
		float m_diff;
		/// <summary>
		/// Stored as 1/duration so Update can multiply. For example, 0.6 s gives about 1.667, which
		/// carries the timer from 0 to 1 in 0.6 s.
		/// </summary>
		float m_inverseDuration;
		Action<float> m_action;
		Func<float, float> m_func;
		Action m_callBack;
		
		float m_timer;
		
		public void Init(float p_from, float p_diff, float p_duration, Action<float> p_action, Action p_callBack) {
			m_from = p_from;
			m_diff = p_diff;
			m_inverseDuration = 1 / p_duration;
			m_action = p_action;
			m_callBack = p_callBack;
			m_type = TweenType.Linear;
		}
		
		public void Init(float p_from, float p_diff, float p_duration, Action<float> p_action, Func<float, float> p_func, Action p_callBack) {
			m_from = p_from;
			m_diff = p_diff;
			m_inverseDuration = 1 / p_duration;
			m_action = p_action;
			m_func = p_func;
			m_callBack = p_callBack;
			m_type = TweenType.Custom;
		}
		
		public void EndTimer() {
			// Jumping the timer to 1 makes the next Update apply the end value and stop.
			m_timer = 1;
		}
		
		void Update() {
			m_timer = Mathf.Clamp(m_timer + Time.deltaTime * m_inverseDuration, 0, 1);
			float l_value = 0;
			switch (m_type) {
			case TweenType.Linear:
				l_value = m_from + m_diff * m_timer;
				break;
			case TweenType.Custom:
				// The function maps the 0..1 timer to a fraction of the span; it lands on the end
				// value when it returns 1 at timer 1.
				l_value = m_from + m_diff * m_func.Invoke(m_timer);
				break;
			}
			if (m_action != null) {
				try {
					m_action.Invoke(l_value);
				} catch (Exception e) {
					// A failing setter still fires the callback and removes the tween before the
					// exception is rethrown.
					Stop();
					throw e;
				}
			}

			// Because of the clamp, the timer reaches exactly 1, which makes this equality test
			// hold at the end.
			if (m_timer == 1) 
				Stop();
		}
		
		void Stop() {
			try {
				if (m_callBack != null) {
					m_callBack.Invoke();
				}
			}
			catch(Exception e)
			{
				Debug.LogException(e);
			}
			finally
			{
				// Destroy takes effect after this frame's updates, so Update does not run again.
				UnityEngine.Object.Destroy(this);				
			}
		}
	}
}
