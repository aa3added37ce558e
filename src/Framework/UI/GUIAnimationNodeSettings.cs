/*
 * Stores default durations, easing curves, shine thickness and repeat intervals for GUI animation
 * nodes in an asset made from the editor's Create menu, so timing can be tuned in one shared asset
 * rather than on each node.
 */
using UnityEngine;
using Sirenix.OdinInspector;
using System;
using UnityEngine.UI;
namespace Framework.UI
{
    [CreateAssetMenu]
    public class GUIAnimationNodeSettings : ScriptableObject
    {


        public AnimationCurve m_globalCollapseCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);

		/// <summary>
		/// The 0.01 floor keeps durations set in the inspector above zero.
		/// </summary>
		[Range(0.01f, 2)]
        public float m_globalCollapseDuration = 0.3f;



		public AnimationCurve m_globalScaleCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
		[Range(0.01f, 2)]
        public float m_globalScaleDuration = 0.3f;


        public float m_globalShineDuration = 0.3f;
        public float m_globalShineFrequency = 3;
		public float m_globalShineThickness = 1.3f;


        public float m_globalRepeaterFrequency = 3;


        [Range(0.01f, 2)]
        public float m_globalFadeDuration = 0.3f;


		public AnimationCurve m_globalBounceCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
        [Range(0.01f, 2)]
        public float m_globalBounceDuration = 0.3f;
		public AnimationCurve m_globalBounceScale = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);



    }
}
