// Stand-in for the Unity engine's runtime classes (UnityEngine): application, time, log, attributes,
// coroutine yields, and the camera, canvas, particle and audio parts. Nothing is drawn and no sound is
// played: parts hold their state, and a device's work is a line on the log. Not the engine rebuilt.
using System;
using System.Reflection;

namespace UnityEngine
{
    public delegate void LowMemoryCallback();

    public static class Application
    {
        /// <summary>The version of the program that hosts the game.</summary>
        public static string version { get { return Assembly.GetEntryAssembly()?.GetName().Version?.ToString(3); } }
        public static int targetFrameRate { get; set; } = -1;
        public static event LowMemoryCallback lowMemory;

        public static bool CanStreamedLevelBeLoaded(string p_levelName)
        {
            return Host.s_buildScenes.Exists(s => s.Key == p_levelName);
        }

        internal static void RaiseLowMemory()
        {
            lowMemory?.Invoke();
        }

        internal static void ClearLowMemory()
        {
            lowMemory = null;
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Screen
    {
        public static int sleepTimeout { get; set; }
    }

    public static class Time
    {
        public static float timeScale { get; set; } = 1f;
        public static float unscaledDeltaTime { get; internal set; }
        public static float deltaTime { get { return unscaledDeltaTime * timeScale; } }
        public static float time { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object p_message)
        {
            Console.WriteLine(p_message);
        }

        public static void LogWarning(object p_message)
        {
            Console.WriteLine("Warning: " + p_message);
        }

        /// <summary>
        /// The context object is ignored in this stub, while Unity uses it to highlight that object
        /// in the editor.
        /// </summary>
        public static void LogException(Exception p_exception, Object p_context = null)
        {
            Console.WriteLine("Exception: " + p_exception);
        }
    }

    public class SerializeField : Attribute { }
    public class PropertyAttribute : Attribute { }
    public class CreateAssetMenuAttribute : Attribute { }

    public class HeaderAttribute : PropertyAttribute
    {
        public HeaderAttribute(string p_header) { }
    }

    public class RangeAttribute : PropertyAttribute
    {
        public RangeAttribute(float p_min, float p_max) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public RequireComponent(Type p_type) { }
    }

    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_seconds;

        public WaitForSeconds(float p_seconds)
        {
            m_seconds = p_seconds;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_owner;
        internal System.Collections.IEnumerator m_routine;
        internal object m_yield;
        internal float m_resumeTime;
        internal bool m_done;

        internal int m_frame;

        /// <summary>Whether what the coroutine waits for is over; anything else than these waits for the next frame.</summary>
        internal bool Ready()
        {
            if (m_yield is WaitForEndOfFrame)
                return true;
            if (m_yield is AsyncOperation l_operation)
                return l_operation.isDone;
            if (m_yield is Coroutine l_nested)
                return l_nested.m_done;
            if (m_yield is WaitForSeconds)
                return Time.time >= m_resumeTime;
            return m_frame < Host.s_frame;
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal Action m_work;

        public bool isDone { get; internal set; }
        /// <summary>
        /// Progress jumps from 0 to 1 in this stub, with no values in between, unlike Unity, which
        /// reports progress as the operation runs.
        /// </summary>
        public float progress { get { return isDone ? 1f : 0f; } }
    }

    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public class Camera : Behaviour
    {
        /// <summary>The first enabled camera tagged MainCamera.</summary>
        public static Camera main
        {
            get { return Array.Find(Host.s_objects.ToArray(), o => o.tag == "MainCamera" && o.activeInHierarchy && o.GetComponent<Camera>()?.enabled == true)?.GetComponent<Camera>(); }
        }
    }

    public class Canvas : Behaviour
    {
        public int sortingOrder { get; set; }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool blocksRaycasts { get; set; } = true;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        /// <summary>
        /// Clear does nothing in this stub, while Unity's removes every live particle.
        /// </summary>
        public void Clear() { }
    }

    public class Sprite : Object { }
    public class AudioClip : Object { }

    public class TextAsset : Object
    {
        public TextAsset(string p_text)
        {
            text = p_text;
        }

        public string text { get; private set; }
    }

    public class AudioSource : Behaviour
    {
        /// <summary>No sound is played here: the clip is a line on the log.</summary>
        public void PlayOneShot(AudioClip p_clip)
        {
            Debug.Log("[AudioSource] PlayOneShot " + p_clip?.name);
        }
    }
}
