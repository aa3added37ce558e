namespace Framework.UI
{
    /// <summary>
    /// A button node that GUIButtonRelay reaches by its id.
    /// </summary>
    public interface IGUIButtonNode
    {
        string GetId();
        /// <summary>
        /// Back to the normal state.
        /// </summary>
        void Reset();
        void SetInteractable(bool p_value, bool p_animated = true);
        void SetEnabled(bool p_value);
        /// <summary>
        /// Applies the current state again.
        /// </summary>
        void SetDirty();
    }
}
