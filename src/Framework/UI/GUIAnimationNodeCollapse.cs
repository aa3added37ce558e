/*
 * Slides a RectTransform between its rest position and an offset position, so it collapses out of
 * view and scrolls back. The offset is the node's height or width, or a fixed inspector value.
 * Initialize captures the rest position, takes the duration and curve from the inspector overrides
 * or GUIAnimationNodes, computes the target and applies the start state with ResetAnimation.
 * m_toggled true means expanded at the rest position. ToggleAnimation tweens between the two
 * positions, Toggle jumps there at once, and SetAnimation maps progress 0 to the rest position and
 * 1 to the target.
 */
using System;
using UnityEngine;

namespace Framework.UI
{
    /// <summary>
    /// GUI node which can collapse or scroll to display on toggle.
    /// </summary>
    public class GUIAnimationNodeCollapse : MonoBehaviour, IGUIAnimationNode
    {
        [SerializeField]
        private RectTransform m_nodeRoot = null;
        public GUICollapseDirection m_direction = GUICollapseDirection.Top;
        /// <summary>
        /// When nonzero, this replaces the node's size as the travel distance. Its sign is used as
        /// given, so a negative value moves the node the other way.
        /// </summary>
        public float m_overrideOffset = 0;
        public bool m_startCollapsed = false;

        [Header("Override Global Settings")]
        public bool m_overrideDuration = false;
        public bool m_overrideCurve = false;
        [Range(0.0F, 2.0F)]
        public float m_customDuration = 0.5F;
        public AnimationCurve m_customCurve = AnimationCurve.EaseInOut(0.0F, 0.0F, 1.0F, 1.0F);

        public bool m_initializeOnStart = true;

        private bool m_toggled = false;
        private Vector2 m_targetPos = Vector2.zero;
        private Vector2 m_initialPos = Vector2.zero;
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
            m_initialPos = m_nodeRoot.anchoredPosition;
            m_duration = m_overrideDuration ? m_customDuration : GUIAnimationNodes.globalCollapseDuration;
            m_curve = m_overrideCurve ? m_customCurve : GUIAnimationNodes.globalCollapseCurve;
            // Example: Top, rest position (0, -50), sizeDelta.y = 120 and no override offset give
            // a target of (0, 70); Bottom would give (0, -170). Right covers every direction other
            // than the first three.
            if (m_direction == GUICollapseDirection.Top)
                m_targetPos = m_initialPos + new Vector2(0, m_overrideOffset != 0 ? m_overrideOffset : m_nodeRoot.sizeDelta.y);
            else if (m_direction == GUICollapseDirection.Bottom)
                m_targetPos = m_initialPos - new Vector2(0, m_overrideOffset != 0 ? m_overrideOffset : m_nodeRoot.sizeDelta.y);
            else if (m_direction == GUICollapseDirection.Left)
                m_targetPos = m_initialPos - new Vector2(m_overrideOffset != 0 ? m_overrideOffset : m_nodeRoot.sizeDelta.x, 0);
            else
                m_targetPos = m_initialPos + new Vector2(m_overrideOffset != 0 ? m_overrideOffset : m_nodeRoot.sizeDelta.x, 0);
            this.ResetAnimation();
        }

        public void ResetAnimation()
        {
            if (m_nodeRoot == null)
                return;
            // Collapsed means not toggled; m_toggled true marks the expanded state.
            m_toggled = !m_startCollapsed;
            if (m_startCollapsed)
                m_nodeRoot.anchoredPosition = m_targetPos;
            else
                m_nodeRoot.anchoredPosition = m_initialPos;
        }

        public void PlayAnimation(Action p_callback = null
                                , float p_overrideDuration = -1.0F
                                , AnimationCurve p_overrideCurve = null)
        {
            // Flips the current state, so each call alternates between expanding and collapsing.
            this.ToggleAnimation(!m_toggled, p_callback, p_overrideDuration, p_overrideCurve);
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
            // Expanding tweens progress from 1 down to 0, moving the node from the target back to
            // rest. Collapsing runs from 0 to 1.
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
            // Cancels a running tween first, so the tween can't overwrite the position set on the
            // next line.
            TweenCustom.Remove(this.m_nodeRoot.gameObject);
            this.m_nodeRoot.anchoredPosition = p_value ? m_initialPos : m_targetPos;
        }

        public void SetAnimation(float p_value, AnimationCurve p_overrideCurve = null)
        {
            if (m_nodeRoot == null)
                return;
            // LerpUnclamped lets curve values outside 0–1 carry the node past either end position.
            this.m_nodeRoot.anchoredPosition = Vector2.LerpUnclamped(this.m_initialPos, this.m_targetPos
                                                                   , p_overrideCurve == null ? m_curve.Evaluate(p_value) : p_overrideCurve.Evaluate(p_value));
        }
    }
}
