namespace Framework.UI
{
    public enum GUICollapseDirection
    {
        Top,
        Bottom,
        Left,
        Right
    }
}
