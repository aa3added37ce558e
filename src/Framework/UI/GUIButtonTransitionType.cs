namespace Framework.UI
{
    /// <summary>
    /// ColorTint tints the button's graphic, Bump scales the button.
    /// </summary>
    public enum GUIButtonTransitionType
    {
        ColorTint,
        Bump
    }
}
