/*
 * Fades a node in or out by setting the alpha of a CanvasGroup on its root. Initialize fetches
 * that CanvasGroup and the duration, then applies the start state. The other methods all write to
 * the CanvasGroup, so Initialize must run first. m_toggled true means visible at alpha 1.
 * ToggleAnimation tweens the alpha toward the requested state, and Toggle sets it at once.
 */
using System;
using UnityEngine;

namespace Framework.UI
{
    /// <summary>
    /// GUI node which can fade in or out to display on toggle.
    /// </summary>
    public class GUIAnimationNodeFade : MonoBehaviour, IGUIAnimationNode
    {
        [SerializeField]
        private RectTransform m_nodeRoot = null;
        public bool m_startHidden = false;

        [Header("Override Global Settings")]
        public bool m_overrideDuration = false;
        [Range(0.0F, 2.0F)]
        public float m_customDuration = 0.5F;

        public bool m_initializeOnStart = true;

        private bool m_toggled = false;
        private float m_duration = 0;
        private CanvasGroup m_canvasGroup = null;

        /// <summary>
        /// Gets or sets the node root.
        /// </summary>
        public RectTransform NodeRoot
        {
            get
            {
                return m_nodeRoot;
            }
            set
            {
                m_nodeRoot = value;
            }
        }

        /// <summary>
        /// Gets if the GUI node is toggled.
        /// </summary>
        public bool toggled
        {
            get
            {
                return m_toggled;
            }
        }

        private void Start()
        {
            if (m_initializeOnStart)
                this.Initialize();
        }

        public void Initialize()
        {
            if (m_nodeRoot == null)
                return;
            // The CanvasGroup must sit on m_nodeRoot itself; GetComponent does not search
            // children.
            m_canvasGroup = m_nodeRoot.GetComponent<CanvasGroup>();
            m_duration = m_overrideDuration ? m_customDuration : GUIAnimationNodes.globalFadeDuration;
            this.ResetAnimation();
        }

        public void ResetAnimation()
        {
            if (m_nodeRoot == null)
                return;
            m_toggled = !m_startHidden;
            m_canvasGroup.alpha = m_startHidden ? 0 : 1;
        }

        public void PlayAnimation(Action p_callback = null
                                , float p_overrideDuration = -1.0F
                                , AnimationCurve p_overrideCurve = null)
        {
            // Flips the current state, so repeated calls alternate between showing and hiding.
            this.ToggleAnimation(!m_toggled, p_callback, p_overrideDuration, p_overrideCurve);
        }

        public void ToggleAnimation(bool p_value, Action p_callback = null
                                        , float p_overrideDuration = -1.0F
                                        , AnimationCurve p_overrideCurve = null)
        {
            if (m_nodeRoot == null)
                return;
            if (m_toggled == p_value)
            {
                if (p_callback != null)
                    p_callback();
                return;
            }
            m_toggled = p_value;
            // Showing tweens from 0 to 1 and hiding from 1 to 0; the tweened value becomes the
            // alpha.
            TweenCustom.Add(this.m_nodeRoot.gameObject
                          , p_value ? 0 : 1
                          , p_value ? 1 : 0
                          , p_overrideDuration > 0.0F ? p_overrideDuration : m_duration
                          , (float v) => { this.SetAnimation(v, p_overrideCurve); }
                          , p_callback);
        }

        public void Toggle(bool p_value)
        {
            if (m_toggled == p_value || m_nodeRoot == null)
                return;
            m_toggled = p_value;
            TweenCustom.Remove(this.m_nodeRoot.gameObject);
            m_canvasGroup.alpha = p_value ? 1 : 0;
        }

        public void SetAnimation(float p_value, AnimationCurve p_overrideCurve = null)
        {
            if (m_nodeRoot == null)
                return;
            float val = Mathf.Clamp01(p_value);
            // With no override curve, the clamped progress is used as the alpha unchanged, since
            // this node has no default curve. Example: progress 1.3 clamps to 1, giving alpha 1.
            m_canvasGroup.alpha = p_overrideCurve == null ? val : p_overrideCurve.Evaluate(val);
        }
    }
}
