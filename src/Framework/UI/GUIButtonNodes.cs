/*
 * Gives static, lazily loaded access to the shared button settings asset. Each property checks
 * whether the asset is cached and loads it on first use, so no setup call is needed and call order
 * does not matter. Init can also be called directly to load or reload it. Reading any property
 * needs the asset to exist, because each property reads a field from the loaded asset.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Framework.UI
{
    public static class GUIButtonNodes
    {

        /// <summary>
        /// The cached asset stays null until the first Init, which each property runs on demand.
        /// </summary>
        static GUIButtonNodeSettings m_settings;
        public static void Init()
        {
            // The path is relative to any Resources folder and has no file extension; if no asset
            // matches, the cache stays null and the property that called Init then has nothing to
            // read from.
            m_settings = Resources.Load<GUIButtonNodeSettings>("GUI Button Node Settings");
        }


        public static float standardTransitionDuration
        {
            get
            {
                if (m_settings == null)
                    Init();

                return m_settings.m_standardTransitionDuration;
            }
        }
        public static GUIButtonTransitionType standardNormalTransitionType
        {
            get
            {
                if (m_settings == null)
                    Init();

                return m_settings.m_standardNormalTransitionType;
            }
        }

        public static GUIStandardButtonNode.Transition standardNormalTransition
        {
            get
            {
                if (m_settings == null)
                    Init();

                return m_settings.m_standardNormalTransition;
            }
        }

        public static GUIButtonTransitionType standardHighlightedTransitionType
        {
            get
            {
                if (m_settings == null)
                    Init();

                return m_settings.m_standardHighlightedTransitionType;
            }
        }

        public static GUIStandardButtonNode.Transition standardHighlightedTransition
        {
            get
            {
                if (m_settings == null)
                    Init();

                return m_settings.m_standardHighlightedTransition;
            }
        }

        public static GUIButtonTransitionType standardPressedTransitionType
        {
            get
            {
                if (m_settings == null)
                    Init();

                return m_settings.m_standardPressedTransitionType;
            }
        }

        public static GUIStandardButtonNode.Transition standardPressedTransition
        {
            get
            {
                if (m_settings == null)
                    Init();

                return m_settings.m_standardPressedTransition;
            }
        }

        public static GUIButtonTransitionType standardDisabledTransitionType
        {
            get
            {
                if (m_settings == null)
                    Init();

                return m_settings.m_standardDisabledTransitionType;
            }
        }

        public static GUIStandardButtonNode.Transition standardDisabledTransition
        {
            get
            {
                if (m_settings == null)
                    Init();

                return m_settings.m_standardDisabledTransition;
            }
        }
    }
}
