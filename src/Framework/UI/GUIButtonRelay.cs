/*
 * Passes button calls on to a group of button nodes, optionally skipping some by id. Awake builds
 * a dictionary from the listed transforms, keyed by each node's id. It skips empty slots,
 * transforms without a node and repeated ids, so the first node with a given id wins. Each method
 * then loops over the dictionary and forwards the call.
 */
using UnityEngine;
using UnityEngine.UI;
using Framework.UI;

using System;
using System.Collections.Generic;

namespace Framework.UI
{
    public class GUIButtonRelay : MonoBehaviour, IGUIButtonNode
    {



        private Dictionary<string, IGUIButtonNode> m_nodes;

        [Header("IGUIButtonNode List")]
        [SerializeField] private Transform[] m_nodeTransforms;
        
        
        void Awake()
        {
            Initialize();
        }

        
        public void Initialize()
        {
			m_nodes = new Dictionary<string, IGUIButtonNode>();

			foreach (Transform t_node in m_nodeTransforms)
            {
				if (t_node == null)
					continue;
				var t_component = t_node.GetComponent<IGUIButtonNode>();
				// If two listed nodes both report the id "play", only the first is added and the
				// second never receives forwarded calls.
				if (t_component != null && !m_nodes.ContainsKey(t_component.GetId()))
					m_nodes.Add(t_component.GetId(), t_component);
			}
        }

        public void Reset()
        {
            // The editor also calls Reset when the component is added, before Awake built the nodes.
            if (m_nodes == null)
                return;
            foreach (var t_node in m_nodes.Values)
            {
                t_node.Reset();
            }
        }

        /// <summary>
        /// A relay nested in another relay is keyed by this empty id, so a parent keeps at most one
        /// nested relay.
        /// </summary>
        public string GetId()
        {
            return string.Empty;
        }

        public void SetInteractable(bool p_value, bool p_animated = true)
        {
            // These loops need the dictionary that Awake builds; called earlier, they hit a null
            // reference.
            foreach (var t_node in m_nodes.Values)
            {
                t_node.SetInteractable(p_value, p_animated);
            }
        }

        public void SetEnabled(bool p_value)
        {
            foreach (var t_node in m_nodes.Values)
            {
                t_node.SetEnabled(p_value);
            }
        }
        
        public void SetDirty()
        {
            foreach (var t_node in m_nodes.Values)
            {
                t_node.SetDirty();
            }
        }

        public void SetInteractable(bool p_value, string[] p_exceptions, bool p_animated = true)
        {
            foreach (var t_key in m_nodes.Keys)
            {
                if (!ArrayHelper.Contains(p_exceptions, t_key))
                    m_nodes[t_key].SetInteractable(p_value, p_animated);
            }
        }

        public void SetEnabled(bool p_value, string[] p_exceptions)
        {
            foreach (var t_key in m_nodes.Keys)
            {
                if (!ArrayHelper.Contains(p_exceptions, t_key))
                    m_nodes[t_key].SetEnabled(p_value);
            }
        }

        public void SetInteractable(bool p_value, string p_exception, bool p_animated = true)
        {
            foreach (var t_key in m_nodes.Keys)
            {
                // A null exception matches no key, so every node is updated.
                if (p_exception != t_key)
                    m_nodes[t_key].SetInteractable(p_value, p_animated);
            }
        }

        public void SetEnabled(bool p_value, string p_exception)
        {
            foreach (var t_key in m_nodes.Keys)
            {
                if (p_exception != t_key)
                    m_nodes[t_key].SetEnabled(p_value);
            }
        }
    }
}
