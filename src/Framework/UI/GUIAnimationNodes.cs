/*
 * Gives access to shared animation settings: durations, curves and frequencies. The node classes
 * fall back to these when their inspector overrides are off. The settings asset loads lazily: each
 * getter calls Init while m_settings is null. Init is public, so callers can also run it directly
 * to reload the asset.
 */
using UnityEngine;

namespace Framework.UI
{
    public static class GUIAnimationNodes
    {
        /// <summary>
        /// Null until Init runs; every getter reads from it.
        /// </summary>
        static private GUIAnimationNodeSettings m_settings;

		public static AnimationCurve globalCollapseCurve
		{
            get
            {
                if (m_settings == null)
                    Init();
                return m_settings.m_globalCollapseCurve;
            }
        }

        public static float globalCollapseDuration
        {
            get
            {
                if (m_settings == null)
                    Init();
                return m_settings.m_globalCollapseDuration;
            }
        }

		public static AnimationCurve globalScaleCurve
		{
            get
            {
                if (m_settings == null)
                    Init();
                return m_settings.m_globalScaleCurve;
            }
        }

        public static float globalScaleDuration
        {
            get
            {
                if (m_settings == null)
                    Init();
                return m_settings.m_globalScaleDuration;
            }
        }

        public static float globalShineDuration
        {
            get
            {
                if (m_settings == null)
                    Init();
                return m_settings.m_globalShineDuration;
            }
        }

        public static float globalShineFrequency
        {
            get
            {
                if (m_settings == null)
                    Init();
                return m_settings.m_globalShineFrequency;
            }
        }

        public static float globalShineThickness
        {
            get
            {
                if (m_settings == null)
                    Init();
                return m_settings.m_globalShineThickness;
            }
        }

        public static float globalRepeaterFrequency
        {
            get
            {
                if (m_settings == null)
                    Init();
                return m_settings.m_globalRepeaterFrequency;
            }
        }

        public static float globalFadeDuration
        {
            get
            {
                if (m_settings == null)
                    Init();
                return m_settings.m_globalFadeDuration;
            }
        }

        public static AnimationCurve globalBounceCurve
        {
            get
            {
                if (m_settings == null)
                    Init();
                return m_settings.m_globalBounceCurve;
            }
        }

        public static float globalBounceDuration
        {
            get
            {
                if (m_settings == null)
                    Init();
                return m_settings.m_globalBounceDuration;
            }
        }

        public static AnimationCurve globalBounceScale
        {
            get
            {
                if (m_settings == null)
                    Init();
                return m_settings.m_globalBounceScale;
            }
        }

        public static void Init()
		{
            // Resources.Load returns null when no GUIAnimationNodeSettings asset exists at this
            // path inside a Resources folder. m_settings then stays null, each getter tries the
            // load again, and the field access that follows throws.
            m_settings = Resources.Load<GUIAnimationNodeSettings>("GUI Animation Node Settings");
		}
	}
}
