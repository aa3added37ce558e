/*
 * Lazily loads the settings asset from Resources and forwards sprite and color lookups to it. The
 * first use of Setting, GetSprite or GetColor triggers the load.
 */
using UnityEngine;


public static class ResourcesManager
{
    static private ResourcesManagerSettings m_settings;
    static public ResourcesManagerSettings Setting
    {
        get
        {
            if (m_settings == null)
            {
                Init();
            }
            return m_settings;
        }
    }

    static public Sprite GetSprite( string p_key )
    {
        if ( m_settings == null )
        {
            Init();
        }
        return m_settings.GetSprite( p_key );
    }

    static public Color GetColor(string p_key)
    {
        if (m_settings == null)
        {
            Init();
        }
        return m_settings.GetColor(p_key);
    }

    /// <summary>
    /// Calling Init again reloads the asset and replaces the cached reference; if the load returns
    /// null, the next accessor call loads again.
    /// </summary>
    static public void Init()
    {
        m_settings = Resources.Load<ResourcesManagerSettings>("Resources Manager Settings");
    }
}
