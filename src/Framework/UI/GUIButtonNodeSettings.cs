/*
 * Holds the default transition duration and, for each of the normal, highlighted, pressed and
 * disabled button states, a transition type and its settings. GUIButtonNodes loads it from
 * Resources by the name "GUI Button Node Settings", so the asset must sit in a Resources folder
 * under that name.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Framework.UI
{
    [CreateAssetMenu]
    public class GUIButtonNodeSettings : ScriptableObject
    {
        [Header("GUI Standard Button Node Global Settings")]
        public float m_standardTransitionDuration = 0.2f;
        public GUIButtonTransitionType m_standardNormalTransitionType = GUIButtonTransitionType.ColorTint;
        public GUIStandardButtonNode.Transition m_standardNormalTransition;
        public GUIButtonTransitionType m_standardHighlightedTransitionType = GUIButtonTransitionType.ColorTint;
        public GUIStandardButtonNode.Transition m_standardHighlightedTransition;
        public GUIButtonTransitionType m_standardPressedTransitionType = GUIButtonTransitionType.Bump;
        public GUIStandardButtonNode.Transition m_standardPressedTransition;
        public GUIButtonTransitionType m_standardDisabledTransitionType = GUIButtonTransitionType.ColorTint;
        public GUIStandardButtonNode.Transition m_standardDisabledTransition;
    }
}
