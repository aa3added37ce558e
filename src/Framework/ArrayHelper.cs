using System;

namespace Framework
{
    public static class ArrayHelper
    {
        /// <summary>
        /// Whether the array holds the value; a null array holds nothing.
        /// </summary>
        public static bool Contains<T>(T[] p_array, T p_value)
        {
            return p_array != null && Array.IndexOf(p_array, p_value) >= 0;
        }
    }
}
