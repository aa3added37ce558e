using UnityEngine;

namespace Framework
{
    /// <summary>
    /// A component of which the scene holds one instance, reached through Instance.
    /// </summary>
    public abstract class ComponentSingleton<T> : MonoBehaviour where T : ComponentSingleton<T>
    {
        private static T m_instance;

        /// <summary>
        /// The instance found among the active objects, kept until it is destroyed.
        /// </summary>
        public static T Instance
        {
            get
            {
                if (m_instance == null)
                    m_instance = FindObjectOfType<T>();
                return m_instance;
            }
        }

        /// <summary>
        /// Keeps the singleton's object alive across scene changes.
        /// </summary>
        protected void DontDestroyOnLoad()
        {
            DontDestroyOnLoad(gameObject);
        }

        protected virtual void OnDestroy()
        {
            Dispose(true);
        }

        /// <summary>
        /// Called when the singleton is destroyed.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
        }
    }
}
