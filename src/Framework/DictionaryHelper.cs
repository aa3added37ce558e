using System;
using System.Collections.Generic;

namespace Framework
{
    public static class DictionaryHelper
    {
        public static void ForEach<TKey, TValue>(this Dictionary<TKey, TValue> p_dictionary, Action<KeyValuePair<TKey, TValue>> p_action)
        {
            foreach (KeyValuePair<TKey, TValue> l_entry in p_dictionary)
                p_action(l_entry);
        }
    }
}
