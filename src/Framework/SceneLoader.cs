/*
 * Switches scenes through a loading scene and keeps a history of up to ten earlier scenes for
 * going back. Scenes registered for caching are kept loaded but deactivated, so a later return
 * resumes them instead of reloading. LoadNextScene or LoadPreviousScene checks IsLoading and
 * whether the scene exists, then runs the LoadScene coroutine. That coroutine loads build index 2
 * additively and waits for ReadyToLoad, then either swaps scenes additively or loads the target in
 * Single mode. Static Will/Did events fire around loads, unloads, pauses and resumes, and
 * IsLoading serializes loads and the low-memory cleanup.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using DG.Tweening;

using UnityEngine;
using UnityEngine.SceneManagement;

using Sirenix.OdinInspector;

namespace Framework {
	public delegate void WillLoadScene(string p_sceneName);
	public delegate void DidLoadScene(string p_sceneName);
	public delegate void WillUnloadScene(string p_sceneName);
	public delegate void DidUnloadScene(string p_sceneName);
	public delegate void WillResumeScene(string p_sceneName);
	public delegate void DidResumeScene(string p_sceneName);
	public delegate void WillPauseScene(string p_sceneName);
	public delegate void DidPauseScene(string p_sceneName);
	/// <summary>
	/// Options for one transition. LoadScene replaces null with a new instance, and the history
	/// stores it so going back can reuse it.
	/// </summary>
	public class LoadingParameters {

		public float	WaitTime = 0;							// Display loading screen for at least this amount of time
		public bool		ScreenShot = false;						// Display a screenshot taken just before scene unload by default (only if available, web player does not support that)

		/// <summary>
		/// Builds a new instance on every read, so callers never share one mutable default.
		/// </summary>
		public static LoadingParameters Empty { get { return new LoadingParameters(); } }
	}

	/// <summary>
	/// One history entry: a scene name with the loading and scene parameters it was shown with,
	/// reused by LoadPreviousScene when its own arguments are null.
	/// </summary>
	public class SceneState {
		[ShowInInspector][ReadOnly]
		private string m_sceneName;
		[ShowInInspector][ReadOnly]
		private LoadingParameters m_loadingParameters;
		[ShowInInspector][ReadOnly]
		private Parameters m_parameters;
		public string sceneName {
			get { return m_sceneName; }
			set { m_sceneName = value; }
		}
		public LoadingParameters loadingParameters {
			get { return m_loadingParameters; }
			set { m_loadingParameters = value; }
		}

		public Parameters parameters {
			get { return m_parameters; }
			set { m_parameters = value; }
		}
	}

	public class SceneLoader : MonoBehaviour, IManager, IDisposable {
		#region Events
		public static event WillLoadScene WillLoadScene;
		public static event DidLoadScene DidLoadScene;
		public static event WillUnloadScene WillUnloadScene;
		public static event DidUnloadScene DidUnloadScene;
		public static event WillResumeScene WillResumeScene;
		public static event DidResumeScene DidResumeScene;
		public static event WillPauseScene WillPauseScene;
		public static event DidPauseScene DidPauseScene;
		public const string EVENT_SCENE_TIME							= "Scene_time";
			public const string EVENT_PARAM_SCENE_SPENDING_TIME = "Scene_time";
			public const string EVENT_PARAM_SCENE_SPENDING_NAME = "Scene_name";
		public const string EVENT_LOADING_SCENE_TIME					= "Loading_scene_time";
			public const string EVENT_PARAM_LOADING_SCENE_TIME = "Loading_scene_time";
			public const string EVENT_PARAM_LOADING_SCENE_NAME = "Loading_scene_name";
		#endregion

		[ShowInInspector][ReadOnly]
		private bool								m_isLoading = false;
		public bool									IsLoading { get { return m_isLoading; } private set { m_isLoading = value; } }
		[ShowInInspector][ReadOnly]
		private bool								readyToLoad = false;

		[ShowInInspector][ReadOnly]
		private string m_currentScene;
		public string								CurrentScene { get { return m_currentScene; } private set { m_currentScene = value; } }// We use this variable to be sure that we keep a track of current scene after scene loading finishes
		[ShowInInspector][ReadOnly]
		private Parameters m_currentSceneParams;
		public Parameters							CurrentSceneParams { get { return m_currentSceneParams; } private set { m_currentSceneParams = value; } }
		[ShowInInspector][ReadOnly]
		private LoadingParameters m_currentLoadingParams;
		public LoadingParameters					CurrentLoadingParams { get { return m_currentLoadingParams; } private set { m_currentLoadingParams = value; } }

		[ShowInInspector][ReadOnly]
		private List<SceneState>					scenesBreadcrum = new List<SceneState>();
		/// <summary>
		/// Names registered by CacheScene. When one of these scenes is left on the additive path,
		/// it is deactivated rather than unloaded.
		/// </summary>
		HashSet<string>								m_scenesToCache = new HashSet<string>();
		/// <summary>
		/// Scenes currently loaded but paused. Only the additive path fills this set; a Single load
		/// or CleanCachedScenes empties it.
		/// </summary>
		HashSet<string>								m_cachedScenes = new HashSet<string>();


		#region MonoBehaviours
		void Awake () {
			InitDefaultValues();
			// A low-memory warning unloads every paused scene except the current one.
			Application.lowMemory += OnMemoryWarningAction;
		}


		#endregion


		#region Init
		private void InitDefaultValues()
		{
			CurrentScene = null;
			// Starting with no current scene means the first LoadNextScene adds nothing to the
			// history.
			CurrentSceneParams = Parameters.Empty;
			CurrentLoadingParams = LoadingParameters.Empty;
		}
		#endregion

		#region Memory
		private void OnMemoryWarningAction()
		{
			Debug.LogWarning("[SceneLoader] OnMemoryWarningAction");
			StartCoroutine(CleanCachedScenes());
		}
		
		IEnumerator CleanCachedScenes()
		{
			// Waits for any running load so the cleanup never unloads scenes in the middle of a
			// swap, then takes the lock itself.
			while (IsLoading)
				yield return new WaitForEndOfFrame();
			
			IsLoading = true;
			
			// Removals are collected and applied after the loop, because m_cachedScenes cannot
			// change while it is being enumerated.
			List<string> cachedSceneCleaned = new List<string>();
			foreach (string oneCachedScene in m_cachedScenes) {
				// The scene on screen stays loaded even if it is in the cached set.
				if (CurrentScene == oneCachedScene)
					continue;
				
				Debug.Log("[SceneLoader] CleanCachedScenes - " + oneCachedScene);
				
				EventWillUnloadScene(oneCachedScene);
				AsyncOperation unloadSceneAO = SceneManager.UnloadSceneAsync(oneCachedScene);
				while (!unloadSceneAO.isDone) {
					yield return new WaitForEndOfFrame();
				}
				cachedSceneCleaned.Add(oneCachedScene);
				
				EventDidUnloadScene(oneCachedScene);
			}
			
			foreach (string oneCachedScene in cachedSceneCleaned) {
				m_cachedScenes.Remove(oneCachedScene);
			}
			
			yield return new WaitForEndOfFrame();
			
			IsLoading = false;
		}
		#endregion

		/// <summary>
		/// Only marks the name. The scene enters m_cachedScenes the first time it is left through
		/// the additive path.
		/// </summary>
		public void CacheScene(string p_sceneName) {
			if (!m_scenesToCache.Contains(p_sceneName))
				m_scenesToCache.Add(p_sceneName);
		}

		/// <summary>
		/// Reports whether the name was registered for caching, not whether that scene is currently
		/// held in memory.
		/// </summary>
		public bool IsSceneCached(string p_sceneName) {
			return m_scenesToCache.Contains(p_sceneName);
		}

		#region Load Scene
		/// <summary>
		/// Claims IsLoading at once, so a second call during the transition is refused, records the
		/// outgoing scene in the history, then plays the camera transition (Cutoff 0 to 1 over 0.6 s)
		/// before loading, or loads at once when there is no SimpleTransition.
		/// </summary>
		public void LoadNextScene(string sceneName, LoadingParameters parameters = null, Parameters nextSceneParams = null, bool forceUnload = false) {
			if (!CanChangeScene(sceneName))
				return;
			IsLoading = true;

			GM.Get<AudioManager>().PlaySound(SoundEnum.changeScene);
			// Only the outgoing scene is pushed; the target enters the history when it is left in
			// turn.
			AddCurrentSceneInBreadcrum();

			var st = Camera.main.GetComponent<SimpleTransition>();

			if (null != st)
			{
				// The load starts from the tween's completion callback, so the cutoff reaches 1
				// before the scene changes. TweenCustom.Add also replaces any tween already on the
				// camera.
				TweenCustom.Add(st.gameObject, 0, 1, 0.6f, (v) => { st.Cutoff = v; }, () => { StartCoroutine(LoadScene(sceneName, parameters, nextSceneParams, forceUnload)); });
			} else {
				StartCoroutine(LoadScene(sceneName, parameters, nextSceneParams, forceUnload));
			}
		}

		/// <summary>
		/// Pops the newest history entry and loads it without pushing the current scene, so
		/// repeated calls walk back through the history. It plays no camera transition. Null
		/// arguments fall back to the parameters stored with that scene.
		/// </summary>
		public void LoadPreviousScene(LoadingParameters parameters = null, Parameters previousSceneParams = null, bool forceUnload = false) {
			if (!CanChangeScene(null, true))
				return;

			GM.Get<AudioManager>().PlaySound(SoundEnum.changeScene);
			SceneState prevScene = RemoveLastSceneFromBreadcrum();
			StartCoroutine(LoadScene(prevScene.sceneName, parameters ?? prevScene.loadingParameters, previousSceneParams ?? prevScene.parameters, forceUnload));
		}

		/// <summary>
		/// Refuses while a load runs. Going back needs a non-empty history; going forward needs a
		/// name that Application.CanStreamedLevelBeLoaded accepts.
		/// </summary>
		private bool CanChangeScene(string p_sceneName, bool goBackToPreviousScene = false) {
			if (IsLoading) {
				Debug.LogWarning("[SceneLoader] Cannot load scene " + (p_sceneName ?? "<null>") + ", a scene is already loading.");
				return false;
			}
			
			if (goBackToPreviousScene) {
				if (scenesBreadcrum.Count == 0) {
					Debug.LogWarning("[SceneLoader]  Cannot go back to the previous scene, the breadcrum is empty.");
					return false;
				}
				
				
			} else {
				if (!Application.CanStreamedLevelBeLoaded(p_sceneName)) {
					Debug.LogWarning("[SceneLoader]  Cannot load scene, the scene " + (p_sceneName ?? "<null>") + " doesn't exist.");
					return false;
				}
			}
			
			return true;
		}

		private void AddCurrentSceneInBreadcrum() {
			if (!String.IsNullOrEmpty(CurrentScene)) {
				SceneState currentScene = new SceneState();
				currentScene.sceneName = CurrentScene;
				currentScene.loadingParameters = CurrentLoadingParams;
				currentScene.parameters = CurrentSceneParams;
				scenesBreadcrum.Add(currentScene);
				// Example: with ten entries, adding an eleventh drops the oldest, at index 0.
				if (scenesBreadcrum.Count > 10)
					scenesBreadcrum.RemoveAt(0);
			}
		}

		private SceneState RemoveLastSceneFromBreadcrum() {
			SceneState result = null;
			// Returns null on an empty history. LoadPreviousScene calls it only after
			// CanChangeScene has checked the count.
			if (scenesBreadcrum.Count > 0) {
				int lastIndex = scenesBreadcrum.Count-1;
				result = scenesBreadcrum[lastIndex];
				scenesBreadcrum.RemoveAt(lastIndex);
			}
			return result;
		}

		private IEnumerator LoadScene(string p_sceneNameToLoad, LoadingParameters p_loadingParameters, Parameters p_sceneParameters, bool p_forceUnload) {
			// With no scene registered for caching, every load takes the Single path, which
			// unloads everything.
			if (m_scenesToCache.Count == 0) {
				p_forceUnload = true;
			}

			// LoadPreviousScene does not set the flag itself. Because StartCoroutine runs this
			// body up to its first yield at once, the flag is already set when that call returns.
			IsLoading = true;
			p_loadingParameters = CheckLoadingParameters(p_loadingParameters);
			p_sceneParameters = CheckSceneParameters(p_sceneParameters);
			// Time scale is reset to 1 here, so the next scene starts at normal speed.
			Time.timeScale = 1;

			CurrentLoadingParams = p_loadingParameters;
			// Blocks until the scene at build index 2 has loaded and ReadyToLoad has been called.
			yield return StartCoroutine(ShowLoadingScreen(CurrentScene, p_sceneNameToLoad));

			System.GC.Collect();

			// Additive path. The leaving scene is paused if it is registered for caching,
			// otherwise unloaded. The target resumes if it is in m_cachedScenes, otherwise it
			// loads.
			if (!p_forceUnload) {
				// UNLOAD CURRENT SCENE
				if (!string.IsNullOrEmpty(CurrentScene)) {
					if (m_scenesToCache.Contains(CurrentScene)) {
						EventWillPauseScene(CurrentScene);
					} else {
						EventWillUnloadScene(CurrentScene);
					}
				}

				// LOAD NEXT SCENE
				if (m_cachedScenes.Contains(p_sceneNameToLoad)) {
					EventWillResumeScene(p_sceneNameToLoad);
				} else {
					EventWillLoadScene(p_sceneNameToLoad);
				}
				
				// On the first load, a null current scene becomes "Start", so that name is the one
				// paused or unloaded below.
				string l_previousScene = CurrentScene ?? "Start";
				CurrentScene = p_sceneNameToLoad;
				CurrentSceneParams = p_sceneParameters;
				
				if (m_cachedScenes.Contains(CurrentScene)) {
					EventDidResumeScene(CurrentScene);
				} else {
					// An empty scene is made active while the target loads, so objects created
					// during the load land there rather than in whichever scene was active.
					// MergeScenes then moves them into the target and removes the empty scene.
					Scene temporaryScene = SceneManager.CreateScene("TemporaryScene");
					yield return new WaitForEndOfFrame();
					SceneManager.SetActiveScene(temporaryScene);
					yield return new WaitForEndOfFrame();

					AsyncOperation loadNextSceneAO = SceneManager.LoadSceneAsync(CurrentScene, LoadSceneMode.Additive);
					while (!loadNextSceneAO.isDone) {
						yield return new WaitForEndOfFrame();
					}

					SceneManager.MergeScenes(temporaryScene, SceneManager.GetSceneByName(CurrentScene));

					EventDidLoadScene(CurrentScene);
				}

				// The target becomes the active scene whether it was resumed or freshly loaded.
				SceneManager.SetActiveScene(SceneManager.GetSceneByName(CurrentScene));

				if (!string.IsNullOrEmpty(l_previousScene)) {
					// The left scene joins m_cachedScenes only now, after the swap.
					// EventWillPauseScene has already deactivated its roots.
					if (m_scenesToCache.Contains(l_previousScene)) {
						if (!m_cachedScenes.Contains(l_previousScene))
							m_cachedScenes.Add(l_previousScene);
						EventDidPauseScene(l_previousScene);
					} else {
						AsyncOperation unloadPreviousSceneAO = SceneManager.UnloadSceneAsync(l_previousScene);
						while (!unloadPreviousSceneAO.isDone) {
							yield return new WaitForEndOfFrame();
						}
						EventDidUnloadScene(l_previousScene);
					}
				}

				// UNLOAD LOADING SCENE
				AsyncOperation unloadLoadingSceneAO = SceneManager.UnloadSceneAsync(2);
				// The scene at build index 2, opened by ShowLoadingScreen, is unloaded last, so it
				// stays up for the whole swap.
				while (!unloadLoadingSceneAO.isDone) {
					yield return new WaitForEndOfFrame();
				}

				yield return new WaitForEndOfFrame();
				// END LOAD
			} else {

				// UNLOAD CURRENT SCENE
				if (CurrentScene != null) {
					EventWillUnloadScene(CurrentScene);
				}
				// Single path. Every paused scene also gets the will-unload event, since
				// LoadSceneMode.Single closes all loaded scenes along with the current one.
				foreach (string cachedScene in m_cachedScenes) {
					if (CurrentScene == cachedScene)
						continue;
					EventWillUnloadScene(cachedScene);
				}

				// LOAD NEXT SCENE
				EventWillLoadScene(p_sceneNameToLoad);
				
				string l_previousScene = CurrentScene ?? "Start";
				CurrentScene = p_sceneNameToLoad;
				CurrentSceneParams = p_sceneParameters;

				// Single mode also closes the build index 2 scene, so this path needs no separate
				// unload of it.
				AsyncOperation loadSceneAO = SceneManager.LoadSceneAsync(CurrentScene, LoadSceneMode.Single);
				while (!loadSceneAO.isDone) {
					yield return new WaitForEndOfFrame();
				}

				if (l_previousScene != null)
					EventDidUnloadScene(l_previousScene);
				// Each paused scene gets its did-unload event, skipping the previous scene already
				// reported above.
				foreach (string cachedScene in m_cachedScenes) {
					if (l_previousScene == cachedScene)
						continue;
					EventDidUnloadScene(cachedScene);
				}

				// After a Single load no scene remains paused.
				m_cachedScenes.Clear();

				EventDidLoadScene(p_sceneNameToLoad);
			}

			IsLoading = false;
		}

		/// <summary>
		/// Null becomes a fresh instance, so CurrentLoadingParams and the history never hold null.
		/// </summary>
		private LoadingParameters CheckLoadingParameters(LoadingParameters p_loadingParameters) {
			
			if (p_loadingParameters == null) {
				p_loadingParameters = new LoadingParameters();
			}
			
			return p_loadingParameters;
		}

		private Parameters CheckSceneParameters(Parameters p_sceneParameters) {
			if (p_sceneParameters == null) {
				return Parameters.Empty;
			}
			return p_sceneParameters;
		}

		/// <summary>
		/// The flag is cleared first, so a ReadyToLoad call left over from an earlier load cannot
		/// skip this wait.
		/// </summary>
		private IEnumerator ShowLoadingScreen(string p_currentSceneName, string p_newSceneName) {
			readyToLoad = false;
			AsyncOperation loadingSceneAO = SceneManager.LoadSceneAsync(2, LoadSceneMode.Additive);
			while (!loadingSceneAO.isDone) {
				yield return new WaitForEndOfFrame();
			}
			while (!readyToLoad) {
				yield return new WaitForEndOfFrame();
			}
		}
		#endregion

		#region Events
		/// <summary>
		/// Each Event method logs, raises its static event and catches any exception, so a throwing
		/// handler cannot stop the scene swap. Handlers after it in the same event are skipped,
		/// though.
		/// </summary>
		private void EventWillLoadScene(string p_sceneName) {
			try {
				Debug.Log("[SceneLoader] EventWillLoadScene " + p_sceneName);
				if (WillLoadScene != null)
					WillLoadScene(p_sceneName);
			} catch (Exception e) {
				Debug.LogException(e);
			}
		}

		private void EventDidLoadScene(string p_sceneName) {
			try {
				Debug.Log("[SceneLoader] EventDidLoadScene " + p_sceneName);
				if (DidLoadScene != null)
					DidLoadScene(p_sceneName);
			} catch (Exception e) {
				Debug.LogException(e);
			}
		}

		private void EventWillUnloadScene(string p_sceneName) {
			try {
				Debug.Log("[SceneLoader] EventWillUnloadScene " + p_sceneName);
				if (WillUnloadScene != null)
					WillUnloadScene(p_sceneName);

				// Roots are deactivated after the handlers run, so handlers still see the scene's
				// objects active.
				SetSceneRootsActive(p_sceneName, false);

			} catch (Exception e) {
				Debug.LogException(e);
			}
		}

		private void EventDidUnloadScene(string p_sceneName) {
			try {
				Debug.Log("[SceneLoader] EventDidUnloadScene " + p_sceneName);
				if (DidUnloadScene != null)
					DidUnloadScene(p_sceneName);
			} catch (Exception e) {
				Debug.LogException(e);
			}
		}

		private void EventWillPauseScene(string p_sceneName) {
			try {
				Debug.Log("[SceneLoader] EventWillPauseScene " + p_sceneName);
				if (WillPauseScene != null)
					WillPauseScene(p_sceneName);

				SetSceneRootsActive(p_sceneName, false);
			} catch (Exception e) {
				Debug.LogException(e);
			}
		}

		/// <summary>
		/// Sets every root object of the scene active or not: an unloading or paused scene stops running,
		/// a resumed one runs again.
		/// </summary>
		private void SetSceneRootsActive(string p_sceneName, bool p_active) {
			foreach (GameObject go in SceneManager.GetSceneByName(p_sceneName).GetRootGameObjects()) {
				go.SetActive(p_active);
			}
		}

		private void EventDidPauseScene(string p_sceneName) {
			try {
				Debug.Log("[SceneLoader] EventDidPauseScene " + p_sceneName);
				if (DidPauseScene != null)
					DidPauseScene(p_sceneName);
			} catch (Exception e) {
				Debug.LogException(e);
			}
		}

		private void EventWillResumeScene(string p_sceneName) {
			try {
				Debug.Log("[SceneLoader] EventWillResumeScene " + p_sceneName);
				if (WillResumeScene != null)
					WillResumeScene(p_sceneName);

				// Roots are reactivated after the will-resume handlers run.
				SetSceneRootsActive(p_sceneName, true);
			} catch (Exception e) {
				Debug.LogException(e);
			}
		}

		private void EventDidResumeScene(string p_sceneName) {
			try {
				Debug.Log("[SceneLoader] EventDidResumeScene " + p_sceneName);
				if (DidResumeScene != null)
					DidResumeScene(p_sceneName);
			} catch (Exception e) {
				Debug.LogException(e);
			}
		}
		#endregion


		/// <summary>
		/// Releases the wait in ShowLoadingScreen. A call made before that coroutine starts is
		/// discarded, because it clears the flag first.
		/// </summary>
		public void ReadyToLoad() {
			readyToLoad = true;
		}

		/// <summary>
		/// Clears all subscribers of the static events, which are shared by every SceneLoader and
		/// outlive any one instance.
		/// </summary>
		public void Dispose() {
			WillLoadScene = null;
			DidLoadScene = null;
			WillUnloadScene = null;
			DidUnloadScene = null;
			WillResumeScene = null;
			DidResumeScene = null;
			WillPauseScene = null;
			DidPauseScene = null;
		}
	}
}
