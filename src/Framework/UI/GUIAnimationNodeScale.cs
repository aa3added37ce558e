/*
 * Shows or hides a node by scaling it between zero and the scale it had when Initialize ran.
 * Initialize records that scale as the shown size, takes the duration and curve from the inspector
 * overrides or GUIAnimationNodes, and applies the start state with ResetAnimation. m_toggled true
 * means shown. ToggleAnimation tweens, Toggle jumps, and SetAnimation maps progress 0 to the shown
 * scale and 1 to zero.
 */
using System;
using UnityEngine;

namespace Framework.UI
{
    /// <summary>
    /// GUI node which can scale up or down to display on toggle.
    /// </summary>
    public class GUIAnimationNodeScale : MonoBehaviour, IGUIAnimationNode
    {
        [SerializeField]
        private RectTransform m_nodeRoot = null;

        [Header("Override Global Settings")]
        public bool m_overrideDuration = false;
        public bool m_overrideCurve = false;
        /// <summary>
        /// Defaults to true, so the node starts at zero scale unless this is changed.
        /// </summary>
        public bool m_startHidden = true;
        [Range(0.0F, 2.0F)]
        public float m_customDuration = 0.5F;
        public AnimationCurve m_customCurve = AnimationCurve.EaseInOut(0.0F, 0.0F, 1.0F, 1.0F);

        public bool m_initializeOnStart = true;

        private bool m_toggled = false;
        private Vector3 m_targetSize = Vector3.zero;
        private Vector3 m_initialSize = Vector3.zero;
        private AnimationCurve m_curve = null;
        private float m_duration = 0;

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
            // The hidden size is always zero; the shown size is the transform's scale at this
            // moment.
            m_initialSize = Vector3.zero;
            m_targetSize = m_nodeRoot.localScale;
            m_duration = m_overrideDuration ? m_customDuration : GUIAnimationNodes.globalScaleDuration;
            m_curve = m_overrideCurve ? m_customCurve : GUIAnimationNodes.globalScaleCurve;
            this.ResetAnimation();
        }

        public void ResetAnimation()
        {
            if (m_nodeRoot == null)
                return;
            m_toggled = !m_startHidden;
            if (m_startHidden)
                m_nodeRoot.localScale = m_initialSize;
            else
                m_nodeRoot.localScale = m_targetSize;
        }

        public void PlayAnimation(Action p_callback = null
                                , float p_overrideDuration = -1.0F
                                , AnimationCurve p_overrideCurve = null)
        {
            // Clearing the flag first makes the ToggleAnimation(true) that follows always run,
            // which replays the grow animation even when the node is already shown.
            m_toggled = false;
            this.ToggleAnimation(true, p_callback, p_overrideDuration, p_overrideCurve);
        }

        /// <summary>
        /// Actives or deactives animation.
        /// </summary>
        /// <param name="p_value">Value.</param>
        /// <param name="p_callback">Callback.</param>
        /// <param name="p_overrideDuration">Tween time.</param>
        /// <param name="p_overrideCurve">Curve.</param>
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
            // Showing tweens progress from 1 to 0, which SetAnimation maps from zero scale up to
            // the shown scale. Hiding runs from 0 to 1.
            TweenCustom.Add(this.m_nodeRoot.gameObject
                          , p_value ? 1 : 0
                          , p_value ? 0 : 1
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
            m_nodeRoot.localScale = p_value ? m_targetSize : m_initialSize;
        }

        public void SetAnimation(float p_value, AnimationCurve p_overrideCurve = null)
        {
            if (m_nodeRoot == null)
                return;
            // Example: shown scale (1, 1, 1) and a curve value of 0.25 give (0.75, 0.75, 0.75).
            // LerpUnclamped lets curve values outside 0–1 overshoot.
            m_nodeRoot.localScale = Vector3.LerpUnclamped(m_targetSize, m_initialSize
                                                        , p_overrideCurve == null ? m_curve.Evaluate(p_value) : p_overrideCurve.Evaluate(p_value));
        }
    }
}
