// Stand-in for DOTween (DG.Tweening), which can't be had here: the float tween that
// AutoScrollScrollRect runs, with loops, the linear ease and ids. Tweens advance with the engine's
// frames through a hidden DontDestroyOnLoad updater, as DOTween's own do.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T p_newValue);

    /// <summary>The only ease the project uses.</summary>
    public enum Ease { Linear }

    public class Tweener
    {
        internal DOGetter<float> m_getter;
        internal DOSetter<float> m_setter;
        internal float m_from;
        internal float m_to;
        internal float m_duration;
        internal float m_elapsed;
        internal bool m_started;
        internal int m_loops = 1;
        internal object m_id;

        /// <summary>-1 loops endlessly; each loop restarts from the start value.</summary>
        public Tweener SetLoops(int p_loops)
        {
            m_loops = p_loops;
            return this;
        }

        public Tweener SetEase(Ease p_ease)
        {
            return this;
        }

        public Tweener SetId(object p_id)
        {
            m_id = p_id;
            return this;
        }

        /// <summary>Advances the tween; true once it has completed.</summary>
        internal bool Update(float p_deltaTime)
        {
            if (!m_started)
                m_from = m_getter();
            m_started = true;
            m_elapsed += p_deltaTime;
            int l_loop = m_duration > 0 ? (int)(m_elapsed / m_duration) : int.MaxValue;
            if (m_loops >= 0 && l_loop >= Math.Max(m_loops, 1))
            {
                m_setter(m_to);
                return true;
            }
            m_setter(Mathf.LerpUnclamped(m_from, m_to, m_elapsed / m_duration - l_loop));
            return false;
        }
    }

    public static class DOTween
    {
        private static List<Tweener> s_tweens = new List<Tweener>();
        private static Updater s_updater;

        public static Tweener To(DOGetter<float> p_getter, DOSetter<float> p_setter, float p_endValue, float p_duration)
        {
            if (s_updater == null)
            {
                s_tweens.Clear();
                s_updater = new GameObject("[DOTween]").AddComponent<Updater>();
                UnityEngine.Object.DontDestroyOnLoad(s_updater);
            }
            Tweener l_tween = new Tweener { m_getter = p_getter, m_setter = p_setter, m_to = p_endValue, m_duration = p_duration };
            s_tweens.Add(l_tween);
            return l_tween;
        }

        /// <summary>Kills the tweens of that id, first setting them to their end when p_complete.</summary>
        public static int Kill(object p_id, bool p_complete = false)
        {
            return s_tweens.RemoveAll(t =>
            {
                if (!Equals(t.m_id, p_id))
                    return false;
                if (p_complete)
                    t.m_setter(t.m_to);
                return true;
            });
        }

        private class Updater : MonoBehaviour
        {
            private void Update()
            {
                foreach (Tweener l_tween in s_tweens.ToArray())
                {
                    if (s_tweens.Contains(l_tween) && l_tween.Update(Time.deltaTime))
                        s_tweens.Remove(l_tween);
                }
            }
        }
    }
}
