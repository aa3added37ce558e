using System.Collections;
using UnityEngine;

namespace Framework
{
    /// <summary>
    /// The component of the loading scene that SceneLoader shows during every scene change: it holds
    /// the loading screen up for the current LoadingParameters.WaitTime, then lets the change go on.
    /// </summary>
    public class SceneLoadingScreen : MonoBehaviour
    {
        private IEnumerator Start()
        {
            SceneLoader sceneLoader = GM.Get<SceneLoader>();
            yield return new WaitForSeconds(sceneLoader.CurrentLoadingParams.WaitTime);
            Debug.Log("[SceneLoadingScreen] Ready to load after " + sceneLoader.CurrentLoadingParams.WaitTime + " s");
            sceneLoader.ReadyToLoad();
        }
    }
}
