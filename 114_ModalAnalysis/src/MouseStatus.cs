namespace ModalAnalysis
{
    /// <summary>
    /// Identifies which region the mouse is currently over or dragging.
    /// </summary>
    internal enum MouseStatus
    {
        NoniusRect,
        ChatRect,
        None
    }
}
