/*
 * Keeps a static registry of managers keyed by their concrete runtime type. The registry is filled
 * from the inspector-serialized array during Awake and by outside calls to Register. Get<T> looks
 * a manager up by exact type, so it only succeeds after the matching registration has run. Dispose
 * disposes only the managers in the serialized array, logging each failure and moving on to the
 * rest.
 */
using System;
using System.Collections.Generic;
using Sirenix.Serialization;
using UnityEngine;

namespace Framework
{
    public class GM : ComponentSingleton<GM>
    {
        /// <summary>
        /// Static, so every GM instance shares one registry and it outlives any single instance.
        /// </summary>
        private static Dictionary<Type, IManager> m_managers = new Dictionary<Type, IManager>();

        [OdinSerialize]
        private IManager[] managers;

        public static void Register(IManager p_manager, Transform p_transform = null)
        {
            // Keyed by the runtime type, so registering a second manager of the same type replaces
            // the first one.
            m_managers[p_manager.GetType()] = p_manager;
            // When a transform is given, it is parented under the singleton's transform.
            if (p_transform != null)
                p_transform.SetParent(Instance.transform);
        }

        public static T Get<T>() where T : IManager
        {
            Type typeOfT = typeof(T);
            // Lookup is by exact type: asking for an interface or base class of a registered
            // manager misses and throws.
            if (m_managers.ContainsKey(typeOfT))
            {
                return (T) m_managers[typeOfT];
            }
            else
            {
                throw new Exception("GM.Get<" + typeof(T).FullName + "> don't Contains such Manager registered");
            }
        }

        private void Awake()
        {
            DontDestroyOnLoad();
            for (int i = 0; i < managers.Length; i++)
            {
                // Null slots in the serialized array are skipped.
                if (managers[i] != null)
                {
                    // A failing registration is logged against this object so the remaining
                    // managers still register.
                    try
                    {
                        Register(managers[i]);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e, this);
                    }
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (managers != null)
            {
                for (int i = 0; i < managers.Length; i++)
                {
                    if (managers[i] != null)
                    {
                        // Each manager is disposed in its own try block, so one failure does not
                        // stop the others from being disposed.
                        try
                        {
                            managers[i].Dispose();
                        }
                        catch (Exception e)
                        {
                            Debug.LogException(e, this);
                        }
                    }
                }
            }
        }
    }
}
