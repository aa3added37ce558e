/*
 * Drives the GUI animation nodes, and the relay, repeater and initializer that hold them, through
 * the host's frames. Each test checks where a node leaves its root's position, alpha or scale, and
 * when callbacks come. A test builds roots with Root and adds components with Create, passing
 * pairs of field names and values. It then runs one frame before its first check, and plays or
 * toggles while stepping frames, with Until waiting on a condition. Roots turns node components
 * into the RectTransform array that relays and initializers take.
 */
using Framework.UI;
using UnityEngine;
using Xunit;

public class AnimationNodeTests : GameTest
{
    /// <summary>
    /// Every root gets a CanvasGroup for fades and the relay's group to use. sizeDelta gives the
    /// size that collapse and bounce offsets come from, so a 100 by 200 panel collapses to (0,
    /// 200).
    /// </summary>
    private static RectTransform Root(string p_name, float p_width, float p_height)
    {
        RectTransform root = (RectTransform)new GameObject(p_name, typeof(RectTransform), typeof(CanvasGroup)).transform;
        root.sizeDelta = new Vector2(p_width, p_height);
        return root;
    }

    /// <summary>
    /// Relays and initializers take their nodes as the transforms those nodes sit on, so each
    /// component is mapped to its transform.
    /// </summary>
    private static RectTransform[] Roots(params Component[] p_nodes)
    {
        return System.Array.ConvertAll(p_nodes, p_node => (RectTransform)p_node.transform);
    }

    [Fact]
    public void Relay_TogglesItsNodesAsOneAndCallsBackOnceAllAreDone()
    {
        RectTransform panel = Root("Panel", 100, 200);
        RectTransform fading = Root("Fading", 100, 200);
        GUIAnimationNodeCollapse collapse = Create<GUIAnimationNodeCollapse>("Collapse", "m_nodeRoot", panel);
        GUIAnimationNodeFade fade = Create<GUIAnimationNodeFade>("Fade", "m_nodeRoot", fading, "m_overrideDuration", true, "m_customDuration", 0.6f);
        CanvasGroup group = panel.GetComponent<CanvasGroup>();
        GUIAnimationRelay relay = Create<GUIAnimationRelay>("Relay", "m_nodeRoots", Roots(collapse, fade), "m_canvasGroup", group);
        // After the first frame the relay reports itself shown.
        Frames(1);
        Assert.True(relay.toggled);

        // The fade's duration is overridden to 0.6, so the two nodes end at different times. The
        // single callback must wait for the slower one. After 8 frames the panel has collapsed up
        // by its height, but the fade, the relay's group and the callback have not finished.
        int done = 0;
        relay.ToggleAnimation(false, () => done++);
        Frames(8);
        Assert.Equal(new Vector2(0, 200), panel.anchoredPosition);
        Assert.Equal(1f, group.alpha);
        Assert.Equal(0, done);
        Frames(8);
        // Only when both nodes are done does the relay hide its own group, stop its raycasts and
        // call back, exactly once.
        Assert.Equal(0f, fading.GetComponent<CanvasGroup>().alpha);
        Assert.Equal(1, done);
        Assert.False(relay.toggled);
        Assert.Equal(0f, group.alpha);
        Assert.False(group.blocksRaycasts);
        // Further frames must not call back again.
        Frames(5);
        Assert.Equal(1, done);
    }

    [Fact]
    public void Relay_InDelayModeCallsBackAfterItsDelay()
    {
        GUIAnimationNodeCollapse collapse = Create<GUIAnimationNodeCollapse>("Collapse", "m_nodeRoot", Root("Panel", 100, 200), "m_overrideDuration", true, "m_customDuration", 2f);
        GUIAnimationRelay relay = Create<GUIAnimationRelay>("Relay", "m_nodeRoots", Roots(collapse), "m_overrideCallbackDelay", true, "m_callbackDelay", 0.5f);
        Frames(1);
        bool done = false;
        // The callback follows the relay's overridden 0.5 delay, not the collapse's 2-second
        // duration. It has not come after nine frames, and it has come three frames later.
        relay.PlayAnimation(() => done = true);
        Frames(9);
        Assert.False(done);
        Frames(3);
        Assert.True(done);
    }

    [Fact]
    public void Collapse_PlayedThroughARelayMovesItsRoot_ToggleSnapsIt()
    {
        RectTransform panel = Root("Panel", 100, 200);
        // Collapsing Left moves the root by minus its width, to (-100, 0) for a 100-wide panel.
        GUIAnimationNodeCollapse collapse = Create<GUIAnimationNodeCollapse>("Collapse", "m_nodeRoot", panel, "m_direction", GUICollapseDirection.Left);
        GUIAnimationRelay relay = Create<GUIAnimationRelay>("Relay", "m_nodeRoots", Roots(collapse));
        Frames(1);
        bool played = false;
        relay.PlayAnimation(() => played = true);
        Until(() => played);
        Assert.Equal(new Vector2(-100, 0), panel.anchoredPosition);
        // Playing through the relay leaves the collapse node untoggled.
        Assert.False(collapse.toggled);

        // Toggle snaps the root back at once, with no frame stepped.
        collapse.Toggle(true);
        Assert.Equal(Vector2.zero, panel.anchoredPosition);
        int calls = 0;
        // Animating toward the state the node already has calls back synchronously, exactly once.
        collapse.ToggleAnimation(true, () => calls++);
        Assert.Equal(1, calls);
    }

    [Fact]
    public void Fade_PlaysTogglesAndSnapsItsAlpha()
    {
        RectTransform panel = Root("Panel", 100, 100);
        CanvasGroup group = panel.GetComponent<CanvasGroup>();
        // With m_startHidden set, alpha is 0 after the first frame.
        GUIAnimationNodeFade fade = Create<GUIAnimationNodeFade>("Fade", "m_nodeRoot", panel, "m_startHidden", true);
        Frames(1);
        Assert.Equal(0f, group.alpha);
        bool shown = false;
        fade.PlayAnimation(() => shown = true);
        // Three frames into the play, alpha is about halfway. Once the callback comes it is
        // exactly 1.
        Frames(3);
        Assert.InRange(group.alpha, 0.4f, 0.6f);
        Until(() => shown);
        Assert.Equal(1f, group.alpha);
        // Toggle(false) snaps alpha to 0 with no frame stepped.
        fade.Toggle(false);
        Assert.Equal(0f, group.alpha);
    }

    [Fact]
    public void Scale_ShownEndsAtItsOwnScale_PlayReplaysTheShow()
    {
        RectTransform panel = Root("Panel", 100, 100);
        // The scale set before the node starts is the one it shows at. The first frame hides the
        // root to zero, and showing brings it back to (2, 2, 2).
        panel.localScale = new Vector3(2, 2, 2);
        GUIAnimationNodeScale scale = Create<GUIAnimationNodeScale>("Scale", "m_nodeRoot", panel);
        Frames(1);
        Assert.Equal(Vector3.zero, panel.localScale);
        bool shown = false;
        scale.ToggleAnimation(true, () => shown = true);
        Until(() => shown);
        Assert.Equal(new Vector3(2, 2, 2), panel.localScale);

        // PlayAnimation replays the show even when the node is already shown. The scale drops
        // below 2 on the next frame, and Until waits for z to reach exactly 2 again.
        scale.PlayAnimation();
        Frames(1);
        Assert.True(panel.localScale.x < 2);
        Until(() => panel.localScale.z == 2);
        scale.Toggle(false);
        Assert.Equal(Vector3.zero, panel.localScale);
    }

    [Fact]
    public void Bounce_PlaysForwardFromWhereItRests()
    {
        RectTransform panel = Root("Panel", 100, 50);
        GUIAnimationNodeBounce bounce = Create<GUIAnimationNodeBounce>("Bounce", "m_nodeRoot", panel);
        // A node started active rests at its shown place, raised by its root's height: (0, 50) for
        // a 50-high root.
        GUIAnimationNodeBounce active = Create<GUIAnimationNodeBounce>("Active", "m_nodeRoot", Root("Shown", 100, 50), "m_startActive", true);
        Frames(1);
        Assert.False(bounce.toggled);
        Assert.True(active.toggled);
        Assert.Equal(new Vector2(0, 50), active.NodeRoot.anchoredPosition);
        bool played = false;
        // Bouncing in from rest ends at that same raised place, with the root's scale at (2, 1,
        // 1).
        bounce.ToggleAnimation(true, () => played = true);
        Until(() => played);
        Assert.Equal(new Vector2(0, 50), panel.anchoredPosition);
        Assert.Equal(new Vector3(2, 1, 1), panel.localScale);
        int calls = 0;
        // Toggling to the current state calls back at once, exactly once.
        bounce.ToggleAnimation(bounce.toggled, () => calls++);
        Assert.Equal(1, calls);
    }

    [Fact]
    public void Shine_SweepsWhenToggledOnAndAgainEachPeriod()
    {
        RectTransform panel = Root("Panel", 200, 100);
        RectTransform glow = Root("Glow", 0, 0);
        ParticleSystem particles = new GameObject("Particles").AddComponent<ParticleSystem>();
        GUIAnimationNodeShine shine = Create<GUIAnimationNodeShine>("Shine", "m_nodeRoot", panel, "m_glowSegment", glow, "m_ps", particles);
        Frames(1);
        Vector2 start = glow.anchoredPosition;
        // After the first frame the glow is sized to 400 by 130 for the 200 by 100 panel, and it
        // is hidden.
        Assert.Equal(new Vector2(400, 130), glow.sizeDelta);
        Assert.False(glow.gameObject.activeSelf);

        bool called = false;
        // Toggling on calls back before any frame and starts the particles at once. The sweep
        // itself runs over the frames that follow.
        shine.ToggleAnimation(true, () => called = true);
        Assert.True(called);
        Assert.True(particles.isPlaying);
        Frames(7);
        // Seven frames on, the glow sits at the mirror of its start and is shown. Sixty frames
        // later, a new period's sweep has moved it away from that point.
        Assert.Equal(-1f * start, glow.anchoredPosition);
        Assert.True(glow.gameObject.activeSelf);
        Frames(60);
        Assert.NotEqual(-1f * start, glow.anchoredPosition);

        // Toggle(false) hides the glow at once.
        shine.Toggle(false);
        Assert.False(glow.gameObject.activeSelf);
    }

    [Fact]
    public void Repeater_ReplaysItsNodeOnItsPeriodWhileToggled()
    {
        RectTransform panel = Root("Panel", 100, 100);
        CanvasGroup group = panel.GetComponent<CanvasGroup>();
        GUIAnimationNodeFade fade = Create<GUIAnimationNodeFade>("Fade", "m_nodeRoot", panel);
        // The frequency is overridden to 1 so that the period fits in the frames stepped below.
        GUIAnimationRepeater repeater = Create<GUIAnimationRepeater>("Repeater", "m_nodeMono", fade, "m_overrideFrequency", true, "m_customFrequency", 1f);
        Frames(1);
        repeater.ToggleAnimation(true);
        // The node's alpha is 0 after ten frames and back to 1 by thirty, as the repeater replays
        // the fade on its period.
        Frames(10);
        Assert.Equal(0f, group.alpha);
        Frames(20);
        Assert.Equal(1f, group.alpha);

        // After Toggle(false) the node ends hidden and no replay shows it again in forty frames.
        repeater.Toggle(false);
        Frames(40);
        Assert.Equal(0f, group.alpha);
    }

    [Fact]
    public void Initializer_InitializesItsNodes()
    {
        RectTransform panel = Root("Panel", 100, 200);
        // With m_initializeOnStart false, the collapse sets nothing up by itself. The initializer
        // applies m_startCollapsed, moving the 200-high panel to (0, 200) and leaving the node
        // untoggled.
        GUIAnimationNodeCollapse collapse = Create<GUIAnimationNodeCollapse>("Collapse", "m_nodeRoot", panel, "m_startCollapsed", true, "m_initializeOnStart", false);
        Create<GUIAnimationInitializer>("Initializer", "m_nodeRoots", Roots(collapse));
        Frames(1);
        Assert.Equal(new Vector2(0, 200), panel.anchoredPosition);
        Assert.False(collapse.toggled);
    }
}
