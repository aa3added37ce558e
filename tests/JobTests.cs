/*
 * Xunit checks on the game framework's helpers: canvas switching, value tweens, the resource
 * lookup and its settings asset, sound buttons, dialogues, looping scroll views, the dropdown
 * events and step conditions. Each test builds its own objects, then advances frames through the
 * GameTest helpers and checks the state or log lines that result. From the tween and scroll
 * results, ten default frames make half of a one-second run, so each default frame is 0.05 s.
 * Step.ExecuteConditionFunc is static, so the last test sets it before every check that depends on
 * it.
 */
using System.Collections.Generic;
using Framework;
using Framework.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The public calls and components that the game's scenes and scripts use.
/// </summary>
public class JobTests : GameTest
{
    [Fact]
    public void CanvasHelper_SwitchesItsPartsTogetherAnyOfThemUnassigned()
    {
        // The canvas, group and raycaster all sit on one object, so a single Show or Toggle has to
        // reach every part the helper holds.
        GameObject canvasObject = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas), typeof(CanvasGroup), typeof(GraphicRaycaster));
        Canvas canvas = canvasObject.GetComponent<Canvas>();
        CanvasGroup group = canvasObject.GetComponent<CanvasGroup>();
        GraphicRaycaster raycaster = canvasObject.GetComponent<GraphicRaycaster>();
        GUICanvasHelper helper = Create<GUICanvasHelper>("Helper", "m_canvas", canvas, "m_canvasGroup", group, "m_raycaster", raycaster);
        // Show takes the target alpha: it switches on the canvas, the raycaster and raycast
        // blocking, and sets the group alpha to the given value.
        helper.Show(0.5f);
        Assert.True(canvas.enabled && raycaster.enabled && group.blocksRaycasts && helper.visible);
        Assert.Equal(0.5f, group.alpha);
        // Toggle(false) turns every part off and sets alpha to 0, so a hidden canvas neither draws
        // nor takes input.
        helper.Toggle(false);
        Assert.False(canvas.enabled || raycaster.enabled || group.blocksRaycasts || helper.visible);
        Assert.Equal(0f, group.alpha);

        // No parts are assigned here, so Toggle must work without them; toggled still changes and
        // alpha reads -1 when there is no CanvasGroup.
        GUICanvasHelper bare = Create<GUICanvasHelper>("Bare");
        bare.Toggle(true);
        Assert.True(bare.toggled);
        Assert.Equal(-1f, bare.alpha);
    }

    [Fact]
    public void TweenCustom_DrivesAValueAndCallsBackAtTheEnd()
    {
        GameObject tweened = new GameObject("Tweened");
        float value = 0;
        bool ended = false;
        // Goes from 2 to 4 over 1 s. After 10 frames (0.5 s) the value is 2 + 0.5 × 2 = 3, and the
        // end callback fires only once the full second has run.
        TweenCustom.Add(tweened, 2, 4, 1f, p_value => value = p_value, () => ended = true);
        Frames(10);
        Assert.Equal(3f, value, 4);
        Assert.True(TweenCustom.HasTween(tweened));
        Frames(10);
        Assert.Equal(4f, value);
        Assert.True(ended);
        // A tween that has finished no longer counts for HasTween, so the same object can be
        // tweened again at once.
        Assert.False(TweenCustom.HasTween(tweened));

        // The extra delegate maps the time fraction before it is applied: at 0.5 s the squared
        // fraction 0.25 gives a value of 0.25 on a 0 to 1 run.
        TweenCustom.Add(tweened, 0, 1, 1f, p_value => value = p_value, p_time => p_time * p_time, null);
        Frames(10);
        Assert.Equal(0.25f, value, 4);
        // End makes the tween finish early; one more frame then sets the final value 1.
        TweenCustom.End(tweened);
        Frames(1);
        Assert.Equal(1f, value);
    }

    [Fact]
    public void TweenCustom_ReplacesATweenUnlessMultipleAreAllowed_RemoveStopsIt()
    {
        GameObject tweened = new GameObject("Tweened");
        float replaced = 0, first = 0, second = 0;
        // Without the multiple flag, a second Add on the same object replaces this tween, so
        // "replaced" never moves from 0.
        TweenCustom.Add(tweened, 0, 1, 1f, p_value => replaced = p_value, null);
        TweenCustom.Add(tweened, 0, 1, 1f, p_value => first = p_value, null);
        // The trailing true lets this tween run beside the one already there instead of replacing
        // it.
        TweenCustom.Add(tweened, 0, 1, 1f, p_value => second = p_value, null, true);
        Frames(5);
        Assert.Equal(0f, replaced);
        Assert.Equal(0.25f, first, 4);
        Assert.Equal(0.25f, second, 4);

        // After Remove, "first" stays at 0.25 while "second" keeps going to 0.5, so the tween
        // added with the multiple flag survives the call.
        TweenCustom.Remove(tweened);
        Frames(5);
        Assert.Equal(0.25f, first, 4);
        Assert.Equal(0.5f, second, 4);
    }

    [Fact]
    public void ResourcesManager_GivesTheSpriteAndColourOfAKey()
    {
        Assert.Equal("hero", ResourcesManager.GetSprite("hero").name);
        Assert.Equal(new Color(0.2f, 0.7f, 0.3f), ResourcesManager.GetColor("confirm"));
        // Unknown keys give null for a sprite and Color.clear for a colour, never an exception.
        Assert.Null(ResourcesManager.GetSprite("nobody"));
        Assert.Equal(Color.clear, ResourcesManager.GetColor("nothing"));
    }

    [Fact]
    public void ResourcesManagerSettings_TheFirstEntryOfAKeyWins()
    {
        // A new settings asset has no entries, so both lookups fall back to null and Color.clear.
        ResourcesManagerSettings settings = ScriptableObject.CreateInstance<ResourcesManagerSettings>();
        Assert.Null(settings.GetSprite("hero"));
        Assert.Equal(Color.clear, settings.GetColor("confirm"));
        Sprite hero = ResourcesManager.GetSprite("hero");
        // Both entries share the key "face", so the test shows which of the two duplicates a
        // lookup returns.
        Host.Set(settings, "m_others", new[] { new ResourcesManagerSettings.Entry { key = "face", sprite = hero }, new ResourcesManagerSettings.Entry { key = "face", sprite = ResourcesManager.GetSprite("guide") } });
        Host.Set(settings, "m_colors", new[] { new ResourcesManagerSettings.ColorEntry { key = "tint", color = Color.white }, new ResourcesManagerSettings.ColorEntry { key = "tint", color = Color.clear } });
        // The first matching entry wins: "face" gives hero, not guide, and "tint" gives white, not
        // clear.
        Assert.Same(hero, settings.GetSprite("face"));
        Assert.Equal(Color.white, settings.GetColor("tint"));
    }

    [Fact]
    public void PlaySoundBehavior_PlaysItsSoundThroughTheRegisteredAudioManager()
    {
        // Boot must come first so that an audio manager is registered for the sound button to play
        // through.
        Boot();
        Create<PlaySoundBehavior>("Sound Button", "m_sound", SoundEnum.showPrompt).PlaySound();
        Assert.Contains("[AudioSource] PlayOneShot showPrompt", Log);
    }

    /// <summary>
    /// Builds a dialogue side: a root with a Text and an Image as children, so that hiding the root
    /// hides both.
    /// </summary>
    private static DialogueController.Layout Layout(string p_name)
    {
        RectTransform root = (RectTransform)new GameObject(p_name, typeof(RectTransform)).transform;
        DialogueController.Layout layout = new DialogueController.Layout { root = root };
        layout.text = new GameObject(p_name + " Text", typeof(RectTransform), typeof(Text)).GetComponent<Text>();
        layout.picture = new GameObject(p_name + " Picture", typeof(RectTransform), typeof(Image)).GetComponent<Image>();
        layout.text.transform.SetParent(root);
        layout.picture.transform.SetParent(root);
        return layout;
    }

    [Fact]
    public void StartDialogue_ShowsTheLinesOneByOneThenCallsBack()
    {
        GameObject dialogue = new GameObject("Dialogue", typeof(RectTransform), typeof(CanvasGroup));
        // The fade node starts hidden, so the alpha of 1 checked later shows that starting the
        // dialogue faded the panel in.
        Create<GUIAnimationNodeFade>(dialogue, "m_nodeRoot", dialogue.transform, "m_startHidden", true);
        DialogueController.Layout[] layouts = { Layout("Left"), Layout("Right") };
        DialogueController controller = Create<DialogueController>("Controller", "m_dialogueRoot", dialogue.transform, "m_layouts", layouts);
        StartDialogueBehavior starter = Create<StartDialogueBehavior>("Starter", "m_dialogueController", controller, "m_dialogueKey", "intro");
        Frames(1);

        starter.StartDialogue();
        Assert.Equal(1f, dialogue.GetComponent<CanvasGroup>().alpha);
        Assert.Equal(TextLocalization.Get("DIALOGUE_INTRO_1"), layouts[0].text.text);
        Assert.Same(ResourcesManager.GetSprite("guide"), layouts[0].picture.sprite);
        Assert.False(layouts[1].root.gameObject.activeSelf);
        controller.NextLine();
        Assert.Equal(TextLocalization.Get("DIALOGUE_INTRO_2"), layouts[1].text.text);
        Assert.Same(ResourcesManager.GetSprite("hero"), layouts[1].picture.sprite);
        Assert.False(layouts[0].root.gameObject.activeSelf);
        // Stepping past line two does not yet end the dialogue. The end is only logged on the next
        // call, after which the panel is faded out to alpha 0.
        controller.NextLine();
        Assert.DoesNotContain("Dialogue intro ended.", Log);
        controller.NextLine();
        Assert.Contains("Dialogue intro ended.", Log);
        Assert.Equal(0f, dialogue.GetComponent<CanvasGroup>().alpha);

        bool ended = false;
        // An unknown key only logs "No dialogue nothing"; the end callback is never called.
        controller.StartDialogue("nothing", () => ended = true, true);
        Assert.Contains("No dialogue nothing", Log);
        Assert.False(ended);
    }

    /// <summary>
    /// Makes a scroll view that loops over 1 s, with horizontal going from 0 to 1 and vertical
    /// starting at 1.
    /// </summary>
    private static ScrollRect Scroller(string p_name)
    {
        GameObject scroller = new GameObject(p_name, typeof(RectTransform), typeof(ScrollRect));
        Create<AutoScrollScrollRect>(scroller, "m_duration", 1f, "m_verticalNormalizedStart", 1f, "m_horizontalNormalizedEnd", 1f);
        return scroller.GetComponent<ScrollRect>();
    }

    [Fact]
    public void AutoScroll_LoopsEachScrollerOnItsOwnAndRestartsOnEnable()
    {
        ScrollRect first = Scroller("First");
        Frames(10);
        // 10 frames are 0.5 s, so horizontal is halfway at 0.5.
        Assert.Equal(0.5f, first.horizontalNormalizedPosition, 3);
        ScrollRect second = Scroller("Second");
        // First has now run 25 frames (1.25 s) and wrapped to 0.25, with vertical falling to 1 −
        // 0.25 = 0.75. Second has run 15 frames (0.75 s) and is at 0.75, so each view keeps its
        // own clock.
        Frames(15);
        Assert.Equal(0.25f, first.horizontalNormalizedPosition, 3);
        Assert.Equal(0.75f, first.verticalNormalizedPosition, 3);
        Assert.Equal(0.75f, second.horizontalNormalizedPosition, 3);

        first.gameObject.SetActive(false);
        // Enabling the object again starts the loop over at its start positions: horizontal 0 and
        // vertical 1.
        first.gameObject.SetActive(true);
        Assert.Equal(0f, first.horizontalNormalizedPosition);
        Assert.Equal(1f, first.verticalNormalizedPosition);

        // Turning off only the component stops the movement; the position stays where it was.
        second.GetComponent<AutoScrollScrollRect>().enabled = false;
        float stopped = second.horizontalNormalizedPosition;
        Frames(5);
        Assert.Equal(stopped, second.horizontalNormalizedPosition);
    }

    [Fact]
    public void BetterDropdown_RaisesOpenAfterItsListIsCreatedAndCloseAfterItsEnd()
    {
        BetterDropdown dropdown = new GameObject("Dropdown", typeof(RectTransform), typeof(BetterDropdown)).GetComponent<BetterDropdown>();
        List<string> events = new List<string>();
        // The handler checks whether the list object exists while the open event runs, so "open
        // True" proves the event comes after the list is built.
        dropdown.OnDropdownOpen += () => events.Add("open " + (GameObject.Find("Dropdown List") != null));
        dropdown.OnDropdownClose += () => events.Add("close");
        dropdown.Show();
        dropdown.Hide();
        Assert.Equal(new[] { "open True", "close" }, events);
        // The list object is only gone a frame after Hide.
        Frames(1);
        Assert.Null(GameObject.Find("Dropdown List"));
    }

    [Fact]
    public void Step_IsAchievedWithoutAConditionElseByTheConditionFunction()
    {
        Steps steps = new Steps();
        steps.StepList.Add(new Step());
        steps.StepList.Add(new Step { Condition = new StepCondition { Id = 1, Value = 3 } });
        // The function is only consulted for a step that has a Condition: Value 3 > 2 makes the
        // second step achieved.
        Step.ExecuteConditionFunc = p_condition => p_condition.Value > 2;
        Assert.True(steps.StepList[0].IsAchieved());
        Assert.True(steps.StepList[1].IsAchieved());
        // With a function that always fails, the step without a condition still counts as
        // achieved.
        Step.ExecuteConditionFunc = p_condition => false;
        Assert.True(steps.StepList[0].IsAchieved());
        Assert.False(steps.StepList[1].IsAchieved());
    }
}
