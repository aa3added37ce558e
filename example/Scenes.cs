using Framework;
using Framework.UI;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game's build scenes, which are not written: each is built here in code as Unity would load
/// it from its scene file. 0 "Start" boots the game, 1 "Next" follows it, 2 "Loading" is shown
/// during every scene change.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// What the Start scene's loaders preload from Resources, with weights 1, 3, 5...
    /// </summary>
    public static readonly string[] LoaderPaths = { "GUI Animation Node Settings", "Dialogues" };

    public static void Register(params string[] p_loaderPaths)
    {
        Host.AddScene("Start", () => BuildStart(p_loaderPaths));
        Host.AddScene("Next", () => MainCamera());
        Host.AddScene("Loading", () => new GameObject("Loading Screen", typeof(SceneLoadingScreen)));
    }

    private static void BuildStart(string[] p_loaderPaths)
    {
        MainCamera();

        GameObject gm = new GameObject("GM", typeof(GM), typeof(SceneLoader), typeof(AudioManager), typeof(AudioSource));
        Host.Set(gm.GetComponent<AudioManager>(), "m_audioSource", gm.GetComponent<AudioSource>());
        GenericPopupController popup = BuildPopup(gm.transform);
        Host.Set(gm.GetComponent<GM>(), "managers", new IManager[] { gm.GetComponent<SceneLoader>(), popup, gm.GetComponent<AudioManager>() });

        Canvas canvas = Ui<Canvas>("Loading Canvas", null);
        LoadingScreenWithProgression loadingScreen = canvas.gameObject.AddComponent<LoadingScreenWithProgression>();
        Image progressBar = Ui<Image>("Progress Bar", canvas.transform);
        ((RectTransform)progressBar.transform).sizeDelta = new Vector2(600, 20);
        GameObject[] loaders = new GameObject[p_loaderPaths.Length];
        for (int i = 0; i < loaders.Length; i++)
        {
            ResourceLoader loader = Ui<ResourceLoader>("Loader " + p_loaderPaths[i], canvas.transform);
            Host.Set(loader, "m_path", p_loaderPaths[i]);
            Host.Set(loader, "m_weight", i * 2 + 1);
            Host.Set(loader, "m_loadingText", "Loading " + p_loaderPaths[i]);
            loaders[i] = loader.gameObject;
        }
        Host.Set(loadingScreen, "m_nextScene", "Next");
        Host.Set(loadingScreen, "m_nextSceneDelay", 0.5f);
        Host.Set(loadingScreen, "m_ILoaderTimeOutSeconds", 3f);
        Host.Set(loadingScreen, "m_loadingScreen", Ui<Image>("Background", canvas.transform));
        Host.Set(loadingScreen, "m_progressBar", progressBar);
        Host.Set(loadingScreen, "m_progressText", Ui<Text>("Progress", canvas.transform));
        Host.Set(loadingScreen, "m_versionText", Ui<Text>("Version", canvas.transform));
        Host.Set(loadingScreen, "m_loadingText", Ui<Text>("Loading Text", canvas.transform));
        Host.Set(loadingScreen, "m_loaderObjects", loaders);

        Host.Set(new GameObject("Start", typeof(Start)).GetComponent<Start>(), "m_loadingScreen", loadingScreen);
    }

    private static void MainCamera()
    {
        new GameObject("Main Camera", typeof(Camera), typeof(SimpleTransition)).tag = "MainCamera";
    }

    /// <summary>
    /// The prompt: a canvas whose relay opens the panel through a scale node, the loading panel and
    /// the debug overlay.
    /// </summary>
    private static GenericPopupController BuildPopup(Transform p_parent)
    {
        Canvas promptCanvas = Ui<Canvas>("Prompt Canvas", p_parent);
        GenericPopupController popup = promptCanvas.gameObject.AddComponent<GenericPopupController>();
        Image blocker = Ui<Image>("Input Blocker", promptCanvas.transform);
        blocker.enabled = false;
        GUIAnimationRelay relay = Ui<GUIAnimationRelay>("Prompt Relay", promptCanvas.transform);
        RectTransform panel = Ui<RectTransform>("Prompt Panel", relay.transform);
        panel.sizeDelta = new Vector2(500, 265);
        Host.Set(panel.gameObject.AddComponent<GUIAnimationNodeScale>(), "m_nodeRoot", panel);
        Host.Set(relay, "m_nodeRoots", new[] { panel });
        Host.Set(relay, "m_canvasGroup", relay.gameObject.AddComponent<CanvasGroup>());
        Host.Set(relay, "m_startsHidden", true);

        Host.Set(popup, "m_promptCanvas", promptCanvas);
        Host.Set(popup, "m_promptPanel", panel);
        Host.Set(popup, "m_promptAnimRelayRoot", relay.transform);
        Host.Set(popup, "m_promptInputBlocker", blocker);
        Host.Set(popup, "m_promptTitleImage", Ui<Image>("Title Image", panel));
        Host.Set(popup, "m_promptTitleText", Ui<Text>("Title", panel));
        Host.Set(popup, "m_promptText", Ui<Text>("Text", panel));
        Button confirm = Ui<Button>("Confirm", panel);
        Button cancel = Ui<Button>("Cancel", panel);
        Host.Set(popup, "m_promptConfirmButton", confirm);
        Host.Set(popup, "m_promptCancelButton", cancel);
        Host.Set(popup, "m_promptConfirmText", Ui<Text>("Confirm Label", confirm.transform));
        Host.Set(popup, "m_promptCancelText", Ui<Text>("Cancel Label", cancel.transform));
        confirm.gameObject.AddComponent<Image>();
        cancel.gameObject.AddComponent<Image>();
        Host.Set(popup, "m_buttonColors", new[] { ResourcesManager.GetColor("confirm"), ResourcesManager.GetColor("cancel") });
        Host.Set(popup, "m_loadingPanel", Ui<RectTransform>("Loading Panel", promptCanvas.transform));

        Canvas debugCanvas = Ui<Canvas>("Debug Canvas", p_parent);
        debugCanvas.enabled = false;
        Host.Set(popup, "m_debugCanvas", debugCanvas);
        Host.Set(popup, "m_FPSValue", Ui<Text>("FPS", debugCanvas.transform));
        Host.Set(popup, "m_SOValue", Ui<Text>("Sort Order", debugCanvas.transform));
        return popup;
    }

    /// <summary>
    /// A UI object, which carries a RectTransform, with a component of type T.
    /// </summary>
    private static T Ui<T>(string p_name, Transform p_parent) where T : Component
    {
        GameObject uiObject = new GameObject(p_name, typeof(RectTransform), typeof(T));
        if (p_parent != null)
            uiObject.transform.SetParent(p_parent);
        return uiObject.GetComponent<T>();
    }
}
