/*
 * Checks the standard button node and the button relay that forwards to it. The tests cover states
 * set through the relay with excepted ids, enabling and resetting, and the colour and scale
 * transitions a node runs on pointer events. Node builds an object with an Image and a Button and
 * adds the node with its id, graphic and button set. ColorOf then reads the colour the node gives
 * that Image.
 */
using Framework.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ButtonTests : GameTest
{
    private static GUIStandardButtonNode Node(string p_id)
    {
        GameObject button = new GameObject(p_id, typeof(RectTransform), typeof(Image), typeof(Button));
        return Create<GUIStandardButtonNode>(button, "m_id", p_id, "m_graphic", button.GetComponent<Image>(), "m_button", button.GetComponent<Button>());
    }

    private static Color ColorOf(Component p_node)
    {
        return p_node.GetComponent<Image>().color;
    }

    [Fact]
    public void Relay_ForwardsToItsNodesButTheExceptions()
    {
        GUIStandardButtonNode play = Node("play");
        GUIStandardButtonNode quit = Node("quit");
        // The null entry checks that an empty slot among the relay's transforms does not stop it.
        GUIButtonRelay relay = Create<GUIButtonRelay>("Relay", "m_nodeTransforms", new[] { play.transform, quit.transform, null });

        // An excepted id is left untouched, so quit keeps white. Play takes the disabled colour
        // and stops being interactable.
        relay.SetInteractable(false, new[] { "quit" }, false);
        Assert.Equal(GUIButtonNodes.standardDisabledTransition.color, ColorOf(play));
        Assert.False(play.GetComponent<Button>().interactable);
        Assert.Equal(Color.white, ColorOf(quit));

        // With play excepted, only quit is hidden, and SetEnabled(true) shows it again.
        relay.SetEnabled(false, "play");
        Assert.True(play.gameObject.activeSelf);
        Assert.False(quit.gameObject.activeSelf);
        relay.SetEnabled(true);
        Assert.True(quit.gameObject.activeSelf);

        // Reset puts play back to the normal colour and makes it interactable. A single excepted
        // id given as a string works like the array.
        relay.Reset();
        Assert.Equal(GUIButtonNodes.standardNormalTransition.color, ColorOf(play));
        Assert.True(play.GetComponent<Button>().interactable);
        relay.SetInteractable(false, "play", false);
        Assert.Equal(GUIButtonNodes.standardDisabledTransition.color, ColorOf(quit));
        Assert.Equal(GUIButtonNodes.standardNormalTransition.color, ColorOf(play));
    }

    [Fact]
    public void StandardNode_AppliesEachStatesTransitionOverTheDuration()
    {
        GUIStandardButtonNode node = Node("play");
        Color highlighted = GUIButtonNodes.standardHighlightedTransition.color;
        node.OnPointerEnter(null);
        Frames(2);
        // Highlighting eases from white over the transition. Red is halfway after two frames and
        // fully highlighted after five.
        Assert.Equal((1f + highlighted.r) / 2, ColorOf(node).r, 4);
        Frames(3);
        Assert.Equal(highlighted, ColorOf(node));

        // Pressing changes only the scale and keeps the highlighted colour. Releasing and exiting
        // bring back scale one and the normal colour.
        node.OnPointerDown(null);
        Frames(5);
        Assert.Equal(GUIButtonNodes.standardPressedTransition.scale, node.transform.localScale.x, 4);
        Assert.Equal(highlighted, ColorOf(node));
        node.OnPointerUp(null);
        node.OnPointerExit(null);
        Frames(5);
        Assert.Equal(Vector3.one, node.transform.localScale);
        Assert.Equal(GUIButtonNodes.standardNormalTransition.color, ColorOf(node));

        node.SetInteractable(false);
        Frames(1);
        // One frame after SetInteractable(false), the colour is still not the disabled one.
        // SetDirty then applies it at once.
        Assert.NotEqual(GUIButtonNodes.standardDisabledTransition.color, ColorOf(node));
        node.SetDirty();
        Assert.Equal(GUIButtonNodes.standardDisabledTransition.color, ColorOf(node));
        // Each press writes the node's id and the bump scale to the log.
        Assert.Contains("[GUIStandardButtonNode] play pressed - Bump to scale 0.9", Log);
    }
}
