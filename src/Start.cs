/*
 * On startup, keeps the screen awake, caps the frame rate at 30 and resets the time scale.
 */
using UnityEngine;

using Framework;

public class Start : MonoBehaviour {
	[SerializeField]
	private LoadingScreenWithProgression m_loadingScreen;

	private void Awake()
	{
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		Application.targetFrameRate = 30;
		Time.timeScale = 1f;
	}
}
