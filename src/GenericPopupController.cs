/*
 * Runs one shared prompt window, a full-screen loading panel and a debug readout.
 * DisplayPromptWindow fills the prompt's single set of widgets, pushes the prompt id, raises the
 * canvas sorting order and opens the panel. It opens the panel through the IGUIAnimationNode that
 * Awake finds on m_promptAnimRelayRoot. ClosePrompt pops the id, lowers the sorting order and
 * animates the panel shut. The id stack and the sorting-order counter are shared state, so each
 * display should be matched by one close. While the debug canvas is enabled, Update shows a
 * moving-average frame rate and the current sorting order.
 */
using Framework;
using Framework.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// This class manage GenericPopup
/// </summary>
public class GenericPopupController : MonoBehaviour, IManager, IDisposable
{
    public const int DEFAULT_SORTING_ORDER = 1000;

    private IGUIAnimationNode m_promptAnimRelay;
    /// <summary>
    /// Next sorting order to hand out. It starts at DEFAULT_SORTING_ORDER, goes up on each display
    /// and down on each close.
    /// </summary>
    private int m_currentSortOrder = DEFAULT_SORTING_ORDER;
    private Action m_promptOpenedCallback = null;
    private UnityAction m_promptCloseCallback = null;
    /// <summary>
    /// Set on each display; TapOutAction does nothing while this is false.
    /// </summary>
    private bool m_closeOnTapOut = true;
    /// <summary>
    /// Ids of displayed prompts, newest on top. Null ids are pushed too.
    /// </summary>
    private Stack<string> m_currentPromptIds = new Stack<string>();
    /// <summary>
    /// Unscaled times of the last m_FPSMovAverage frames, used for the frame-rate average.
    /// </summary>
    private Queue<float> m_frameTimes = new Queue<float>();

    [Header("Debug")]
    [SerializeField]
    private Canvas m_debugCanvas = null;

    [SerializeField]
    private Text m_FPSValue = null;
    [SerializeField]
    private Text m_SOValue = null;

    [Header("Prompt")]
    [SerializeField]
    private Canvas m_promptCanvas = null;
    [SerializeField]
    private RectTransform m_promptPanel = null;
    [SerializeField]
    private RectTransform m_promptAnimRelayRoot = null;
    [SerializeField]
    private Image m_promptInputBlocker = null;
    [SerializeField]
    private Image m_promptTitleImage = null;
    [SerializeField]
    private Text m_promptTitleText = null;
    [SerializeField]
    private Text m_promptConfirmText = null;
    [SerializeField]
    private Text m_promptCancelText = null;
    [SerializeField]
    private Text m_promptText = null;
    [SerializeField]
    private Button m_promptConfirmButton = null;
    [SerializeField]
    private Button m_promptCancelButton = null;
    [SerializeField]
    private Color[] m_buttonColors = null;
    [SerializeField]
    private Sprite m_promptDefaultSprite = null;
    public float m_singlePos = 35.0f;
    public float m_doublePos = 90.0f;

    [Header("loading Panel")]
    [SerializeField]
    private RectTransform m_loadingPanel = null;

    [Header("Other")]
    public Sprite m_notifPopupTitleSprite = null;
    public int m_FPSMovAverage = 10;

    private void Awake()
    {
        // The relay root must carry an IGUIAnimationNode component; every prompt open and close
        // goes through it.
        m_promptAnimRelay = m_promptAnimRelayRoot.GetComponent<IGUIAnimationNode>();

        this.AllowInteractionWithLoadingPanel(true);
    }

    /// <summary>
    /// While the debug canvas is enabled, shows the frame rate averaged over the last m_FPSMovAverage
    /// frames and the prompts' current sorting order.
    /// </summary>
    private void Update()
    {
        if (m_debugCanvas == null || !m_debugCanvas.enabled)
            return;

        m_frameTimes.Enqueue(Time.unscaledDeltaTime);
        while (m_frameTimes.Count > m_FPSMovAverage)
            m_frameTimes.Dequeue();
        // Frame count divided by total time. Example: ten frames of 0.02 s each give 10 / 0.2 =
        // 50.
        m_FPSValue.text = Mathf.RoundToInt(m_frameTimes.Count / m_frameTimes.Sum()).ToString();
        m_SOValue.text = m_currentSortOrder.ToString();
    }

    /// <summary>
    /// Display prompt window
    /// </summary>
    /// <param name="p_text">The text to display.</param>
    /// <param name="p_title">The title of the window.</param>
    /// <param name="p_confirm">The confirm button text.</param>
    /// <param name="p_confirmCallback">The confirm button callback.</param>
    /// <param name="p_cancel">The cancel button text.</param>
    /// <param name="p_cancelCallback">The cancel button callback.</param>
    public void DisplayPromptWindow(string p_text
                                  , string p_title
                                  , string p_confirm = ""
                                  , UnityAction p_confirmCallback = null
                                  , string p_cancel = ""
                                  , UnityAction p_cancelCallback = null
                                  , bool p_animated = true
                                  , Action p_openAnimCallback = null
                                  , bool p_closeOnTapOut = true
                                  , int p_confirmButtonColorId = 0
                                  , int p_cancelButtonColorId = 1
                                  , Sprite p_titleImage = null
                                  , string p_promptId = null
                                  , float p_textHeight = 265)
    {
        // Only the height changes; the panel keeps its current width.
        m_promptPanel.sizeDelta = new Vector2(m_promptPanel.sizeDelta.x, p_textHeight);

        m_currentPromptIds.Push(p_promptId);
        var title = "unknown";
        m_closeOnTapOut = p_closeOnTapOut;

        if (p_titleImage == null)
        {
            m_promptTitleText.text = title = p_title;
            m_promptTitleImage.sprite = m_promptDefaultSprite;
        }
        else
        {
            m_promptTitleImage.sprite = p_titleImage;
            title = p_titleImage.name;
        }

        // The title text is set whether or not a title image is given.
        m_promptTitleText.text = p_title;
        title = TextLocalization.GetKey(m_promptTitleText.text);
        m_promptConfirmText.text = p_confirm;
        m_promptCancelText.text = p_cancel;
        m_promptText.text = p_text;

        // Color ids index m_buttonColors directly; an id outside the array throws.
        m_promptConfirmButton.GetComponent<Image>().color = m_buttonColors[p_confirmButtonColorId];
        m_promptCancelButton.GetComponent<Image>().color = m_buttonColors[p_cancelButtonColorId];

        // The same buttons serve every prompt, so listeners are cleared; otherwise callbacks from
        // earlier prompts would also fire.
        m_promptConfirmButton.onClick.RemoveAllListeners();
        m_promptCancelButton.onClick.RemoveAllListeners();

        // Confirm can be clicked only when it has a callback, even if its text is empty.
        if (p_confirmCallback != null)
        {
            m_promptConfirmButton.interactable = true;
            m_promptConfirmButton.onClick.AddListener(() => { if (p_confirmCallback != null) p_confirmCallback(); });
        }
        else
        {
            m_promptConfirmButton.interactable = false;
        }

        RectTransform button = (RectTransform)m_promptConfirmButton.transform;

        // Both buttons show only when both callbacks are set and both texts are non-empty; confirm
        // then moves to m_doublePos. A confirm callback and text alone put confirm at m_singlePos.
        // Any other case hides both buttons.
        if (p_cancelCallback != null && !string.IsNullOrEmpty(p_cancel) && p_confirmCallback != null && !string.IsNullOrEmpty(p_confirm))
        {
            m_promptConfirmButton.gameObject.SetActive(true);
            m_promptCancelButton.gameObject.SetActive(true);
            Vector2 buttonPos = button.anchoredPosition;
            buttonPos.x = m_doublePos;
            button.anchoredPosition = buttonPos;
            m_promptCancelButton.onClick.AddListener(() => { if (p_cancelCallback != null) p_cancelCallback(); });
            // A click on cancel also plays the showPrompt sound after the cancel callback.
            m_promptCancelButton.onClick.AddListener(() => GM.Get<AudioManager>().PlaySound(SoundEnum.showPrompt));
        }
        else if (p_confirmCallback != null && !string.IsNullOrEmpty(p_confirm))
        {
            Vector2 buttonPos = button.anchoredPosition;
            buttonPos.x = m_singlePos;
            button.anchoredPosition = buttonPos;
            m_promptConfirmButton.gameObject.SetActive(true);
            m_promptCancelButton.gameObject.SetActive(false);
        }
        else
        {
            m_promptCancelButton.gameObject.SetActive(false);
            m_promptConfirmButton.gameObject.SetActive(false);
        }

        m_promptOpenedCallback = p_openAnimCallback;
        // The cancel callback also serves as the tap-out handler in TapOutAction.
        m_promptCloseCallback = p_cancelCallback;

        m_promptInputBlocker.enabled = true;

        // IncrementSortingOrder returns the value before incrementing, so the first prompt gets
        // 1000 and the counter moves to 1001.
        m_promptCanvas.sortingOrder = this.IncrementSortingOrder();

        if (p_animated)
        {
            // With the node classes shown, a relay that is already open calls OnPromptOpened at
            // once instead of animating.
            m_promptAnimRelay.ToggleAnimation(true, this.OnPromptOpened);
        }
        else
        {
            // The open callback runs right after Toggle, without waiting for any animation.
            m_promptAnimRelay.Toggle(true);
            this.OnPromptOpened();
        }

        GM.Get<AudioManager>().PlaySound(SoundEnum.showPrompt);
    }

    private void OnPromptOpened()
    {
        if (this.m_promptOpenedCallback != null)
        {
            this.m_promptOpenedCallback();
        }
    }

    public void TapOutAction()
    {
        if (!m_closeOnTapOut)
            return;

        // When a cancel callback exists, tapping out runs it and does not call ClosePrompt.
        if (m_promptCloseCallback != null)
        {
            m_promptCloseCallback();
        }
        else
        {
            this.ClosePrompt();
        }
    }

    /// <summary>
    /// Close the prompt window.
    /// </summary>
    public void ClosePrompt()
    {
        ClosePrompt(null);
    }

    public void ClosePrompt(string p_promptId)
    {
        // A non-null id closes the prompt only when it matches the top of the stack. A null id
        // closes whatever prompt is on top.
        if (p_promptId != null && m_currentPromptIds != null && m_currentPromptIds.Count() > 0
            && m_currentPromptIds.Peek() != p_promptId)
        {
            return;
        }
        // On an empty stack there is nothing to close, so the sorting order is not lowered.
        if (m_currentPromptIds.Count <= 0)
        {
            return;
        }

        m_currentPromptIds.Pop();
        this.DecrementSortingOrder();
        // The input blocker stays enabled, and IsPromptDisplayed stays true, until the close
        // tween's callback runs.
        m_promptAnimRelay.ToggleAnimation(false, () =>
        {
            m_promptInputBlocker.enabled = false;
        });
    }

    /// <summary>
    /// Resets the prompt window.
    /// </summary>
    public void ResetPrompt()
    {
        m_promptInputBlocker.enabled = false;
        // Hides the panel without popping ids or lowering the sorting order.
        m_promptAnimRelay.Toggle(false);
    }

    /// <summary>
    /// Whether the prompt is displayed.
    /// </summary>
    public bool IsPromptDisplayed()
    {
        return m_promptInputBlocker.enabled;
    }

    /// <summary>
    /// Show/Hide the LoadingPanel.
    /// While it's not completely disable, no GUI interaction will work
    /// </summary>
    /// <param name="p_allowed">If set to <c>true</c> allow display.</param>
    public void AllowInteractionWithLoadingPanel(bool p_allowed)
    {
        if (p_allowed)
        {
            m_loadingPanel.gameObject.SetActive(false);
        }
        else
        {
            m_loadingPanel.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Disposes the object
    /// </summary>
    public void Dispose()
    {
        // This is a Singleton in Game Scene so Controller is Destroyed just at game Closing.
    }

    public int IncrementSortingOrder()
    {
        return m_currentSortOrder++;
    }

    public void DecrementSortingOrder()
    {
        // The counter is not clamped and can drop below DEFAULT_SORTING_ORDER; that only logs a
        // warning.
        m_currentSortOrder--;

        if (m_currentSortOrder < DEFAULT_SORTING_ORDER)
        {
            Debug.LogWarning("[GenericPopupController] DecrementSortingOrder - Too many DecrementSortingOrder for IncrementSortingOrder");
        }
    }
}
