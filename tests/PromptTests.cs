/*
 * Checks GenericPopupController prompts in a booted game: button layout and colours, the open and
 * close animations, sorting order stacking by prompt id, tap-out handling, reset and the loading
 * panel, and the debug overlay. xUnit builds a new test class for each test, so the constructor
 * boots a new game and looks up the controller and the named prompt objects before every test. The
 * prompt canvas is looked up again on each access.
 */
using Framework;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PromptTests : GameTest
{
    private readonly GenericPopupController m_popup;
    private readonly Button m_confirm;
    private readonly Button m_cancel;
    private readonly RectTransform m_panel;

    public PromptTests()
    {
        // One frame after Boot lets the prompt objects come up before they are looked up by name.
        Boot();
        Frames(1);
        m_popup = GM.Get<GenericPopupController>();
        m_confirm = Get<Button>("Confirm");
        m_cancel = Get<Button>("Cancel");
        m_panel = Get<RectTransform>("Prompt Panel");
    }

    private Canvas PromptCanvas { get { return Get<Canvas>("Prompt Canvas"); } }

    [Fact]
    public void DisplayPromptWindow_OpensTheTwoButtonPromptAndWiresItsCallbacks()
    {
        bool opened = false;
        bool confirmed = false;
        m_popup.DisplayPromptWindow("Quit the game?", "Quit", "Yes", () => confirmed = true, "No", () => { }, true, () => opened = true);
        Assert.Equal("Quit the game?", Get<Text>("Text").text);
        Assert.Equal("Quit", Get<Text>("Title").text);
        Assert.Equal("No", Get<Text>("Cancel Label").text);
        Assert.True(m_cancel.gameObject.activeSelf);
        // Showing both buttons puts confirm at the two-button x position.
        Assert.Equal(m_popup.m_doublePos, ((RectTransform)m_confirm.transform).anchoredPosition.x);
        Assert.Equal(ResourcesManager.GetColor("confirm"), m_confirm.GetComponent<Image>().color);
        Assert.Equal(ResourcesManager.GetColor("cancel"), m_cancel.GetComponent<Image>().color);
        Assert.Equal(GenericPopupController.DEFAULT_SORTING_ORDER, PromptCanvas.sortingOrder);
        Assert.Equal(1, Count("PlayOneShot showPrompt"));
        // An animated prompt calls its open callback only after the open animation, not inside
        // DisplayPromptWindow.
        Assert.False(opened);

        Until(() => opened);
        Assert.Equal(Vector3.one, m_panel.localScale);
        m_confirm.onClick.Invoke();
        Assert.True(confirmed);
        // The close is animated, so the prompt still counts as displayed right after ClosePrompt,
        // and the panel only reaches scale zero later.
        m_popup.ClosePrompt();
        Assert.True(m_popup.IsPromptDisplayed());
        Until(() => !m_popup.IsPromptDisplayed());
        Assert.Equal(Vector3.zero, m_panel.localScale);
    }

    [Fact]
    public void DisplayPromptWindow_ShowsOneButtonOrNoneByItsCallbacksAndLabels()
    {
        // An empty cancel label hides the cancel button even though a callback is given, and the
        // single confirm button moves to the single x position.
        m_popup.DisplayPromptWindow("Saved", "Save", "OK", () => { }, "", () => { });
        Assert.True(m_confirm.gameObject.activeSelf);
        Assert.False(m_cancel.gameObject.activeSelf);
        Assert.Equal(m_popup.m_singlePos, ((RectTransform)m_confirm.transform).anchoredPosition.x);

        // With no labels, neither button is shown and confirm cannot be clicked.
        m_popup.DisplayPromptWindow("Please wait", "Busy");
        Assert.False(m_confirm.gameObject.activeSelf);
        Assert.False(m_cancel.gameObject.activeSelf);
        Assert.False(m_confirm.interactable);
    }

    [Fact]
    public void ClosePrompt_ClosesOnlyTheTopPromptByItsIdAndSortingOrdersStack()
    {
        m_popup.DisplayPromptWindow("a", "A", p_animated: false, p_promptId: "a");
        // Each stacked prompt raises the sorting order by one, so the second prompt sits at
        // default + 1.
        m_popup.DisplayPromptWindow("b", "B", p_animated: false, p_promptId: "b");
        Assert.Equal(GenericPopupController.DEFAULT_SORTING_ORDER + 1, PromptCanvas.sortingOrder);
        // "a" is not the top prompt, so this call closes nothing; that is why "c" stacks to
        // default + 2.
        m_popup.ClosePrompt("a");
        m_popup.DisplayPromptWindow("c", "C", p_animated: false, p_promptId: "c");
        Assert.Equal(GenericPopupController.DEFAULT_SORTING_ORDER + 2, PromptCanvas.sortingOrder);

        m_popup.ClosePrompt("c");
        m_popup.ClosePrompt("b");
        // A call without an id closes the top prompt, which is now "a"; the last call finds
        // nothing open, and the order must not go down past its start.
        m_popup.ClosePrompt();
        m_popup.ClosePrompt();
        Assert.DoesNotContain("Too many DecrementSortingOrder", Log);
        m_popup.DisplayPromptWindow("d", "D", p_animated: false);
        Assert.Equal(GenericPopupController.DEFAULT_SORTING_ORDER, PromptCanvas.sortingOrder);
    }

    [Fact]
    public void TapOutAction_CallsTheCancelCallbackElseClosesUnlessTurnedOff()
    {
        int cancelled = 0;
        m_popup.DisplayPromptWindow("t", "T", "OK", () => { }, "No", () => cancelled++, false);
        // With a cancel callback, tap-out runs that callback once.
        m_popup.TapOutAction();
        Assert.Equal(1, cancelled);
        m_popup.ClosePrompt();
        Until(() => !m_popup.IsPromptDisplayed());

        // With p_closeOnTapOut false, tapping out leaves the prompt open.
        m_popup.DisplayPromptWindow("t", "T", p_animated: false, p_closeOnTapOut: false);
        m_popup.TapOutAction();
        Frames(10);
        Assert.True(m_popup.IsPromptDisplayed());
        m_popup.ClosePrompt();
        Until(() => !m_popup.IsPromptDisplayed());

        m_popup.DisplayPromptWindow("t", "T", p_animated: false);
        // With neither option set, tapping out closes the prompt.
        m_popup.TapOutAction();
        Until(() => !m_popup.IsPromptDisplayed());
    }

    [Fact]
    public void PromptOpensAtOnceWithATitleImage_ResetHidesIt_LoadingPanelShows()
    {
        Sprite hero = ResourcesManager.GetSprite("hero");
        bool opened = false;
        // Without animation, the open callback runs at once and the panel is at full scale right
        // away.
        m_popup.DisplayPromptWindow("t", "T", p_animated: false, p_openAnimCallback: () => opened = true, p_titleImage: hero);
        Assert.True(opened);
        Assert.Same(hero, Get<Image>("Title Image").sprite);
        Assert.Equal(Vector3.one, m_panel.localScale);

        // Reset hides the prompt at once, with no close animation.
        m_popup.ResetPrompt();
        Assert.False(m_popup.IsPromptDisplayed());
        Assert.Equal(Vector3.zero, m_panel.localScale);
        Assert.Null(GameObject.Find("Loading Panel"));
        m_popup.AllowInteractionWithLoadingPanel(false);
        Assert.NotNull(GameObject.Find("Loading Panel"));
    }

    [Fact]
    public void DebugOverlay_ShowsTheFrameRateAveragedOverItsFramesAndTheSortingOrder()
    {
        Get<Canvas>("Debug Canvas").enabled = true;
        // Ten frames take 5 × 0.1 + 5 × 0.05 = 0.75 s, so the overlay shows 10 / 0.75 ≈ 13.
        Frames(5, 0.1f);
        Frames(5, 0.05f);
        Assert.Equal("13", Get<Text>("FPS").text);
        // Only the last ten frames count: all of them took 0.05 s, so the overlay shows 20.
        Frames(10, 0.05f);
        Assert.Equal("20", Get<Text>("FPS").text);
        Assert.Equal(GenericPopupController.DEFAULT_SORTING_ORDER.ToString(), Get<Text>("Sort Order").text);
    }
}
