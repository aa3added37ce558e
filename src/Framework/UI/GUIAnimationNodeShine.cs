/*
 * Sweeps a glow strip, tilted 40 degrees, diagonally across a masked graphic and repeats the sweep
 * while switched on, optionally playing a particle system with it. Initialize takes duration,
 * interval and thickness from the override fields or the global defaults and computes the strip's
 * start and end points, so it must run before any sweep. Update counts time and starts a sweep
 * each time the interval passes. PlayAnimation runs a TweenCustom tween from 0 to 1, and each step
 * feeds SetAnimation, which places the strip between the two points.
 */
using UnityEngine;
using Sirenix.OdinInspector;
using System.Collections.Generic;
using System;
using UnityEngine.UI;
namespace Framework.UI
{
	[RequireComponent(typeof(MaskableGraphic))]
	[RequireComponent(typeof(Mask))]
	public class GUIAnimationNodeShine : MonoBehaviour, IGUIAnimationNode
	{


		[SerializeField] private RectTransform m_nodeRoot;
		[SerializeField] private RectTransform m_glowSegment;
        [SerializeField] private ParticleSystem m_ps;

        public bool m_startActive = false;
        public RectTransform NodeRoot { get { return m_nodeRoot; } set { } }
		public bool toggled { get { return m_toggled; } }
		private bool m_toggled = false;


		[Header("Override Global Settings")]
		public bool m_overrideDuration = false;
		public bool m_overrideFrequency = false;
		public bool m_overrideThickness = false;
        public bool m_usesPS = true;

		[Range(0, 2)]
		public float m_customDuration = 0.5f;
		[Range(0, 10)]
		public float m_customFrequency = 2;
		[Range(0, 10)]
		public float m_customThickness = 1.3f;


		public bool m_initializeOnStart = true;



		private Vector2 m_targetPos;
		private Vector2 m_initialPos;

		
		private float m_duration;
		private float m_frequency;
		private float m_timer;
		private float m_thickness;



		void Start()
		{
			if (m_initializeOnStart)
				Initialize();
		}


		void Update()
		{
			if (m_toggled)
			{
				// The timer resets when a sweep starts, so the interval runs from one start to the
				// next: with frequency 3 and duration 0.3 there are about 2.7 seconds of rest
				// between sweeps.
				if (m_timer > m_frequency)
				{
					PlayAnimation();
					m_timer = 0;
				}
				else
				{
					m_timer += Time.deltaTime;
				}
			}
		}
		

		public void Initialize()
		{
			if (m_nodeRoot == null)
				return;

			

			m_duration = m_overrideDuration ? m_customDuration : GUIAnimationNodes.globalShineDuration;
			m_frequency = m_overrideFrequency ? m_customFrequency : GUIAnimationNodes.globalShineFrequency;
			m_thickness = m_overrideThickness ? m_customThickness : GUIAnimationNodes.globalShineThickness;

			// The points sit 55% of the root's size from its centre, just past the corners: a 200
			// by 100 root starts the strip at (-110, 55) and ends it at (110, -55).
			m_initialPos = new Vector2(-(m_nodeRoot.rect.width * 0.55f), (m_nodeRoot.rect.height * 0.55f));
			m_targetPos = -1.0f * m_initialPos;

			m_glowSegment.localRotation = Quaternion.Euler(0f, 0f, 40f);
			// A width of twice the root's width keeps the tilted strip across the whole root; the
			// height is 100 times thickness, so 1.3 gives 130.
			m_glowSegment.sizeDelta = new Vector2(m_nodeRoot.rect.width * 2f, 100f * m_thickness);

			ResetAnimation();
		}
		

		public void ResetAnimation()
		{
			if (m_nodeRoot == null)
				return;

			m_toggled = m_startActive;
			m_glowSegment.anchoredPosition = m_initialPos;
			m_glowSegment.gameObject.SetActive(m_toggled);

            if (m_ps != null)
            {
                m_ps.Stop();
                m_ps.Clear();
            }
		}
		

		public void PlayAnimation(Action p_callback=null, float p_overrideDuration=-1, AnimationCurve p_overrideCurve=null)
		{
			m_glowSegment.gameObject.SetActive(true);

            if(m_usesPS && m_ps != null)
            {
                m_ps.Play();
            }

            TweenCustom.Add(m_nodeRoot.gameObject, 0, 1, (p_overrideDuration > 0 ? p_overrideDuration : m_duration), (v) =>
			{
				SetAnimation(v, p_overrideCurve);
			}, () =>
			{
				// After the sweep the strip stays visible only if the node is still switched on.
				m_glowSegment.gameObject.SetActive(m_toggled);
				if (p_callback != null)
					p_callback();
			});
		}


		public void ToggleAnimation(bool p_value, Action p_callback=null, float p_overrideDuration = -1, AnimationCurve p_overrideCurve=null)
		{

			//Do not play animation if value did not change
			if (m_toggled == p_value || m_nodeRoot == null)
				return;

			// Unlike PlayAnimation, the callback runs at once rather than when the sweep ends.
			if (p_callback != null)
				p_callback();
			m_toggled = p_value;
			m_timer = 0f;

			TweenCustom.Remove(m_nodeRoot.gameObject);
			if (p_value)
				PlayAnimation();
			m_glowSegment.anchoredPosition = m_initialPos;
			m_glowSegment.gameObject.SetActive(p_value);
		}



		public void Toggle(bool p_value)
		{
			ToggleAnimation(p_value);
		}


		public void SetAnimation(float p_value, AnimationCurve p_overrideCurve=null)
		{
			if (m_nodeRoot == null)
				return;

			m_glowSegment.anchoredPosition = Vector2.LerpUnclamped(m_initialPos, m_targetPos, p_value);
		}
    }
}
