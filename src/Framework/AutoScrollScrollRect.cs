/*
 * Scrolls the ScrollRect on the same object endlessly, from the configured start positions to the
 * end positions on both axes, using DOTween. Awake caches the ScrollRect. Each OnEnable resets the
 * positions and starts two linear tweens that loop forever. OnDisable kills both tweens by this
 * instance's ids.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Framework
{
    [RequireComponent(typeof(ScrollRect))]
    public class AutoScrollScrollRect : MonoBehaviour
    {
        [SerializeField]
        private float m_duration;
        
        [SerializeField]
        private float m_verticalNormalizedStart;
        
        [SerializeField]
        private float m_verticalNormalizedEnd;
        
        [SerializeField]
        private float m_horizontalNormalizedStart;
        
        [SerializeField]
        private float m_horizontalNormalizedEnd;

        private ScrollRect m_scrollRect;
        /// <summary>
        /// This instance's own ids, so enabling one scroller leaves the tweens of the others alone.
        /// </summary>
        private object m_horizontalTweenId = new object();
        private object m_verticalTweenId = new object();

        private void Awake()
        {
            m_scrollRect = GetComponent<ScrollRect>();
        }

        private void OnEnable()
        {
            StartScroll();
        }

        /// <summary>
        /// Stops the endless tweens when disabled or destroyed; OnEnable starts them again.
        /// </summary>
        private void OnDisable()
        {
            DOTween.Kill(m_horizontalTweenId, false);
            DOTween.Kill(m_verticalTweenId, false);
        }

        private void StartScroll()
        {
            // Killing any running tweens first keeps a repeated StartScroll from stacking two
            // tweens on the same axis.
            DOTween.Kill(m_horizontalTweenId, false);
            DOTween.Kill(m_verticalTweenId, false);

            // The positions are set before the tweens are created because DOTween.To reads its
            // start value through the getter; each loop then jumps back to that start.
            m_scrollRect.verticalNormalizedPosition = m_verticalNormalizedStart;
            m_scrollRect.horizontalNormalizedPosition = m_horizontalNormalizedStart;
            DOTween.To(() => m_scrollRect.horizontalNormalizedPosition, x => m_scrollRect.horizontalNormalizedPosition = x, m_horizontalNormalizedEnd, m_duration).SetLoops(-1).SetEase(Ease.Linear).SetId(m_horizontalTweenId);
            DOTween.To(() => m_scrollRect.verticalNormalizedPosition, x => m_scrollRect.verticalNormalizedPosition = x, m_verticalNormalizedEnd, m_duration).SetLoops(-1).SetEase(Ease.Linear).SetId(m_verticalTweenId);
        }
    }
}
