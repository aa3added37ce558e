/*
 * Runs a sequence of ILoader components in array order, starting the first in Start and choosing
 * the next each time a loader reports completion. It shows weighted overall progress, a percentage
 * and an animated loading text. When every loader has finished without error, it jumps to 100%
 * and, if enabled, schedules the next scene. A failed loader can be restarted and gets a deadline;
 * if that deadline passes in Update, loading stops, the time-out event fires and a prompt is
 * shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Framework;
using UnityEngine;
using UnityEngine.UI;

namespace Framework
{
	public class LoadingScreenWithProgression : MonoBehaviour
	{
		[Header("Next scene loading")]
		[SerializeField]
		private bool m_autoStartAfterLoading = true;
		[SerializeField]
		private float m_nextSceneDelay;
		[SerializeField]
		[SceneName]
		private string m_nextScene = string.Empty;

		[Header("Graphic settings")]
		[SerializeField]
		private Image m_loadingScreen;
		[SerializeField]
		private Image m_progressBar;
		[SerializeField]
		private float m_progressMinimumRatio;
		[SerializeField]
		private Text m_progressText;
		[SerializeField]
		private Text m_versionText;
		[SerializeField]
		private Text m_loadingText;

		[Header("ILoader settings")]
		[SerializeField]
		private bool m_retryLoadersOnError = true;
		[SerializeField]
		private bool m_ILoaderTimeOutAfterError = true;
		/// <summary>
		/// Seconds from a loader's first reported error until it counts as timed out; retries do
		/// not extend it.
		/// </summary>
		[SerializeField]
		private float m_ILoaderTimeOutSeconds = 30f;

		[SerializeField]
		private GameObject[] m_loaderObjects;

		public ILoader currentLoader;
		private ILoader[] m_loaders;
		private bool m_stopped;
		private float m_lastLoadingTextAnimTime;

		private Vector2 m_progressBarFullSize;

		/// <summary>
		/// Maps each loader that finished with an error to its UTC deadline; cleared once all
		/// loaders succeed.
		/// </summary>
		private Dictionary<ILoader, DateTime> m_timeOuts = new Dictionary<ILoader, DateTime>();
		private List<ILoader> m_timeOutsToRemove = new List<ILoader>();

		#region ActionCallbacks
		public event OnErrorLoaderTimeOut m_OnErrorLoaderTimeOut;
		#endregion

		private void Awake()
		{
            m_progressBarFullSize = m_progressBar.GetComponent<RectTransform>().sizeDelta;
			SetVersionText(" " + Application.version);

			UpdateHUDIfNeeds(0f, "==START==");

			// Entries line up with m_loaderObjects by index; an object without an ILoader
			// component leaves a null entry.
			m_loaders = new ILoader[m_loaderObjects.Length];
			for (var i = 0; i < m_loaderObjects.Length; i++)
			{
				m_loaders[i] = m_loaderObjects[i].GetComponent<ILoader>();
			}

			AddILoaderListeners();
		}

		private void Start()
		{
			if (m_loaders.Length > 0 && m_loaders[0] != null)
			{
				currentLoader = m_loaders[0];
                currentLoader.StartLoad();
			}
		}

		private void Update()
		{
			UpdateLoadingTextAnim();
			if (m_ILoaderTimeOutAfterError)
			{
				DateTime now = DateTime.UtcNow;
				// Expired entries are collected first and removed after the pass, because removing
				// from the dictionary while enumerating it would break the enumeration.
				m_timeOutsToRemove.Clear();
				m_timeOuts.ForEach((KeyValuePair<ILoader, DateTime> kvp) =>
				{
					if (now > kvp.Value)
					{
						m_OnErrorLoaderTimeOut?.Invoke(kvp.Key);
						m_timeOutsToRemove.Add(kvp.Key);
						// Once stopped, the loader callbacks return early, so progress stops
						// updating and no further loader is started.
						m_stopped = true;
						GM.Get<GenericPopupController>().DisplayPromptWindow(TextLocalization.Get("PROMPT_LOADING_TIMEOUT_TEXT"), TextLocalization.Get("PROMPT_LOADING_TIMEOUT_TITLE"));
					}
				});
				if (m_timeOutsToRemove != null && m_timeOutsToRemove.Count > 0)
				{
					m_timeOutsToRemove.ForEach((loader) => m_timeOuts.Remove(loader));
				}
			}
		}

		private void OnDestroy()
		{
			this.m_OnErrorLoaderTimeOut = null;
		}

		private void UpdateLoadingTextAnim()
		{
			m_lastLoadingTextAnimTime += Time.deltaTime;
			// The accumulator resets to zero rather than subtracting one second, so any overshoot
			// past a second is dropped.
			if (m_lastLoadingTextAnimTime >= 1f)
			{
				m_lastLoadingTextAnimTime = 0f;
				string text = m_loadingText.text + '.';
				// Cycles one to three dots: "Loading..." plus a dot gives "Loading....", which is
				// cut back to "Loading.".
				if (text.EndsWith("...."))
				{
					text = text.Substring(0, text.Length - 3);
				}
				m_loadingText.text = text;
			}
		}

		/// <summary>
		///  Permet de modifier le text en bas à gauche de l'écran de loading. En général il donne la version du jeu.
		/// </summary>
		/// <param name="p_versionText">Le text à afficher</param>
		public  void SetVersionText(string p_versionText)
		{
            m_versionText.text = p_versionText;
		}
		
		private void AddILoaderListeners()
		{
			for (var i = 0; i < m_loaderObjects.Length; i++)
			{
				m_loaders[i].m_loadStart += OnloaderLoadStart;
				m_loaders[i].m_loadUpdate += OnloaderLoadUpdate;
				m_loaders[i].m_loadComplete += OnloaderLoadComplete;
			}
		}

		private void RemoveILoaderListeners()
		{
			for (var i = 0; i < m_loaderObjects.Length; i++)
			{
				m_loaders[i].m_loadStart -= OnloaderLoadStart;
				m_loaders[i].m_loadUpdate -= OnloaderLoadUpdate;
				m_loaders[i].m_loadComplete -= OnloaderLoadComplete;
			}
		}

		private void OnloaderLoadStart(ILoader p_loader, string p_loadingText = null)
		{
			if (m_stopped) return;
            UpdateHUDIfNeeds(GetGlobalUpdateRatio(0f), p_loader.GetType().Name, p_loadingText);
		}

		private void OnloaderLoadUpdate(ILoader p_loader, float p_currentProgressForCurrentStep, string p_loadingText = null)
		{
			if (m_stopped) return;
			UpdateHUDIfNeeds(GetGlobalUpdateRatio(p_currentProgressForCurrentStep), p_loader.GetType().Name, p_loadingText);
		}

		private float GetGlobalUpdateRatio(float p_currentProgressForCurrentStep)
		{
			// Example: weights 2, 3 and 5 with the first finished and the second reporting 0.5
			// give (2 + 3 × 0.5) / 10 = 0.35. The step progress is credited to the first
			// unfinished loader in array order, whichever loader reported it. A total weight of
			// zero yields NaN.
			int totalWeight = m_loaders.Sum(iLoader => iLoader.Weight);
			float weightSoFar = m_loaders.Sum(iLoader => (iLoader.IsFinished) ? iLoader.Weight : 0);
			for (int i = 0; i < m_loaders.Length; ++i)
			{
				if (!m_loaders[i].IsFinished)
				{
					weightSoFar += m_loaders[i].Weight * p_currentProgressForCurrentStep;
					break;
				}
			}
			return weightSoFar / totalWeight;
		}

		private void OnloaderLoadComplete(ILoader p_loader, string p_loadingText = null)
		{
			if (p_loader != null)
            {
                Debug.Log("[LoadingScreenWithProgression] OnloaderLoadComplete - Finished: " + p_loader.GetType().Name);
            }

			if (m_stopped) return;
			UpdateHUDIfNeeds(GetGlobalUpdateRatio(0f), p_loader.GetType().Name, p_loadingText);
			// Only the all-finished-and-no-error case reaches the end state; any failure keeps the
			// sequence going.
			if (m_loaders.All(iLoader => iLoader.IsFinished && iLoader.NoError))
			{
				m_timeOuts.Clear();
				UpdateHUDIfNeeds(1f, "==END==", p_loadingText);
				
				if (m_autoStartAfterLoading)
				{
					Invoke("GoToNextScene", m_nextSceneDelay);
                }
			}
			else
			{
				if (m_ILoaderTimeOutAfterError && !p_loader.NoError)
				{
					// A deadline is set only on the first failure, so repeated failed retries do
					// not push it back.
					if (!m_timeOuts.ContainsKey(p_loader))
						m_timeOuts.Add(p_loader, DateTime.UtcNow.AddSeconds(m_ILoaderTimeOutSeconds));
				}
				else if (m_ILoaderTimeOutAfterError && p_loader.NoError)
				{
					// A later success cancels the pending time-out for that loader.
					if (m_timeOuts.ContainsKey(p_loader))
						m_timeOuts.Remove(p_loader);
				}

				// Picks the first loader in array order that is unfinished or, with retries on,
				// finished with an error, so a failed early loader is retried before later ones
				// start. If none qualifies, nothing is started.
				currentLoader = m_loaders.FirstOrDefault(iLoader => !iLoader.IsFinished || (m_retryLoadersOnError && iLoader.IsFinished && !iLoader.NoError));
				if (currentLoader != null)
                {
                    Debug.Log("[LoadingScreenWithProgression] OnloaderLoadComplete - Starting: " + currentLoader.GetType().Name);
                    currentLoader.StartLoad();
                }
			}
		}

		private void UpdateHUDIfNeeds(float p_updateRatio, string p_currentLoader, string p_loadingText = null)
		{
			if (m_loadingText != null && !string.IsNullOrEmpty(p_loadingText))
			{
				// Skips the reset when the current text already contains the new text, so dots
				// added by the animation survive repeated identical messages.
				if (!m_loadingText.text.Contains(p_loadingText))
                {
                    m_loadingText.text = p_loadingText;
                }
			}

			// The cast truncates: a ratio of 0.356 shows 35%.
			string text = ((int)(p_updateRatio * 100f)).ToString() + '%';

			Debug.Log("[LoadingScreenWithProgression] UpdateHUDIfNeeds - (" + text + ") " + p_currentLoader);

			if (m_progressBar != null && m_progressBar.gameObject.activeSelf)
			{
                m_progressBar.fillAmount = p_updateRatio;
			}

			if (null != m_progressText && m_progressText.gameObject.activeSelf)
			{
				m_progressText.text = text;
			}
		}

		/// <summary>
		/// Called by name through Invoke in OnloaderLoadComplete, so renaming it breaks the
		/// automatic scene change.
		/// </summary>
		public void GoToNextScene()
        {
			GM.Get<SceneLoader>().LoadNextScene(m_nextScene, new LoadingParameters(){ScreenShot = true});
		}
	}
}
