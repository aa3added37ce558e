// Stand-in for the Unity engine (UnityEngine), the game's host, which can't be had here: its objects and
// components, just enough that the project's code runs as it runs in Unity. Not the engine rebuilt.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        internal bool m_destroyed;

        public string name { get; set; }

        /// <summary>Destroys the object at the end of the frame, as Unity does.</summary>
        public static void Destroy(Object p_object)
        {
            Host.s_destroyQueue.Add(p_object);
        }

        /// <summary>Destroys the object at once.</summary>
        public static void DestroyImmediate(Object p_object)
        {
            Host.DestroyNow(p_object);
        }

        public static void DontDestroyOnLoad(Object p_target)
        {
            GameObject l_gameObject = p_target as GameObject ?? ((Component)p_target).gameObject;
            // A child hands its whole hierarchy to the kept scene here through its root, where
            // Unity acts only on root objects and just warns for a child.
            l_gameObject.transform.root.gameObject.m_scene = SceneManager.s_dontDestroyOnLoad;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return Host.s_objects.Where(o => o.activeInHierarchy).SelectMany(o => o.m_components).OfType<T>().FirstOrDefault();
        }

        /// <summary>A destroyed object equals null, as in Unity.</summary>
        public static bool operator ==(Object p_a, Object p_b)
        {
            bool l_aNull = (object)p_a == null || p_a.m_destroyed;
            bool l_bNull = (object)p_b == null || p_b.m_destroyed;
            return (l_aNull && l_bNull) || (object)p_a == (object)p_b;
        }

        public static bool operator !=(Object p_a, Object p_b)
        {
            return !(p_a == p_b);
        }

        public override bool Equals(object p_other)
        {
            return this == p_other as Object;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> m_components = new List<Component>();
        internal Scene m_scene;
        private bool m_activeSelf = true;

        /// <summary>
        /// Any string is taken here, where Unity throws for a tag the project does not define.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public Transform transform { get; private set; }
        public bool activeSelf { get { return m_activeSelf; } }
        public bool activeInHierarchy { get { return m_activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
        public Scene scene { get { return transform.root.gameObject.m_scene; } }

        /// <summary>Created in the scene being loaded, else in the active scene. UI objects pass typeof(RectTransform).</summary>
        public GameObject(string p_name, params Type[] p_components)
        {
            name = p_name;
            m_scene = SceneManager.s_building ?? SceneManager.GetActiveScene();
            Host.s_objects.Add(this);
            transform = (Transform)AddComponent(p_components.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform));
            foreach (Type l_type in p_components.Where(t => t != typeof(RectTransform)))
                AddComponent(l_type);
        }

        /// <summary>The first active object of that name.</summary>
        public static GameObject Find(string p_name)
        {
            // Compares whole names only, where Unity's Find also takes a path with '/' between
            // parent and child names.
            return Host.s_objects.FirstOrDefault(o => o.name == p_name && o.activeInHierarchy);
        }

        public void SetActive(bool p_value)
        {
            bool l_wasActive = activeInHierarchy;
            m_activeSelf = p_value;
            Host.ActivationChanged(this, l_wasActive);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type p_type)
        {
            Component l_component = (Component)Activator.CreateInstance(p_type, true);
            l_component.gameObject = this;
            m_components.Add(l_component);
            if (l_component is MonoBehaviour l_behaviour)
                Host.Added(l_behaviour);
            return l_component;
        }

        /// <summary>T may be an interface that a component implements.</summary>
        public T GetComponent<T>()
        {
            return m_components.OfType<T>().FirstOrDefault();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
        private bool m_enabled = true;

        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                bool l_wasEnabled = m_enabled;
                m_enabled = value;
                if (l_wasEnabled != value && this is MonoBehaviour l_behaviour && l_behaviour.m_awoken && gameObject.activeInHierarchy)
                    Host.Send(l_behaviour, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_awoken;
        internal bool m_started;

        public Coroutine StartCoroutine(IEnumerator p_routine)
        {
            return Host.StartCoroutine(this, p_routine);
        }

        /// <summary>Calls the named method of this behaviour after p_time seconds of scaled time.</summary>
        public void Invoke(string p_methodName, float p_time)
        {
            Host.s_invokes.Add(new Host.Invocation { m_owner = this, m_method = p_methodName, m_time = Time.time + p_time });
        }
    }

    public class Transform : Component
    {
        internal List<Transform> m_children = new List<Transform>();

        public Transform parent { get; private set; }
        public Transform root { get { return parent == null ? this : parent.root; } }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Quaternion localRotation { get; set; }

        public void SetParent(Transform p_parent)
        {
            bool l_wasActive = gameObject.activeInHierarchy;
            gameObject.m_scene = gameObject.scene;
            if (parent != null)
                parent.m_children.Remove(this);
            parent = p_parent;
            if (parent != null)
                parent.m_children.Add(this);
            Host.ActivationChanged(gameObject, l_wasActive);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }
        public Vector2 anchoredPosition { get; set; }
        /// <summary>
        /// Position is always 0, 0 and size is sizeDelta here; Unity places the rect at minus pivot
        /// times size, and there sizeDelta is the size only when the anchors meet.
        /// </summary>
        public Rect rect { get { return new Rect(0, 0, sizeDelta.x, sizeDelta.y); } }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type p_type)
        {
            // Only constructs the object, where Unity's CreateInstance also calls Awake and
            // OnEnable.
            return (ScriptableObject)Activator.CreateInstance(p_type, true);
        }
    }
}
