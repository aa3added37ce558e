/*
 * Holds key-to-sprite and key-to-color tables edited as an asset and answers lookups by linear
 * scan. The first entry whose key matches wins, so later duplicates are ignored. A missing key
 * yields null for sprites and Color.clear for colors.
 */
using UnityEngine;


[CreateAssetMenu]
public class ResourcesManagerSettings : ScriptableObject
{
    [System.Serializable]
    public class Entry
    {
        public string key;
        public Sprite sprite;
    }

    [System.Serializable]
    public class ColorEntry
    {
        public string key;
        public Color color;
    }

    [SerializeField]
    private ColorEntry[] m_colors;

    [SerializeField]
    private Entry[] m_others;

    /// <summary>
    /// Returns the sprite of the first entry the predicate accepts; a null array or no match gives
    /// null.
    /// </summary>
    static private Sprite Get( System.Func< Entry, bool > p_func, Entry[] p_array )
    {
        if ( p_array != null )
        {
            for ( int i = 0; i < p_array.Length; ++i )
            {
                if ( p_func( p_array[i] ) )
                {
                    return p_array[i].sprite;
                }
            }
        }
        return null;
    }

    static private Color Get(System.Func<ColorEntry, bool> p_func, ColorEntry[] p_array )
    {
        if ( p_array != null )
        {
            for ( int i = 0; i < p_array.Length; ++i )
            {
                if ( p_func( p_array[i] ) )
                {
                    return p_array[i].color;
                }
            }
        }
        return Color.clear;
    }

    static private Color GetColor( string key, ColorEntry[] p_array )
    {
        if ( p_array != null )
        {
            for ( int i = 0; i < p_array.Length; ++i )
            {
                if ( p_array[i].key == key )
                {
                    return p_array[i].color;
                }
            }
        }
        return Color.clear;
    }

    /// <summary>
    /// Keys compare by ordinal string equality, so case matters, and a null key matches only
    /// entries whose key is null.
    /// </summary>
    public Sprite GetSprite(string p_key	)
    {
        System.Func< Entry, bool > f = ( Entry e ) =>
        {
                return e.key == p_key;
        };

        return Get( f, m_others );
    }


    /// <summary>
    /// Color.clear is also what a missing key returns, so a stored clear color cannot be told apart
    /// from a miss.
    /// </summary>
    public Color GetColor(string p_key)
    {
        System.Func<ColorEntry, bool> f = (ColorEntry e) =>
        {
            return e.key == p_key;
        };

        return Get(f, m_colors);
    }
}
