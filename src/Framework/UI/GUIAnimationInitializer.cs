using UnityEngine;

namespace Framework.UI
{
    /// <summary>
    /// Initializes the IGUIAnimationNode of each node root by the right order.
    /// /!\ The node roots list must be initialized with the right order. /!\
    /// </summary>
    public class GUIAnimationInitializer : MonoBehaviour
    {
        /// <summary>
        /// Nodes are initialized in array order, so any node depending on another must come later
        /// in the list.
        /// </summary>
        [Header("Nodes list initialization by order")]
        [SerializeField]
        private RectTransform[] m_nodeRoots = null;
        public bool m_initializeOnStart = true;

        private IGUIAnimationNode[] m_nodes = null;

        /// <summary>
        /// Gets or sets the node root.
        /// </summary>
        public RectTransform NodeRoot
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        /// <summary>
        /// Gets if the GUI node is toggled.
        /// </summary>
        public bool toggled
        {
            get
            {
                return false;
            }
        }

        private void Start()
        {
            if (m_initializeOnStart)
                this.Initialize();
        }

        public void Initialize()
        {
            // Roots without an IGUIAnimationNode leave a null entry at their index instead of
            // being skipped.
            m_nodes = new IGUIAnimationNode[m_nodeRoots.Length];
            for (int i = 0; i < m_nodeRoots.Length; i++)
            {
                IGUIAnimationNode node = m_nodeRoots[i].GetComponent<IGUIAnimationNode>();
                if (node != null)
                {
                    m_nodes[i] = node;
                    m_nodes[i].Initialize();
                }
            }
        }
    }
}
