/*
 * Drives several animation nodes as one and reports a single completion. Initialize finds the node
 * on each listed root and gives them all one shared callback that counts completions.
 * PlayAnimation and ToggleAnimation reset that count, pass each node the resolved curve and
 * duration, and store the caller's callback. Update fires that callback once every root has
 * reported or, when a fixed delay is set, once the delay has passed. Input through the CanvasGroup
 * and GraphicRaycaster is blocked while the nodes play. Initialize must run before any other call,
 * because it builds the node array.
 */
using UnityEngine;
using Sirenix.OdinInspector;
using System;
using UnityEngine.UI;
namespace Framework.UI
{
	public class GUIAnimationRelay : MonoBehaviour, IGUIAnimationNode
	{

		[SerializeField] private RectTransform m_nodeRoot;
		public RectTransform NodeRoot { get { return m_nodeRoot; } set { m_nodeRoot = value; }}
		/// <summary>
		/// True only when every node is switched on; false when no nodes are listed or Initialize
		/// has not run.
		/// </summary>
		public bool toggled
		{
			get
			{
				if (m_nodes != null && m_nodes.Length > 0)
				{
					bool t_result = m_nodes[0].toggled;
					for (int i = 0; i < m_nodes.Length; i++)
						t_result &= m_nodes[i].toggled;
					return t_result;
				}
				return false;
			}
		}

		private IGUIAnimationNode[] m_nodes;
		private int m_nodesFeedback;
		private bool m_animationPlaying;
		/// <summary>
		/// Selects the timed completion path in Update instead of waiting for reports from the
		/// nodes.
		/// </summary>
		private bool m_animationPlayingDelayOverriden;
		private Action m_relayCallback;
		private Action m_nodesCallback;
		private float m_timer;


		[SerializeField] private RectTransform[] m_nodeRoots;

		[SerializeField] private CanvasGroup m_canvasGroup;
		[SerializeField] private GraphicRaycaster m_raycaster;
		[SerializeField] private bool m_startsHidden;




		[Header("Override Global Settings for Connected Nodes")]
		public bool m_overrideDuration = false;
		public bool m_overrideCurve = false;
		public bool m_overrideCallbackDelay = false;



		[Range(0, 2)]
		public float m_customDuration = 0.5f;
		public AnimationCurve m_customCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);


		public float m_callbackDelay = 0f;


		public bool m_initializeOnStart = true;
		public bool m_initializeNodesOnStart = false;



		void Start()
		{
			if (m_initializeOnStart)
				Initialize(m_initializeNodesOnStart);
		}


		void Initialize(bool p_initNodes)
		{
			m_nodes = new IGUIAnimationNode[m_nodeRoots.Length];

			for (int i = 0; i < m_nodeRoots.Length; i++)
			{
				// Each root must carry an IGUIAnimationNode component; the array keeps the roots'
				// order and length, which the count check in Update relies on.
				m_nodes[i] = m_nodeRoots[i].GetComponent<IGUIAnimationNode>();

				if(p_initNodes)
					m_nodes[i].Initialize();
			}

			m_nodesCallback = () =>
			{
				m_nodesFeedback++;
			};

			if (m_startsHidden)
			{
				if (m_canvasGroup != null)
				{
					m_canvasGroup.alpha = 0;
                    m_canvasGroup.blocksRaycasts = false;
				}

				if (m_raycaster != null)
					m_raycaster.enabled = false;
			}
		}


		public void Initialize()
		{
			Initialize(true);
		}



		void Update()
		{
			if (m_animationPlayingDelayOverriden)
			{
				m_timer += Time.deltaTime;

				// With a delay of 0.5 the callback fires on the first frame after 0.5 seconds,
				// whether or not the nodes have finished.
				if (m_timer > m_callbackDelay)
				{
					m_animationPlayingDelayOverriden = false;
					m_relayCallback();
				}
			}
			else if (m_animationPlaying)
			{
				// With three roots the callback waits for the third report, so a node that never
				// calls back holds it up; the shine node, for example, calls back at once on a
				// toggle but not when it is already in the requested state.
				if (m_nodesFeedback < m_nodeRoots.Length)
					return;

				m_animationPlaying = false;
				m_relayCallback();
			}
		}


		public void ResetAnimation()
		{

			for(int i=0; i<m_nodes.Length; i++)
			{
				m_nodes[i].ResetAnimation();
			}
		}


		public void PlayAnimation(Action p_callback = null, float p_overrideDuration = -1f, AnimationCurve p_overrideCurve = null)
		{
			AnimationCurve t_optionalCurve;
			// Curve precedence: the argument first, then the relay's custom curve if its flag is
			// set, else null so each node keeps its own.
			if (p_overrideCurve != null)
				t_optionalCurve = p_overrideCurve;
			else
                if (m_overrideCurve)
                t_optionalCurve = m_customCurve;
            else
                t_optionalCurve = null;

            float t_optionalDuration;
            // Only a positive argument counts; -1 tells the nodes to use their own duration.
            if (p_overrideDuration > 0)
                t_optionalDuration = p_overrideDuration;
            else
                if (m_overrideDuration)
                t_optionalDuration = m_customDuration;
            else
                t_optionalDuration = -1;

            if (m_overrideCallbackDelay)
            {
                m_animationPlayingDelayOverriden = true;
                m_timer = 0;
            }
            else
            {
                m_animationPlaying = true;
                m_nodesFeedback = 0;
            }

                m_relayCallback = () =>
			{
				if (m_canvasGroup != null)
                    m_canvasGroup.blocksRaycasts = true;

                if (m_raycaster != null)
					m_raycaster.enabled = true;

				if (p_callback != null)
					p_callback();
			};

			// Input stays off until the relay callback above turns it back on.
			if(m_canvasGroup != null)
                m_canvasGroup.blocksRaycasts = false;

            if (m_raycaster != null)
				m_raycaster.enabled = false;

			foreach (IGUIAnimationNode node in m_nodes)
			{
				node.PlayAnimation(m_nodesCallback, t_optionalDuration, t_optionalCurve);
			}
		}


		public void ToggleAnimation(bool p_value, Action p_callback = null, float p_overrideDuration = -1, AnimationCurve p_overrideCurve = null)
		{


			AnimationCurve t_optionalCurve;
			if (p_overrideCurve != null)
				t_optionalCurve = p_overrideCurve;
			else
				if (m_overrideCurve)
				t_optionalCurve = m_customCurve;
			else
				t_optionalCurve = null;

			float t_optionalDuration;
			if (p_overrideDuration > 0)
				t_optionalDuration = p_overrideDuration;
			else
				if (m_overrideDuration)
				t_optionalDuration = m_customDuration;
			else
				t_optionalDuration = -1;
            
            if (m_overrideCallbackDelay)
            {
                m_animationPlayingDelayOverriden = true;
                m_timer = 0;
            }
            else
            {
                m_animationPlaying = true;
                m_nodesFeedback = 0;
            }
            m_relayCallback = () =>
			{
				// When hiding, alpha and input are cut only after completion, so the nodes' exit
				// animation stays visible; when showing, the code below turns them on before the
				// nodes start.
				if (!p_value)
				{
					if (m_canvasGroup != null)
					{
						m_canvasGroup.alpha = 0;
						m_canvasGroup.blocksRaycasts = false;
					}

					if (m_raycaster != null)
						m_raycaster.enabled = false;
				}

				if (p_callback != null)
					p_callback();
			};

			if (p_value)
			{
				if (m_canvasGroup != null)
				{
					m_canvasGroup.alpha = 1;
					m_canvasGroup.blocksRaycasts = true;
				}

				if (m_raycaster != null)
					m_raycaster.enabled = true;
			}

			foreach (IGUIAnimationNode node in m_nodes)
			{

				node.ToggleAnimation(p_value, m_nodesCallback, t_optionalDuration, t_optionalCurve);
			}
		}



		/// <summary>
		/// Sets the end state at once, with no callback and no completion tracking.
		/// </summary>
		public void Toggle(bool p_value)
		{
			foreach (IGUIAnimationNode node in m_nodes)
			{
				node.Toggle(p_value);
			}

			if(m_canvasGroup != null)
			{
				m_canvasGroup.alpha = p_value ? 1 : 0;
				m_canvasGroup.blocksRaycasts = p_value;
			}

			if (m_raycaster != null)
				m_raycaster.enabled = p_value;
		}


		public void SetAnimation(float p_value, AnimationCurve p_overrideCurve=null)
		{
			foreach (IGUIAnimationNode node in m_nodes)
				node.SetAnimation(p_value, p_overrideCurve);
		}
	}
}
