using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Framework.UI
{
    /// <summary>
    /// The standard button node: each state (normal, highlighted, pressed, disabled) applies the
    /// transition of "GUI Button Node Settings" over standardTransitionDuration, or at once.
    /// </summary>
    public class GUIStandardButtonNode : MonoBehaviour, IGUIButtonNode, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler
    {
        /// <summary>
        /// ColorTint tints the graphic to color; Bump scales the node to scale times its own scale.
        /// </summary>
        [Serializable]
        public class Transition
        {
            public Color color = Color.white;
            public float scale = 1f;
        }

        [SerializeField] private string m_id;
        [SerializeField] private Button m_button;
        [SerializeField] private Graphic m_graphic;

        private bool m_interactable = true;
        private bool m_highlighted;
        private bool m_pressed;
        private Vector3 m_initialScale;

        void Awake()
        {
            m_initialScale = transform.localScale;
        }

        public string GetId()
        {
            return m_id;
        }

        public void Reset()
        {
            m_highlighted = false;
            m_pressed = false;
            this.SetInteractable(true, false);
        }

        public void SetInteractable(bool p_value, bool p_animated = true)
        {
            m_interactable = p_value;
            if (m_button != null)
                m_button.interactable = p_value;
            this.ApplyState(p_animated);
        }

        public void SetEnabled(bool p_value)
        {
            gameObject.SetActive(p_value);
        }

        public void SetDirty()
        {
            this.ApplyState(false);
        }

        public void OnPointerEnter(PointerEventData p_eventData)
        {
            m_highlighted = true;
            this.ApplyState(true);
        }

        public void OnPointerExit(PointerEventData p_eventData)
        {
            m_highlighted = false;
            this.ApplyState(true);
        }

        public void OnPointerDown(PointerEventData p_eventData)
        {
            m_pressed = true;
            this.ApplyState(true);
        }

        public void OnPointerUp(PointerEventData p_eventData)
        {
            m_pressed = false;
            this.ApplyState(true);
        }

        /// <summary>
        /// Disabled wins over pressed, pressed over highlighted, highlighted over normal.
        /// </summary>
        private void ApplyState(bool p_animated)
        {
            if (!m_interactable)
                this.ApplyTransition("disabled", GUIButtonNodes.standardDisabledTransitionType, GUIButtonNodes.standardDisabledTransition, p_animated);
            else if (m_pressed)
                this.ApplyTransition("pressed", GUIButtonNodes.standardPressedTransitionType, GUIButtonNodes.standardPressedTransition, p_animated);
            else if (m_highlighted)
                this.ApplyTransition("highlighted", GUIButtonNodes.standardHighlightedTransitionType, GUIButtonNodes.standardHighlightedTransition, p_animated);
            else
                this.ApplyTransition("normal", GUIButtonNodes.standardNormalTransitionType, GUIButtonNodes.standardNormalTransition, p_animated);
        }

        /// <summary>
        /// A ColorTint state also brings the scale back to the node's own.
        /// </summary>
        private void ApplyTransition(string p_state, GUIButtonTransitionType p_type, Transition p_transition, bool p_animated)
        {
            Debug.Log("[GUIStandardButtonNode] " + m_id + " " + p_state + " - " + p_type + (p_type == GUIButtonTransitionType.ColorTint ? " to colour " + p_transition.color : " to scale " + p_transition.scale));
            Color fromColor = m_graphic.color;
            Vector3 fromScale = transform.localScale;
            Action<float> apply = (float v) =>
            {
                if (p_type == GUIButtonTransitionType.ColorTint)
                {
                    m_graphic.color = Color.Lerp(fromColor, p_transition.color, v);
                    transform.localScale = Vector3.Lerp(fromScale, m_initialScale, v);
                }
                else
                {
                    transform.localScale = Vector3.Lerp(fromScale, m_initialScale * p_transition.scale, v);
                }
            };
            if (p_animated)
            {
                TweenCustom.Add(gameObject, 0, 1, GUIButtonNodes.standardTransitionDuration, apply, null);
            }
            else
            {
                TweenCustom.Remove(gameObject);
                apply(1);
            }
        }
    }
}
