/*
 * Replays another animation node at a fixed interval while switched on, and forwards play and set
 * calls to it. The target is assigned as a MonoBehaviour and cast in Initialize, which also
 * resolves the interval. Update then plays the target each time the timer passes the interval,
 * measured from the previous start.
 */
using UnityEngine;
using Sirenix.OdinInspector;
using System;

namespace Framework.UI
{
	[RequireComponent(typeof(RectTransform))]
	public class GUIAnimationRepeater : MonoBehaviour, IGUIAnimationNode
	{
		public bool m_startActive = false;
		public RectTransform NodeRoot { get { return null; } set { } }
		public bool toggled { get { return m_toggled; } }
		private bool m_toggled = false;


		[SerializeField] private MonoBehaviour m_nodeMono;
		private IGUIAnimationNode m_node;



		[Header("Override Global Settings")]
		public bool m_overrideFrequency = false;
		[Range(0, 10)]
		public float m_customFrequency = 2;


		public bool m_initializeOnStart = true;
		


		private float m_frequency;
		private float m_timer;

		

		void Start()
		{
			if (m_initializeOnStart)
				Initialize();
		}


		

		void Update()
		{
			if (m_toggled)
			{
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
			m_frequency = m_overrideFrequency ? m_customFrequency : GUIAnimationNodes.globalRepeaterFrequency;
			// The assigned behaviour must implement IGUIAnimationNode, or this cast throws.
			m_node=(IGUIAnimationNode)m_nodeMono;
			ResetAnimation();
		}


		public void ResetAnimation()
		{
			m_toggled = m_startActive;
			
		}


		public void PlayAnimation(Action p_callback = null, float p_overrideDuration = -1, AnimationCurve p_overrideCurve = null)
		{
			if (m_node != null)
				m_node.PlayAnimation(p_callback, p_overrideDuration, p_overrideCurve);
		}


		public void ToggleAnimation(bool p_value, Action p_callback = null, float p_overrideDuration = -1, AnimationCurve p_overrideCurve = null)
		{
			// The callback runs at once rather than after the animation.
			if (p_callback != null)
				p_callback();

			m_toggled = p_value;
			if (p_value)
				PlayAnimation();
			
			m_timer = 0f;
		}


		public void Toggle(bool p_value)
		{
			m_toggled = p_value;
			m_timer = 0f;
		
			// Switching off also switches the target off; switching on plays nothing until the
			// first interval passes.
			if (!p_value && m_node != null)
			{
				m_node.Toggle(false);
			}
		}


		public void SetAnimation(float p_value, AnimationCurve p_overrideCurve = null)
		{
			if (m_node != null)
				m_node.SetAnimation(p_value, p_overrideCurve);
		}
	}
}
