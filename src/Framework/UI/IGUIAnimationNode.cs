using System;
using UnityEngine;

namespace Framework.UI
{
    /// <summary>
    /// A GUI node that animates its root to show or hide it.
    /// </summary>
    public interface IGUIAnimationNode
    {
        RectTransform NodeRoot { get; set; }
        /// <summary>
        /// Whether the node is shown.
        /// </summary>
        bool toggled { get; }

        void Initialize();
        void ResetAnimation();
        /// <summary>
        /// Plays the node's animation, then calls back.
        /// </summary>
        void PlayAnimation(Action p_callback = null, float p_overrideDuration = -1, AnimationCurve p_overrideCurve = null);
        /// <summary>
        /// Animates the node to shown or hidden, then calls back.
        /// </summary>
        void ToggleAnimation(bool p_value, Action p_callback = null, float p_overrideDuration = -1, AnimationCurve p_overrideCurve = null);
        /// <summary>
        /// Sets the node shown or hidden at once.
        /// </summary>
        void Toggle(bool p_value);
        void SetAnimation(float p_value, AnimationCurve p_overrideCurve = null);
    }
}
