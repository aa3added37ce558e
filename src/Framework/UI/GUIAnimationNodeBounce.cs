/*
 * Slides a RectTransform toward a chosen side by its own width or height, and at the same time
 * scales it on one axis. Both moves follow animation curves sampled at a 0–1 progress value.
 * Initialize takes the duration and curves from the inspector overrides or from GUIAnimationNodes'
 * shared settings, captures the rest position and scale, picks an offset for the direction and
 * places the node with ResetAnimation. ToggleAnimation records the new state, cancels any tween on
 * the node's GameObject and starts one through PlayAnimation; each tween step calls SetAnimation.
 * Initialize must run, from Start or by hand, before the other members, because they rely on the
 * captured values and curves.
 */
using System;
using UnityEngine;

namespace Framework.UI
{
    /// <summary>
    /// GUI node which can move vertically or horizontally to display on toggle.
    /// </summary>
    public class GUIAnimationNodeBounce : MonoBehaviour, IGUIAnimationNode
    {
        public enum Direction { North, East, South, West }

        [SerializeField]
        private RectTransform m_nodeRoot = null;
        public bool m_startActive = false;
        public Direction m_direction = Direction.North;

        [Header("Override Global Settings")]
        public bool m_overrideDuration = false;
        public bool m_overrideCurve = false;
        public bool m_overrideScale = false;
        [Range(0.0f, 2.0f)]
        public float m_customDuration = 0.5F;
        public AnimationCurve m_customCurve = AnimationCurve.EaseInOut(0.0F, 0.0F, 1.0F, 1.0F);
        public AnimationCurve m_customScale = AnimationCurve.EaseInOut(0.0F, 0.0F, 1.0F, 1.0F);

        public bool m_initializeOnStart = true;

        private bool m_toggled = false;
        private float m_duration = 0;
        private AnimationCurve m_curve = null;
        private AnimationCurve m_curveScale = null;
        /// <summary>
        /// Offset added to the rest position, multiplied by the position curve value. It is the
        /// node's full height or width, negative for South and West.
        /// </summary>
        private Vector2 m_factor;
        private Vector2 m_initialPos = Vector2.zero;
        private Vector3 m_initialScale;
        /// <summary>
        /// Added to m_initialScale, multiplied by the scale curve value. It holds the initial X
        /// scale for vertical directions and the initial Y scale for horizontal ones, so only that
        /// one axis changes.
        /// </summary>
        private Vector3 m_scaleFactor;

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
            m_duration = m_overrideDuration ? m_customDuration : GUIAnimationNodes.globalBounceDuration;
            m_curve = m_overrideCurve ? m_customCurve : GUIAnimationNodes.globalBounceCurve;
            m_curveScale = m_overrideScale ? m_customScale : GUIAnimationNodes.globalBounceScale;
            // Every later SetAnimation call uses this scale as its base.
            m_initialScale = m_nodeRoot.localScale;
            switch (m_direction)
            {
                case Direction.North:
                // Any enum value without its own case gets the North layout.
                default:
                    m_factor = new Vector2(0.0f, m_nodeRoot.sizeDelta.y);
                    m_scaleFactor = new Vector3(m_initialScale.x, 0.0f, 0.0f);
                    break;
                case Direction.East:
                    m_factor = new Vector2(m_nodeRoot.sizeDelta.x, 0.0f);
                    m_scaleFactor = new Vector3(0.0f, m_initialScale.y, 0.0f);
                    break;
                case Direction.South:
                    m_factor = new Vector2(0.0f, -m_nodeRoot.sizeDelta.y);
                    m_scaleFactor = new Vector3(m_initialScale.x, 0.0f, 0.0f);
                    break;
                case Direction.West:
                    m_factor = new Vector2(-m_nodeRoot.sizeDelta.x, 0.0f);
                    m_scaleFactor = new Vector3(0.0f, m_initialScale.y, 0.0f);
                    break;
            }
            m_initialPos = m_nodeRoot.anchoredPosition;
            this.ResetAnimation();
        }

        public void ResetAnimation()
        {
            if (m_nodeRoot == null)
                return;
            // An active node rests where a toggle ends (curve value 1), an inactive one where it
            // starts (0).
            m_toggled = m_startActive;
            this.SetAnimation(m_startActive ? 1.0F : 0.0F);
        }

        public void PlayAnimation(Action p_callback = null
                                , float p_overrideDuration = -1.0F
                                , AnimationCurve p_overrideCurve = null)
        {
            // The tween always runs progress from 0 to 1. A positive override duration replaces
            // m_duration. p_overrideCurve, when given, replaces only the position curve, not the
            // scale curve.
            TweenCustom.Add(this.m_nodeRoot.gameObject
                          , 0.0F
                          , 1.0F
                          , p_overrideDuration > 0.0F ? p_overrideDuration : m_duration
                          , (float v) => { this.SetAnimation(v, p_overrideCurve); }
                          , p_callback);
        }

        public void ToggleAnimation(bool p_value, Action p_callback = null
                                        , float p_overrideDuration = -1.0F
                                        , AnimationCurve p_overrideCurve = null)
        {
            if (m_nodeRoot == null)
                return;
            // Asking for the state the node already has plays nothing, but the callback still runs
            // at once, so callers waiting on it are not left pending.
            if (m_toggled == p_value)
            {
                if (p_callback != null)
                    p_callback();
                return;
            }
            m_toggled = p_value;
            // Clears any tween TweenCustom holds for this GameObject before a new one starts, so
            // two tweens don't drive SetAnimation together.
            TweenCustom.Remove(this.m_nodeRoot.gameObject);
            this.PlayAnimation(p_callback, p_overrideDuration, p_overrideCurve);
        }

        /// <summary>
        /// Goes through the animated path with the default duration and curve.
        /// </summary>
        public void Toggle(bool p_value)
        {
            this.ToggleAnimation(p_value);
        }

        public void SetAnimation(float p_value, AnimationCurve p_overrideCurve = null)
        {
            if (m_nodeRoot == null)
                return;
            // Progress is clamped to 0–1 before sampling. Example: North, sizeDelta.y = 200, rest
            // position (0, 0), rest scale (1, 1, 1); a position curve value of 0.5 and a scale
            // curve value of 0.25 give position (0, 100) and scale (1.25, 1, 1).
            float val = Mathf.Clamp01(p_value);
            this.m_nodeRoot.anchoredPosition = m_initialPos + m_factor * (p_overrideCurve == null ? m_curve.Evaluate(val) : p_overrideCurve.Evaluate(val));
            this.m_nodeRoot.localScale = m_initialScale + m_scaleFactor * m_curveScale.Evaluate(val);
        }
    }
}
