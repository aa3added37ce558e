using System.Collections;
using UnityEngine;

namespace Framework
{
    /// <summary>
    /// A loading step of LoadingScreenWithProgression: preloads the asset at m_path from a Resources
    /// folder over the following frames. It finishes with an error when nothing stands at that path.
    /// </summary>
    public class ResourceLoader : MonoBehaviour, ILoader
    {
        public event LoaderStart m_loadStart;
        public event LoaderUpdate m_loadUpdate;
        public event LoaderComplete m_loadComplete;

        [SerializeField]
        private string m_path;
        [SerializeField]
        private int m_weight = 1;
        [SerializeField]
        private string m_loadingText;

        private bool m_isFinished;
        private bool m_noError;

        public int Weight { get { return m_weight; } }
        public bool IsFinished { get { return m_isFinished; } }
        public bool NoError { get { return m_noError; } }

        public void StartLoad()
        {
            m_isFinished = false;
            m_noError = false;
            if (m_loadStart != null)
                m_loadStart(this, m_loadingText);
            StartCoroutine(Load());
        }

        private IEnumerator Load()
        {
            ResourceRequest request = Resources.LoadAsync(m_path);
            while (!request.isDone)
            {
                if (m_loadUpdate != null)
                    m_loadUpdate(this, request.progress, m_loadingText);
                yield return null;
            }
            m_noError = request.asset != null;
            m_isFinished = true;
            if (m_loadComplete != null)
                m_loadComplete(this, m_loadingText);
        }
    }
}
